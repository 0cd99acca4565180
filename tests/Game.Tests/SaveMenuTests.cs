/*
 * Round-trips a company through the save file and exercises the system menu: explicit save, the
 * load-time format check, saving on pause, starting again and the exit flow. Tests read the
 * PrefsFile text written by the host, or open a second TestGame on that text and check the
 * restored PlayerData, office objects and labels. Pausing and the in-game menu interact with
 * TimeManager. These tests check whether game days advance and whether a save is written,
 * depending on what is open or running.
 */
using System.IO;
using System.Linq;
using TinyFrameWork;
using UnityEngine;
using Xunit;

[Collection("game")]
public class SaveMenuTests
{
    [Fact]
    public void ASavedCompanyComesBack()
    {
        string file;
        // The edit sets office level 2, one staff member at seat index 3 and one archived game,
        // and each of these must come back after the reload.
        using (TestGame game = new TestGame(prefs: TestGame.Save(p => { p.level = 2; p.mStaffs.Add(new Staff { name = "Ann", index = 3 }); p.gameHistory.Add(new GameInfo { mGameName = "Old One" }); })))
        {
            // Starts developing a game, so that an in-progress mGameInfo is part of the save.
            game.Run("click menubtn", "click gamebtn", "click selectThemeBtn", "click Grid/0", "click selectTypeBtn", "click Table/0", "click selectplatformBtn", "click Table/0", "click OKBtn", "wait 1.2");
            game.Run("click menubtn", "click systembtn", "click save");
            Assert.Equal("", game.Label("progressbar(Clone)/Label"));
            // The text is read inside the using block because Dispose deletes the file. Gold set
            // to 1 afterwards is never written, so the reload still shows 55000.
            file = File.ReadAllText(game.PrefsFile);
            game.Player.gold = 1;
        }
        using (TestGame game = new TestGame(prefs: file))
        {
            // The second game loads straight from the saved text, so the login window must not
            // appear.
            Assert.False(game.Shown(WindowID.WindowID_Login));
            Assert.Equal("Acme Games", game.Player.name);
            Assert.Equal(55000, game.Player.gold);
            Assert.Equal(2, game.Player.level);
            // Only the office for the saved level is built, and staff index 3 sits at seat
            // player4, one above its index.
            Assert.True(GameObject.Find("level/level2") != null && GameObject.Find("level/level0") == null);
            Assert.NotNull(game.Find("level2/player4"));
            Assert.Equal("Acme Games", GameObject.Find("level/level2/name").GetComponent<TextMesh>().text);
            Assert.Equal("Game#1", game.Player.mGameInfo.mGameName);
            Assert.Equal(28, game.Player.mGameInfo.devDayEvents.Length);
            // The game in development comes back with its 28 dev-day events, while no game is on
            // sale.
            Assert.Null(game.Player.mSellInfo);
            Assert.Equal("Old One", game.Player.gameHistory[0].mGameName);
            // A timeDay of 2 comes from the Save defaults and must survive the round trip.
            Assert.Equal(2, game.Player.timeDay);
            Assert.NotEmpty(GlobalData.Instance.mRankCompany);
            // After 1.6 seconds the word bar shows the restored game in progress.
            game.Run("wait 1.6");
            Assert.Equal("Game#1", game.Label("wordbar/gamename"));
        }
    }

    [Fact]
    public void TheFormatCheckDropsGamesWithoutAName()
    {
        PlayerData p = new PlayerData { mGameInfo = new GameInfo(), mSellInfo = new GameInfo { mGameName = "Kept" } };
        // The check returns the same instance; it nulls a GameInfo that has no name and keeps a
        // named one. A null input gives null.
        Assert.Same(p, PlayerData.CheckPlayerDataFormat(p));
        Assert.Null(p.mGameInfo);
        Assert.Equal("Kept", p.mSellInfo.mGameName);
        Assert.Null(PlayerData.CheckPlayerDataFormat(null));
    }

