/*
 * Follows a published game from review through weekly sales into the history list, and checks
 * GameLogic's report and milestone rules. Publishing is done by TestGame.Publish; after that, only
 * waits and clicks move the game through the score window, the sales dialogs and the sellinfo bar.
 * The history test pages through a save with two archived games and buys reports, which cost gold
 * and arrive after a delay. The remaining tests call GameLogic directly: CreateReport grades a
 * theme/type/platform mix, and AddFans and CheckSellGoldLandMark move the fan and sales landmarks.
 */
using System.Collections.Generic;
using TinyFrameWork;
using Xunit;

[Collection("game")]
public class SellTests
{
    [Fact]
    public void APublishedGameIsReviewedSoldWeeklyAndFiled()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            GameInfo info = game.Publish("Star Quest");
            game.Run("wait 2");
            Assert.Equal("Review", game.Label("dialog/dialogName"));
            game.Run("click centerBtn");
            Assert.True(game.Shown(WindowID.WindowID_GameScore));
            // After about eight seconds every score is filled in, and score3 must match
            // rateArrays[3] and carry a word.
            game.Run("wait 8.2");
            Assert.Equal(info.rateArrays[3].ToString(), game.Label("content/score3"));
            Assert.NotEqual("", game.Label("content/score3/word"));
            // While the first-week sales box is open, the score window's OK button is reported as
            // covered by UIMessageBox and is not clicked; it works once that box is closed.
            Assert.Contains("OKBtn is behind UIMessageBox", game.RunAndRead("click UIGameScore/content/OKBtn"));
            Assert.Equal("First week sales", game.Label("dialog/dialogName"));
            game.Run("click closebtn", "click UIGameScore/content/OKBtn");
            Assert.False(game.Shown(WindowID.WindowID_GameScore));

            // The first week's sellGold is paid at once on top of the 70000 start.
            Assert.Equal(70000 + info.selldata[0].sellGold, game.Player.gold);
            Assert.Equal("Star Quest", game.Label("sellinfo/gamename"));
            Assert.Equal(info.selldata[0].rank.ToString(), game.Label("sellinfo/rank"));

