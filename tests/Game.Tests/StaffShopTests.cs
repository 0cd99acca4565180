/*
 * Covers hiring, training and firing staff, and the shop's fan pack, office upgrades, Mr.X hire
 * and ad rewards. Staff.index decides the seat in the office scene: index n sits at seat
 * player(n+1). Seated checks that link directly in the scene. Most steps go through UI clicks and
 * then check PlayerData and toasts, while the seat caps and training levels are probed by calling
 * GameLogic and editing mStaffs in place. Prices and rewards are read from gold and uiBubble[3]
 * before and after each action.
 */
using TinyFrameWork;
using UnityEngine;
using Xunit;

[Collection("game")]
public class StaffShopTests
{
    private static bool Seated(int level, int seat)
    {
        // transform.Find reaches inactive children, unlike GameObject.Find, so an empty seat reads
        // false instead of throwing.
        return GameObject.Find("level").transform.Find("level" + level + "/player" + seat).gameObject.activeSelf;
    }

    [Fact]
    public void HireTrainAndFireStaff()
    {
        // Office level 1 has room for two staff, and 15 points cover exactly one 10-point
        // training.
        using (TestGame game = new TestGame(prefs: TestGame.Save(p => { p.level = 1; p.uiBubble[3] = 15; })))
        {
            game.Run("click menubtn", "click staffbtn", "click staffhire");
            Assert.Equal("1/3", game.Label("pagebtn1/Label"));
            string name = game.Label("Grid/0/name");
            // The first two hires take indexes 0 and 1. Clicking a hired card again is reported as
            // disabled, and a third hire is refused because the office is full.
            game.Run("click Grid/0/OKBtn", "click Grid/2/OKBtn");
            Assert.Contains("is disabled", game.RunAndRead("click Grid/0/OKBtn"));
            game.Run("click Grid/1/OKBtn");
            Assert.Equal("The office is full", game.Label("toastPanel/toast"));
            Assert.Equal(new[] { 0, 1 }, game.Player.mStaffs.ConvertAll(s => s.index).ToArray());
            Assert.Equal(name, game.Player.mStaffs[0].name);
            game.Run("click closebtn", "wait 0.6");
            // After 0.6 seconds the two hires fill seats player1 and player2, and player3 stays
            // empty.
            Assert.True(Seated(1, 1) && Seated(1, 2) && !Seated(1, 3));

            game.Run("click menubtn", "click staffbtn", "click stafflist");
            Assert.Equal(name, game.Label("Grid/0/name"));
            int design = game.Player.mStaffs[1].design;
            // Training takes 10 points (15 → 5) and adds one to design. With 5 points left, a
            // second training is refused and design does not change.
            game.Run("click Grid/1/trainbtn");
            Assert.Equal(design + 1, game.Player.mStaffs[1].design);
            Assert.Equal(5, game.Player.uiBubble[3]);
            Assert.Equal("Training", game.Label("progressbar(Clone)/Label"));
            game.Run("click menubtn", "click staffbtn", "click stafflist", "click Grid/1/trainbtn");
            Assert.Equal("Not enough research points", game.Label("toastPanel/toast"));
            Assert.Equal(design + 1, game.Player.mStaffs[1].design);

            // Firing the first hire removes them from mStaffs, toasts their name and empties seat
            // player1.
            game.Run("click Grid/0/firebtn");
            Assert.Equal(name + " has left the company", game.Label("toastPanel/toast"));
            Assert.Single(game.Player.mStaffs);
            Assert.False(Seated(1, 1));
        }
    }

    [Fact]
    public void AListBuiltFromASaveFiresTheMemberOnTheCard()
    {
        string save = TestGame.Save(p =>
        {
            p.level = 2;
            p.mStaffs.Add(new Staff { id = 1, name = "Ann", level = 1, index = 0 });
            p.mStaffs.Add(new Staff { id = 2, name = "Bob", level = 1, index = 2 });
        });
        using (TestGame game = new TestGame(prefs: save))
        {
            // Saved indexes 0 and 2 sit at seats player1 and player3, so the seats follow the
            // saved index rather than the list position.
            Assert.True(Seated(2, 1) && Seated(2, 3));
            game.Run("click menubtn", "click staffbtn", "click stafflist");
            Assert.Equal("Bob", game.Label("Grid/1/name"));
            // The second card shows Bob, and firing from it removes Bob, leaving Ann and emptying
            // player3.
            game.Run("click Grid/1/firebtn");
            Assert.Equal("Ann", game.Player.mStaffs[0].name);
            Assert.Single(game.Player.mStaffs);
            Assert.False(Seated(2, 3));
        }
    }

