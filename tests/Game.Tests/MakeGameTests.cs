/*
 * Exercises making a game on a saved company: choosing and paying for theme, type and platform,
 * three development stages that pause the calendar until their sliders are confirmed, how a
 * stage's scores become fit and bubbles, and how publishing turns fits into ratings, prices and
 * weekly sales. The gold figures rest on the save's starting 70000, as 70000 - 15000 = 55000
 * shows.
 */
using TinyFrameWork;
using UnityEngine;
using Xunit;

[Collection("game")]
public class MakeGameTests
{
    [Fact]
    public void CreateDevelopAndPublishAGame()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            game.Run("click menubtn", "click gamebtn", "click OKBtn");
            // With nothing picked, the OK button is disabled, and the click only shows up in the
            // output.
            Assert.Contains("OKBtn is disabled", game.Output.ToString());
            Assert.Equal("Game#1", game.Label("gameNameLabel/Label"));
            // Grid/7 cannot be chosen, so the theme window stays open until Grid/1 is clicked.
            game.Run("click selectThemeBtn", "click Grid/7");
            Assert.True(game.Shown(WindowID.WindowID_SelectTheme));
            game.Run("click Grid/1", "click selectTypeBtn", "click Table/2", "click selectplatformBtn", "click Table/0");
            Assert.Equal("Sci-Fi", game.Label("selectThemeBtn/Label"));
            Assert.Equal("RPG", game.Label("selectTypeBtn/Label"));
            Assert.Equal("[2aa516]15K[-]", game.Label("cost/costcnt"));
            game.Run("click OKBtn");
            Assert.Equal(55000, game.Player.gold);
            Assert.Equal("Development cost", game.Label("msg0/name"));

            int stages = 0;
            // Each pass handles one development-setting window. WaitFor returns false after 45
            // without a window, which ends the loop, and exactly three windows must come.
            while (game.WaitFor(() => game.Shown(WindowID.WindowID_DevGameSetting), 45))
            {
                stages++;
                Assert.True(TimeManager.Pause);
                int day = game.Player.day;
                // While the window is up, the menu button beneath it cannot be clicked, and 10 s
                // of waiting moves no day because time is paused.
                Assert.Contains("menubtn is behind UIDevGameSetting", game.RunAndRead("click menubtn", "wait 10"));
                Assert.Equal(day, game.Player.day);
                Assert.Contains(" Lv.1", game.Label("progress0/processname"));
                // Setting the first slider and confirming hands the stage back and starts time
                // again.
                game.Run("slide content/progress0 0.4", "click UIDevGameSetting/content/OKBtn");
                Assert.False(TimeManager.Pause);
            }
            Assert.Equal(3, stages);
            Assert.Equal("Game#1", game.Label("wordbar/gamename"));
            Assert.Equal("Sci-Fi/RPG", game.Label("wordbar/gametype"));
            Assert.True(game.Player.uiBubble[1] > 0 && game.Player.uiBubble[2] > 0);

