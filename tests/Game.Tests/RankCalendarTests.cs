/*
 * Checks the company ranking, the calendar and money thresholds on saved companies. The rank tests
 * compare the shown place with the rivals held in GlobalData. The calendar test steps through days
 * of 1.5 s and watches salaries leave at each new month. The last two push gold across the
 * bankruptcy and bigger-office limits one day at a time.
 */
using System.Collections.Generic;
using TinyFrameWork;
using UnityEngine;
using Xunit;

[Collection("game")]
public class RankCalendarTests
{
    [Fact]
    public void TheRankingPlacesThePlayerAmongTheRivals()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save(p => p.gold = 30000000)))
        {
            game.Run("click rankbtn");
            List<Company> rivals = GlobalData.Instance.mRankCompany;
            // Row 1 shows rivals[0], so the list runs richest first, and the player's place is one
            // past the last rival holding at least 30,000,000.
            int place = rivals.FindIndex(c => c.cash < 30000000) + 1;
            Assert.Equal(place.ToString(), game.Label("myinfo/rank"));
            Assert.Equal("Acme Games", game.Label("Table/" + place + "/name"));
            Assert.Equal(rivals[0].name, game.Label("Table/1/name"));
            Assert.NotNull(game.Find("Table/1/star"));
            Assert.Null(game.Host.Find("Table/4/star"));
            Assert.Equal(game.Player.mLastRankTime, game.Label("content/time"));
            Assert.NotNull(game.Find("UIRank/dialog/closebtn"));

            // Within the same hour the rivals' cash stays as it was.
            long cash = rivals[0].cash;
            game.Run("click closebtn", "click rankbtn");
            Assert.Equal(cash, GlobalData.Instance.mRankCompany[0].cash);
            // Moving the last refresh hour back forces a refresh, which raises the top rival's
            // cash.
            GlobalData.Instance.mLastRefreshRankHour = -3;
            game.Run("click closebtn", "click rankbtn");
            Assert.True(GlobalData.Instance.mRankCompany[0].cash > cash);
        }
    }

    [Fact]
    public void APlayerBelowEveryRivalGetsARankPast20()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            List<Company> rivals = GlobalData.Instance.mRankCompany;
            rivals.Sort(new CompanyComparer());
            // After sorting with CompanyComparer, rivals[19] is the 20th entry. Matching its cash
            // yields rank 21 or 22.
            game.Player.gold = rivals[19].cash;
            int atTwentieth = GameLogic.Instance.CreateRandomRank();
            Assert.InRange(atTwentieth, 21, 22);
            game.Player.gold = 5;
            int broke = GameLogic.Instance.CreateRandomRank();
            Assert.True(broke > atTwentieth);
            game.Player.gold = -10000;
            // Negative gold gives exactly 100 places more than 5 gold does.
            Assert.Equal(broke + 100, GameLogic.Instance.CreateRandomRank());
        }
    }

    [Fact]
    public void TheCalendarRunsAndChargesSalariesEveryMonth()
    {
        string save = TestGame.Save(p =>
        {
            p.timeYear = 1; p.timeMonth = 12; p.timeWeak = 4; p.timeDay = 3;
            p.mStaffs.Add(new Staff { name = "Ann", salary = 3000, index = 0 });
            p.mStaffs.Add(new Staff { name = "Bob", salary = 2000, index = 1 });
        });
        using (TestGame game = new TestGame(prefs: save))
        {
            // 1.55 s is just over one day, which moves day 3 to day 4.
            game.Run("wait 1.55");
            Assert.Equal(4, game.Player.timeDay);
            Assert.NotNull(game.Find("daytick/day3"));
            // Day 4 of W4 in M12 is the last day of the year, so the next day opens Y2 M1 W1 and
            // pays both salaries: 70000 - 3000 - 2000 = 65000.
            game.Run("wait 1.5");
            Assert.Equal("Y2 M1 W1", game.Label("statebar/time"));
            Assert.Equal(65000, game.Player.gold);
            Assert.Equal("Salaries", game.Label("msg0/name"));
            Assert.Null(game.Host.Find("daytick/day1"));

            // The menu button pauses time and a second click resumes it, so the 3 s between them
            // move no day.
            game.Run("click menubtn", "wait 3", "click menubtn");
            Assert.Equal(1, game.Player.timeDay);
            game.Run("wait 1.5");
            Assert.Equal(2, game.Player.timeDay);

            // 4 days a week, 4 weeks a month: month 2 starts 16 days after month 1.
            game.Run("wait " + 14 * 1.5f);
            Assert.Equal(1, game.Player.timeMonth);
            // From day 2, 14 more days reach W4 day 4, the month's sixteenth day. One more day
            // starts M2 and takes another 5000, leaving 60000.
            game.Run("wait 1.5");
            Assert.Equal("Y2 M2 W1", game.Label("statebar/time"));
            Assert.Equal(60000, game.Player.gold);
        }
    }

    [Fact]
    public void BrokeWarningAndGameOverThresholds()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save(p => p.gold = 1000)))
        {
            GameLogic.Instance.AddGold(-1500, "cost");
            // Gold of 1000 - 1500 = -500 falls below zero and opens the warning.
            Assert.Equal("Your company has run out of money! Below -100K the company goes bankrupt.", game.Label("content/scrollview/Label"));
            game.Run("click closebtn");
            GameLogic.Instance.AddGold(-5000, "cost");
            // A further loss while gold is already below zero opens no second warning.
            Assert.False(game.Shown(WindowID.WindowID_MessageBox));

            game.Player.gold = -110000;
            game.Run("wait 1.5");
            // The daily check ends the game only below -110000: -110000 itself passes, and -110001
            // does not.
            Assert.False(game.Shown(WindowID.WindowID_MessageBox));
            game.Player.gold = -110001;
            game.Run("wait 1.5");
            Assert.Equal("Acme Games has gone bankrupt. Game over.", game.Label("content/scrollview/Label"));
            game.Run("click rightBtn");
            Assert.True(game.Shown(WindowID.WindowID_Shop));
            // Closing the shop brings the game-over box back.
            game.Run("click closebtn");
            Assert.Equal("Acme Games has gone bankrupt. Game over.", game.Label("content/scrollview/Label"));
            game.Run("click leftBtn");
            Assert.Equal("Starting again clears all progress. Are you sure?", game.Label("content/scrollview/Label"));
            // Confirming the restart returns to the login with the starting 70000 gold.
            game.Run("click leftBtn", "wait 1");
            Assert.True(game.Shown(WindowID.WindowID_Login));
            Assert.Equal(70000, game.Player.gold);
        }
    }

    [Fact]
    public void TheNewOfficeOfferComesAboveItsLimit()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save(p => p.gold = 210000)))
        {
            game.Run("wait 1.55");
            Assert.Equal("Your company is doing well. Move to a bigger office?", game.Label("content/scrollview/Label"));
            game.Run("click leftBtn");
            // Declining sets the next offer's limit to 420000, twice the 210000 held.
            Assert.Equal(420000, game.Player.hintNewOfficeLimit);
            game.Run("wait 1.5");
            Assert.False(game.Shown(WindowID.WindowID_MessageBox));
            game.Player.gold = 430000;
            game.Run("wait 1.5", "click rightBtn");
            // Accepting at 430000 costs 200000, leaving 230000, and moves the company to office
            // level 1.
            Assert.Equal(230000, game.Player.gold);
            Assert.Equal(1, game.Player.level);
            Assert.True(game.Player.hintNewOffice1);
        }
    }
}