    [Fact]
    public void PausingSavesExceptWhileATaskRuns()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            game.Player.gold = 12345;
            // A running 2-second progress task blocks the save on pause, so 12345 is not in the
            // file. Once the task has ended, pausing writes it under the player1.2 key that Save
            // also uses.
            ProgressTask.Instance.ShowProgressBar(Vector3.zero, 2, "task", 0, null);
            game.Run("pause");
            Assert.DoesNotContain("12345", File.ReadAllText(game.PrefsFile));
            game.Run("wait 3.1", "pause");
            Assert.Equal(12345, JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString("player1.2", null)).gold);
        }
    }

    [Fact]
    public void ANewGameClearsTheSaveAndStartsAgain()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save(p => p.gold = 5000)))
        {
            game.Run("click menubtn", "click systembtn", "click newgame");
            Assert.Equal("Starting again clears all progress. Are you sure?", game.Label("content/scrollview/Label"));
            // rightBtn cancels the prompt and leaves the company as it is; leftBtn confirms it.
            game.Run("click rightBtn");
            Assert.False(game.Shown(WindowID.WindowID_MessageBox));
            game.Run("click menubtn", "click systembtn", "click newgame", "click leftBtn");
            // Confirming tears down the UI root and the main menu and leaves a RestartGame object.
            // After a second, that object brings up login with a fresh company of 70000 gold,
            // shown as 70K.
            Assert.Null(GameObject.Find("UI Root"));
            Assert.NotNull(GameObject.Find("RestartGame"));
            Assert.Null(UIMainMenu.Instance);
            game.Run("wait 1");
            Assert.True(game.Shown(WindowID.WindowID_Login));
            Assert.Equal(70000, game.Player.gold);
            Assert.Equal("[2aa516]70K[-]", game.Label("statebar/gold"));

            // The restarted company runs the first-run flow, and its first project starts at
            // nowDay 1.
            game.FirstRun("Second Co");
            game.Run("click gamebtn", "click selectThemeBtn", "click Grid/0", "click selectTypeBtn", "click Table/0", "click selectplatformBtn", "click Table/0", "click OKBtn", "wait 1.6");
            Assert.Equal("Game#1", game.Label("wordbar/gamename"));
            Assert.Equal(1, game.Player.mGameInfo.nowDay);
        }
    }

    [Fact]
    public void TheMenuPausesAndEscapeClosesOrOffersExit()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            // The menu pauses time, so two seconds of waiting leave timeDay at 2. Clicking the
            // backdrop resumes time and removes the menu grid.
            game.Run("click menubtn");
            Assert.True(TimeManager.Pause);
            game.Run("wait 2");
            Assert.Equal(2, game.Player.timeDay);
            game.Run("click ColliderBg");
            Assert.False(TimeManager.Pause);
            Assert.Null(game.Host.Find("menugrid"));

            // Escape first closes the open shop. A second escape, with no window open, brings up
            // the exit prompt.
            game.Run("click shopbtn", "key escape");
            Assert.False(game.Shown(WindowID.WindowID_Shop));
            AudioSource effects = SoundManager.Instance.GetComponent<AudioSource>();
            int played = effects.played.Count;
            game.Run("key escape", "wait 1.3");
            Assert.True(game.Shown(WindowID.WindowID_Exit));
            // Counting only the clips played after the key press, the exit prompt plays
            // notificationTyping twice.
            Assert.Equal(2, effects.played.Skip(played).Count(c => c.name == "notificationTyping"));
            game.Run("click leftBtn");
            Assert.False(game.Shown(WindowID.WindowID_Exit));
            game.Run("click menubtn", "click exit");
            Assert.True(game.Shown(WindowID.WindowID_Exit));
            // Confirming exit ends the host and writes the save, since the file then holds the
            // company name.
            game.Run("click rightBtn");
            Assert.True(game.Host.Finished);
            Assert.Contains("Acme Games", File.ReadAllText(game.PrefsFile));
        }
    }
}