            Assert.True(game.WaitFor(() => game.Find("publishbtnok") != null, 20));
            Assert.Equal(0, game.Player.mGameInfo.bubble[0]);
            game.Run("click closebtn", "click publishbtnok");
            Assert.True(game.Shown(WindowID.WindowID_GamePublish));
            Assert.True(game.Find("reward/extra").activeSelf);
            game.Run("wait 1.6", "click UIGamePublish/content/OKBtn");
            Assert.Null(game.Player.mGameInfo);
            Assert.Equal("Game#1", game.Player.mSellInfo.mGameName);
            Assert.True(game.Player.exp[0] >= 80);
        }
    }

    [Fact]
    public void ThePlatformFeeIsPaidOnlyTheFirstTime()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save(p => { p.platformIP.Add("PC"); p.timeYear = 2; p.timeMonth = 1; p.timeWeak = 1; })))
        {
            game.Run("click menubtn", "click gamebtn", "click selectplatformBtn");
            // The current platform's share goes on from the 43.4% of Y1 M12 W4.
            Assert.Equal("43.6%", game.Label("Table/0/market"));
            game.Run("click Table/0");
            // Owning PC brings the 15K paid in the other test down to 10K. With no theme or type
            // chosen, OK stays disabled.
            Assert.Equal("[2aa516]10K[-]", game.Label("cost/costcnt"));
            Assert.False(game.Find("OKBtn").GetComponent<UIButton>().isEnabled);
        }
    }

    [Fact]
    public void ADevStageAddsItsFitAndSeedsBubbles()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            GameInfo info = new GameInfo { mGameName = "G", mGameTheme = "Sci-Fi", mGameType = "RPG", mGamePlatform = "PC" };
            GameDevPool.Instance.CreateGame(info);
            int[] before = (int[])info.bubble.Clone();
            TimeManager.SetPause(true);
            // Stage 2 writes its three scores into pFits slots 3 to 5 and unpauses time. Scores of
            // 1, 1, 1 give a fitDevSetting of 0.165.
            GameDevPool.Instance.FinishDevSetting(2, new[] { 1f, 1f, 1f });

            Assert.False(TimeManager.Pause);
            Assert.Equal(new[] { 0f, 0f, 0f, 1f, 1f, 1f, 0f, 0f, 0f }, info.pFits);
            Assert.Equal(0.165f, info.fitDevSetting, 3);
            float idea = float.Parse(TableManager.Instance.mDevSettingConfig["RPG"]["idea"], System.Globalization.CultureInfo.InvariantCulture);
            // Three bubble points are split by the RPG idea ratio. With a ratio of 0.7, (int)2.1 =
            // 2 go to bubble 1 and the remaining 1 goes to bubble 2.
            int addIdea = (int)(3 * idea);
            Assert.Equal(before[1] + addIdea, info.bubble[1]);
            Assert.Equal(before[2] + (int)(3 - addIdea), info.bubble[2]);

            // A score at or below 0.5 adds nothing to the fit.
            GameDevPool.Instance.FinishDevSetting(3, new[] { 0.5f, 0.2f, 0.5f });
            Assert.Equal(0.165f, info.fitDevSetting, 3);
        }
    }

    [Theory]
    [InlineData(1f, 0.5f, 8, 50, 80)]
    [InlineData(0.5f, 0f, 3, 0, 1)]
    public void PublishingRatesPricesAndSellsTheGame(float fitTheme, float fitSetting, int rate, int rankFrom, int rankTo)
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save(p => p.fans = 1000)))
        {
            GameInfo info = game.Publish("G", fitTheme, fitSetting);

            Assert.Equal(rate, info.rateArrays[3]);
            // The other three ratings lie within one of the final rate, held between 2 and 10.
            for (int i = 0; i < 3; i++) Assert.InRange(info.rateArrays[i], Mathf.Max(rate - 1, 2), Mathf.Min(rate + 1, 10));
            Assert.InRange(info.selldata[0].rank, rankFrom, rankTo - 1);
            // Each copy sells for 2 plus half the rate: rate 8 gives 6 and rate 3 gives 3.5. For
            // each of the 7 weeks, the gold is copies times price, truncated to a long.
            float price = 2 + rate * 0.5f;
            for (int i = 0; i < 7; i++) Assert.Equal((long)(info.selldata[i].sellcnt * price), info.selldata[i].sellGold);
            // A rate above 5 gains 0.8% of the first week's copies as fans, so 10000 copies bring
            // 80. A lower rate loses a flat 70 fans.
            if (rate > 5) Assert.Equal((int)(info.selldata[0].sellcnt * 0.008f), info.selldata[0].fans);
            else Assert.Equal(-70, info.selldata[0].fans);
            Assert.Same(info, game.Player.mSellInfo);
            Assert.True(info.devFinish);
        }
    }
}