    [Fact]
    public void HireCapsSeatsAndTrainingLevels()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            // Capacity by level, counted from the list size: level 0 has no room and toasts, level
            // 1 fills at two staff, and level 2 at four.
            Assert.True(GameLogic.Instance.CheckStaffFull());
            Assert.Equal("The office is too small to hire staff", game.Label("toastPanel/toast"));
            game.Player.level = 1;
            game.Player.mStaffs.Add(new Staff { index = 1 });
            Assert.False(GameLogic.Instance.CheckStaffFull());
            game.Player.mStaffs.Add(new Staff { index = 0 });
            Assert.True(GameLogic.Instance.CheckStaffFull());
            game.Player.level = 2;
            Assert.False(GameLogic.Instance.CheckStaffFull());
            game.Player.mStaffs.Add(new Staff { index = 3 });
            game.Player.mStaffs.Add(new Staff { index = 4 });
            Assert.True(GameLogic.Instance.CheckStaffFull());

            // Mr.X costs 8M: refused when short of it, else he takes the lowest free seat.
            game.Player.mStaffs.RemoveAt(1);
            game.Player.gold = 7000000;
            game.Run("click shopbtn", "click shop3/selectThemeBtn");
            Assert.Equal("Not enough money", game.Label("toastPanel/toast"));
            Assert.Equal(3, game.Player.mStaffs.Count);
            game.Player.gold = 9000000;
            game.Run("click shop3/selectThemeBtn");
            Staff mrx = game.Player.mStaffs[3];
            Assert.Equal("Mr.X ", mrx.name);
            Assert.Equal(0, mrx.index);
            // 9000000 - 8000000 leaves 1000000.
            Assert.Equal(1000000, game.Player.gold);

            // A level-2 member with trainCnt 58 stays at level 2 after one training. After the
            // second training they reach level 3, and trainCnt is reset to 0.
            Staff s = new Staff { level = 2, trainCnt = 58 };
            game.Player.mStaffs[0] = s;
            GameLogic.Instance.TrainStaff(0);
            Assert.Equal(2, s.level);
            GameLogic.Instance.TrainStaff(0);
            Assert.Equal(3, s.level);
            Assert.Equal(0, s.trainCnt);
        }
    }

    [Fact]
    public void TheShopSellsFansAndTheNextOffice()
    {
        // The fan pack costs 20000 for 200 fans (250000 → 230000).
        using (TestGame game = new TestGame(prefs: TestGame.Save(p => p.gold = 250000)))
        {
            game.Run("click shopbtn", "click shop0/selectThemeBtn");
            Assert.Equal(230000, game.Player.gold);
            Assert.Equal(200, game.Player.fans);
            game.Run("click closebtn", "click shopbtn");
            Assert.Equal("Office 2", game.Label("shop2/num"));
            game.Run("click shop2/selectThemeBtn");
            // Office 2 costs 200000 and raises the level at once. The old office is removed only
            // after about three seconds, and then two messages follow.
            Assert.Equal(30000, game.Player.gold);
            Assert.Equal(1, game.Player.level);
            Assert.True(GameObject.Find("level/level1") != null);
            game.Run("wait 3.1");
            Assert.Null(GameObject.Find("level/level0"));
            Assert.Equal("Welcome to your new office!", game.Label("content/scrollview/Label"));
            game.Run("click centerBtn");
            Assert.Equal("You can now hire staff from the Staff menu.", game.Label("content/scrollview/Label"));
            game.Run("click closebtn", "click shopbtn");
            Assert.Equal("Office 3", game.Label("shop2/num"));
            // Office 3 costs more than the 30000 left, so it is refused and the shop stays open.
            game.Run("click shop2/selectThemeBtn");
            Assert.Equal("Not enough money", game.Label("toastPanel/toast"));
            Assert.Equal(30000, game.Player.gold);
            Assert.True(game.Shown(WindowID.WindowID_Shop));
        }
    }

    [Fact]
    public void ShopOfficePricesFollowTheOfficeLevel()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            // The office slot shows the price for the next room up to level 4; at level 5 it
            // switches to a second fan item tagged fan2.
            string[] prices = { "200K", "2M", "8M", "20M", "80M", "200K" };
            for (int level = 0; level < 6; level++)
            {
                game.Player.level = level;
                game.Run("click shopbtn");
                Assert.Equal(prices[level], game.Label("shop2/selectThemeBtn/Label"));
                Assert.Equal(level < 5 ? "room" + (level + 2) : "fan2", game.Find("shop2/selectThemeBtn").GetComponent<ButtonData>().tag);
                game.Run("click closebtn");
            }
        }
    }

    [Fact]
    public void AdRewardsPayOnce()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            // The first ad pays 100000 gold (70000 → 170000), and a repeated Reward message to
            // AdReward pays nothing more.
            game.Run("click shopbtn", "click ad1/selectThemeBtn");
            Assert.Contains("[ad] rewarded video watched", game.Output.ToString());
            Assert.Equal(170000, game.Player.gold);
            GameObject.Find("AdReward").SendMessage("Reward");
            Assert.Equal(170000, game.Player.gold);

            // The second ad gives points after three seconds, and a repeated Reward adds none.
            game.Run("click ad2/selectThemeBtn", "wait 3");
            Assert.Equal(30, game.Player.uiBubble[3]);
            GameObject.Find("AdReward").SendMessage("Reward");
            game.Run("wait 3");
            Assert.Equal(30, game.Player.uiBubble[3]);
        }
    }
}