            // Sales run until mSellInfo is cleared, within 60 seconds. The same GameInfo object
            // then heads gameHistory, and gold equals the start plus allSellGold.
            Assert.True(game.WaitFor(() => game.Player.mSellInfo == null, 60));
            Assert.Equal("Sales finished", game.Label("dialog/dialogName"));
            Assert.Same(info, game.Player.gameHistory[0]);
            Assert.True(info.sellFinish);
            Assert.Equal(70000 + info.allSellGold, game.Player.gold);
        }
    }

    [Fact]
    public void TheHistoryPagesAndSellsReports()
    {
        string save = TestGame.Save(p =>
        {
            p.gameHistory.Add(new GameInfo { mGameName = "Old One", mGameTheme = "Sci-Fi", mGameType = "RPG", mGamePlatform = "PC", devcost = 15000, allSellGold = 40000, rate = 7.25f, bestRank = 90 });
            p.gameHistory.Add(new GameInfo { mGameName = "New One", mGameTheme = "Fantasy", mGameType = "Action", mGamePlatform = "PC", devcost = 10000, allSellGold = 30000 });
            p.gold = 24000;
        });
        using (TestGame game = new TestGame(prefs: save))
        {
            game.Run("click menubtn", "click historybtn");
            Assert.Equal("Old One", game.Label("Grid/0/gamename"));
            // Profit is allSellGold minus devcost (40000 - 15000 = 25K), shown in green; a rate of
            // 7.25 is shown as 7.2.
            Assert.Equal("[2aa516]25K[-]", game.Label("Grid/0/Table/profit/cnt"));
            Assert.Equal("7.2", game.Label("Grid/0/platform/score/cnt"));
            Assert.Equal("New One", game.Label("pagebtn1/Label"));
            Assert.Equal("Old One", game.Label("pagebtn2/Label"));
            Assert.Equal("<", game.Label("pagebtn0/Label"));
            // Clicking pagebtn2 moves forward: the buttons then show the current page and ">" for
            // the next.
            game.Run("click pagebtn2");
            Assert.Equal("Old One", game.Label("pagebtn1/Label"));
            Assert.Equal(">", game.Label("pagebtn2/Label"));

            Assert.Equal("Buy report (10K)", game.Label("Grid/1/OKBtn/Label"));
            // Buying takes 10000 of the 24000 gold, leaving 14000, and raises gameReportCnt. The
            // other card now asks 15K.
            game.Run("click Grid/1/OKBtn");
            Assert.Equal(14000, game.Player.gold);
            Assert.Equal(1, game.Player.gameReportCnt);
            Assert.Equal("Buy report (15K)", game.Label("Grid/0/OKBtn/Label"));
            // The report text is not shown at once; it appears after about 1.5 seconds.
            Assert.Null(game.Host.Find("Grid/1/report"));
            game.Run("wait 1.6");
            Assert.StartsWith("Fantasy/Action", game.Label("Grid/1/report"));

            // At 14000 gold the 15K report is refused, and that game's report stays empty.
            game.Run("click Grid/0/OKBtn");
            Assert.Equal("Not enough money", game.Label("toastPanel/toast"));
            Assert.Equal(14000, game.Player.gold);
            Assert.Equal("", game.Player.gameHistory[0].report);
        }
    }

    [Fact]
    public void AReportGradesTheFitAndNamesTheDrawnSettings()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            GameInfo info = new GameInfo { mGameTheme = "Fantasy", mGameType = "Strategy", mGamePlatform = "Game Box" };
            HashSet<string> named = new HashSet<string>();
            for (int i = 0; i < 40; i++)
            {
                // The grade and platform lines are fixed for this mix, while the last two lines
                // name settings drawn at random. Over 40 draws, more than two distinct names must
                // appear.
                string[] lines = GameLogic.Instance.CreateReport(info).Split('\n');
                Assert.Equal("Fantasy/Strategy rating A", lines[0]);
                Assert.Equal("Game Box suits Strategy: perfect", lines[1]);
                Assert.Equal(4, lines.Length);
                named.Add(lines[2].Split(" for ")[0]);
                named.Add(lines[3].Split(" for ")[0]);
            }
            Assert.True(named.Count > 2, string.Join(",", named));
            info.mGameType = "Puzzle";
            // Only the type changes, and Fantasy/Puzzle grades D.
            Assert.StartsWith("Fantasy/Puzzle rating D", GameLogic.Instance.CreateReport(info));
        }
    }

    [Fact]
    public void FanAndSalesMilestonesMoveUp()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save(p => { p.fans = 1000; p.fansLandmark = 1100; })))
        {
            // Adding 234 to 1000 fans crosses the 1100 landmark, which is announced and moved to
            // 1500. A large negative add leaves fans at 0 rather than below.
            GameLogic.Instance.AddFans(234);
            Assert.Equal("Congratulations! You have more than 1100 fans!", game.Label("content/scrollview/Label"));
            Assert.Equal(1500, game.Player.fansLandmark);
            GameLogic.Instance.AddFans(-5000);
            Assert.Equal(0, game.Player.fans);

            // A game on sale is set up first. The checks then step the landmark 10000 → 50000,
            // 150000 → 300000 and 1000000 → 1500000 for the given sales totals.
            game.Player.mSellInfo = new GameInfo { mGameName = "Hit" };
            GameLogic.Instance.CheckSellGoldLandMark(10000);
            Assert.Equal(10000, game.Player.sellLandmark);
            GameLogic.Instance.CheckSellGoldLandMark(12345);
            Assert.Equal(50000, game.Player.sellLandmark);
            game.Player.sellLandmark = 150000;
            GameLogic.Instance.CheckSellGoldLandMark(234567);
            Assert.Equal(300000, game.Player.sellLandmark);
            game.Player.sellLandmark = 1000000;
            GameLogic.Instance.CheckSellGoldLandMark(1200000);
            Assert.Equal(1500000, game.Player.sellLandmark);
        }
    }
}
