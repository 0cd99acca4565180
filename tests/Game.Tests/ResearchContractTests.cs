/*
 * Plays the research and contract screens through the test host's text commands and checks both
 * the labels shown and the changes in PlayerData. Each test builds a TestGame from a save edited
 * by a lambda, clicks along a menu path, and advances game time with wait commands. It then
 * asserts on research points, gold, unlocked themes, engine levels or contract figures. The "game"
 * collection keeps these tests from running in parallel, since each TestGame resets shared static
 * singletons.
 */
using TinyFrameWork;
using UnityEngine;
using Xunit;

[Collection("game")]
public class ResearchContractTests
{
    [Fact]
    public void ResearchUnlocksAThemeForPoints()
    {
        // Twelve points in uiBubble[3] pay for one 10-point research but not a second one, and the
        // retry at the end of the test relies on that.
        using (TestGame game = new TestGame(prefs: TestGame.Save(p => p.uiBubble[3] = 12)))
        {
            game.Run("click menubtn", "click researchbtn");
            Assert.Equal("Research a new theme (10 points)", game.Label("newtheme/Label"));
            game.Run("click newtheme");
            Assert.Equal("Ninja", game.Label("Grid/5/Label"));
            Assert.Equal("Horror", game.Label("Grid/9/Label"));
            Assert.Equal("", game.Label("Grid/10/Label"));
            // Only one charge is taken (12 - 10 = 2), so the click on the empty slot 10 neither
            // charges nor starts research.
            game.Run("click Grid/10", "click Grid/5");
            Assert.Equal(2, game.Player.uiBubble[3]);
            // Research is not instant: the theme joins sUnlockTheme only after about six seconds
            // of game time, and a toast then announces it.
            Assert.DoesNotContain(5, game.Player.sUnlockTheme);
            game.Run("wait 6.2");
            Assert.Contains(5, game.Player.sUnlockTheme);
            Assert.Equal("New theme Ninja researched", game.Label("toastPanel/toast"));

            // With 2 points left, a second research is refused with a toast and the theme picker
            // never opens.
            game.Run("click menubtn", "click researchbtn", "click newtheme");
            Assert.Equal("More research points are needed", game.Label("toastPanel/toast"));
            Assert.False(game.Shown(WindowID.WindowID_SelectTheme));
        }
    }

    [Fact]
    public void EngineUpgradesCostGoldAndRaiseALevel()
    {
        // With 100000 gold, the 40K upgrade from level 1 is affordable, but the 80K upgrade that
        // follows is more than the 60000 left.
        using (TestGame game = new TestGame(prefs: TestGame.Save(p => { p.gold = 100000; p.mEngineLevel[7] = 1; p.mEngineLevel[1] = 2; })))
        {
            game.Run("click menubtn", "click researchbtn", "click newengine");
            Assert.Equal("3D graphics level 1 (40K)", game.Label("image/setting/Label"));
            Assert.Equal("Top level 0 reached (80K)", game.Label("perfect/setting/Label"));
            // Closing the engine window returns to the research window rather than the main
            // screen.
            game.Run("click closebtn");
            Assert.True(game.Shown(WindowID.WindowID_Research));
            game.Run("click newengine", "click image/setting");
            // Buying closes the research window and takes the gold at once (100000 - 40000 =
            // 60000), but the level rises only after about three seconds of game time.
            Assert.False(game.Shown(WindowID.WindowID_Research));
            Assert.Equal(60000, game.Player.gold);
            game.Run("wait 3.2");
            Assert.Equal(2, game.Player.mEngineLevel[7]);
            game.Run("click menubtn", "click researchbtn");
            Assert.Equal("3D graphics level 2 (80K)", game.Label("image/setting/Label"));
            // The 80K step is refused, and gold and level stay as they were.
            game.Run("click image/setting");
            Assert.Equal("Not enough money", game.Label("toastPanel/toast"));
            Assert.Equal(60000, game.Player.gold);
            Assert.Equal(2, game.Player.mEngineLevel[7]);
        }
    }

    [Fact]
    public void AContractRunsABarThenPaysOrPenalises()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            game.Run("click menubtn", "click contactbtn");
            Assert.Equal("1/5", game.Label("pagebtn1/Label"));
            game.Run("click pagebtn2");
            Assert.Equal("2/5", game.Label("pagebtn1/Label"));
            GameObject ok = game.Find("Grid/0/OKBtn");
            // The ContractInfo behind the first card is kept, so the result text and payout can be
            // checked against its own success, profit and punish values.
            UIContract.ContractInfo contract = (UIContract.ContractInfo)ok.GetComponent<ButtonData>().obj;
            game.Run("click Grid/0/OKBtn");
            Assert.False(ok.GetComponent<UIButton>().isEnabled);
            Assert.False(game.Shown(WindowID.WindowID_Contract));
            game.Run("click menubtn");
            // While a contract runs, the menu no longer offers contactbtn.
            Assert.Null(game.Host.Find("contactbtn"));
            game.Run("click menubtn");

            // The wait allows six seconds per unit of contract.time plus two, so a contract with
            // time 2 gets 14 seconds for its result box to appear; points are awarded on either
            // outcome.
            Assert.True(game.WaitFor(() => game.Shown(WindowID.WindowID_MessageBox), contract.time * 6 + 2));
            Assert.True(game.Player.uiBubble[3] > 0);
            Assert.Equal(contract.success ? "Contract done" : "Contract failed", game.Label("dialog/dialogName"));
            game.Run("click centerBtn");
            // The default save starts at 70000 gold: a success adds profit and a failure subtracts
            // punish.
            Assert.Equal(contract.success ? 70000 + contract.profit : 70000 - contract.punish, game.Player.gold);

            game.Run("click menubtn", "click contactbtn");
            // Reopening the list shows the same ContractInfo instance at slot 0, so offered
            // contracts are kept rather than rebuilt.
            Assert.Same(contract, game.Find("Grid/0/OKBtn").GetComponent<ButtonData>().obj);
        }
    }

    [Fact]
    public void ContractFiguresFollowTheirIdBand()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save(p => p.level = 2)))
        {
            game.Run("click menubtn", "click contactbtn");
            for (int i = 0; i < 5; i++)
            {
                UIContract.ContractInfo c = (UIContract.ContractInfo)game.Find("Grid/" + i + "/OKBtn").GetComponent<ButtonData>().obj;
                // Figures follow bands of four ids: id 9 is band 2, which gives between 2 + 9/2 =
                // 6 and (int)(6 * 1.3) = 7 research points and (int)(3 * 1.1) = 3 weeks.
                int band = c.id / 4;
                int point = 2 + (band + 1) * (band + 1) / 2;
                Assert.Equal(TableManager.GetString("task" + c.id), game.Label("Grid/" + i + "/content"));
                Assert.Equal((int)((band + 1) * 1.1) + " weeks", game.Label("Grid/" + i + "/research/time"));
                Assert.InRange(c.researchpoint, point, (int)(point * 1.3f));
                // Profit is 8000 per research point times 1.25, with up to a further 1.3 factor,
                // and is rounded to whole thousands; that is why the lower bound allows 1000 below
                // the exact product. For 6 points this is 59000 to 78000.
                Assert.InRange(c.profit, c.researchpoint * 8000 * 1.25f - 1000, c.researchpoint * 8000 * 1.3f * 1.25f);
                Assert.Equal(0, c.profit % 1000);
                // Punish lies between 30 and 60 percent of profit, with the same 1000 allowance at
                // the low end.
                Assert.InRange(c.punish, c.profit * 0.3f - 1000, c.profit * 0.6f);
            }
        }
    }
}
