/*
 * Checks single parts of the game against a saved company: every window opening, the ad timer and
 * the purchase that removes ads, store callbacks, choosing the language from the system locale,
 * the sound cache and background loop, numeric table sorting, the viewport camera, and daily
 * events delivered after a delay.
 */
using System;
using System.Collections;
using System.Linq;
using TinyFrameWork;
using UnityEngine;
using Xunit;

[Collection("game")]
public class PartsTests
{
    [Fact]
    public void EveryWindowOpens()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            // A game in development and one on sale give the windows that show them data to read.
            GameDevPool.Instance.CreateGame(new GameInfo { mGameName = "G", mGameTheme = "Sci-Fi", mGameType = "RPG", mGamePlatform = "PC" });
            game.Player.mSellInfo = new GameInfo { mGameName = "S" };
            foreach (WindowID id in Enum.GetValues(typeof(WindowID)))
            {
                if (id == WindowID.WindowID_Invaild) continue;
                UIManager.GetInstance().ShowWindow(id);
                // Each remaining ID must leave an object under UI Root at its prefab path from
                // UIResourceDefine.
                Assert.True(GameObject.Find("UI Root/" + UIResourceDefine.windowPrefabPath[id]) != null, id.ToString());
            }
        }
    }

    [Fact]
    public void AdsShowEvery300SecondsUnlessRemoved()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            // In 301 s, exactly two full-screen ads, interstitial or rewarded, are printed.
            game.Run("wait 301");
            string[] lines = game.Output.ToString().Replace("\r", "").Split('\n');
            Assert.Equal(2, lines.Count(l => l == "[ad] interstitial shown" || l == "[ad] rewarded video shown"));
            GameLogic.ShowMsg("hello");
            // A message box brings a banner with it, and closing the box removes the banner.
            Assert.EndsWith("[ad] banner shown\n", game.Output.ToString().Replace("\r", ""));
            game.Run("click closebtn");
            Assert.EndsWith("[ad] banner removed\n", game.Output.ToString().Replace("\r", ""));
        }
        // Save() returns a JSON object. Dropping its opening brace and putting "ad":1 in front
        // stores the ads-removed flag, after which no ad line appears at all.
        using (TestGame game = new TestGame(prefs: "{\"ad\":1," + TestGame.Save().Substring(1)))
        {
            GameLogic.ShowMsg("hello");
            game.Run("wait 301", "click closebtn");
            Assert.DoesNotContain("[ad]", game.Output.ToString());
        }
    }

    [Fact]
    public void StoreResultsGrantWhatWasBought()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            GameObject store = GameObject.Find("AppStore");
            store.SendMessage("BuySuccess", "com.rentato.game.cash2");
            // The cash2 pack adds 5,000,000 to the save's 70000 gold at once.
            Assert.Equal(5070000, game.Player.gold);
            Assert.Equal("You got 5M gold", game.Label("toastPanel/toast"));
            store.SendMessage("BuySuccess", "com.rentato.game.point2");
            // The point2 grant is checked after a 3 s wait; it leaves bubble 3 at 500.
            game.Run("wait 3");
            Assert.Equal(500, game.Player.uiBubble[3]);
            Assert.True(GameLogic.Instance.CanShowAd());
            // Buying remove writes ad = 1 to PlayerPrefs, which turns CanShowAd off.
            store.SendMessage("BuySuccess", "com.rentato.game.remove");
            Assert.Equal(1, PlayerPrefs.GetInt("ad", 0));
            Assert.False(GameLogic.Instance.CanShowAd());

            store.SendMessage("GoOnFail", "cancelled");
            Assert.Equal("Purchase failed", game.Label("toastPanel/toast"));
            // GoOnFail tells the cases apart by its argument: the text cancelled shows the failed
            // toast, while 2 shows the cancelled one.
            store.SendMessage("GoOnFail", "2");
            Assert.Equal("Purchase cancelled", game.Label("toastPanel/toast"));
            // A restore only shows a toast; the gold is not granted a second time.
            store.SendMessage("GoOnRestore", "com.rentato.game.cash2");
            Assert.Equal("Purchases restored", game.Label("toastPanel/toast"));
            Assert.Equal(5070000, game.Player.gold);
        }
    }

    [Fact]
    public void TheLanguageFollowsTheSystem()
    {
        // The first constructor argument is a locale string: zh_CN.UTF-8 selects and stores
        // Chinese, and C gives English.
        using (TestGame game = new TestGame("zh_CN.UTF-8"))
        {
            Assert.Equal("Chinese", PlayerPrefs.GetString("language", null));
            Assert.Equal("暂无开发中的游戏", game.Label("wordbar/gamename"));
            game.FirstRun("艾克");
            game.Run("click gamebtn", "click selectThemeBtn");
            Assert.Equal("奇幻", game.Label("Grid/0/Label"));
        }
        using (TestGame game = new TestGame("C"))
        {
            Assert.Equal("English", PlayerPrefs.GetString("language", null));
            Assert.Equal("Fantasy", Helpers.GetRow(TableManager.Instance.mGameConfig, 0));
        }
    }

    [Fact]
    public void SoundsLoadOnceAndTheBackgroundKeepsPlaying()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            AudioSource effects = SoundManager.Instance.GetComponent<AudioSource>();
            int played = effects.played.Count;
            // Two plays of cash reach the effects source twice. An unknown name plays nothing and,
            // as the reflection read of the private pool shows, is not cached.
            SoundManager.Instance.PlaySound("cash");
            SoundManager.Instance.PlaySound("cash");
            SoundManager.Instance.PlaySound("nothing");
            Assert.Equal(new[] { "cash", "cash" }, effects.played.GetRange(played, 2).ConvertAll(c => c.name));
            Assert.Equal(played + 2, effects.played.Count);
            Hashtable pool = (Hashtable)typeof(SoundManager).GetField("mSoundPool", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(SoundManager.Instance);
            Assert.False(pool.ContainsKey("nothing"));

            AudioSource music = GameObject.Find("BgSound").GetComponent<AudioSource>();
            Assert.Equal("bg", music.clip.name);
            int starts = music.played.Count;
            // The background clip is started once more, some time between 1.9 s and 2.6 s from
            // here.
            game.Run("wait 1.9");
            Assert.Equal(starts, music.played.Count);
            game.Run("wait 0.7");
            Assert.Equal(starts + 1, music.played.Count);
        }
    }

    [Fact]
    public void SortTableOrdersRowsByNumber()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            GameObject table = new GameObject("table");
            SortTable sort = table.AddComponent<SortTable>();
            sort.sorting = UITable.Sorting.Custom;
            foreach (string name in new[] { "10", "2", "1" }) new GameObject(name).transform.parent = table.transform;
            // Rows sort by the number in their name, giving 1, 2, 10 rather than text order, each
            // placed one unit below the last.
            sort.Reposition();
            Assert.Equal(new[] { 0f, -1f, -2f }, new[] { "1", "2", "10" }.Select(n => table.transform.Find(n).localPosition.y).ToArray());
            sort.reverse = true;
            // repositionNow is only applied on a later update, hence the wait. reverse flips the
            // order to 10, 2, 1.
            sort.repositionNow = true;
            game.Run("wait 0.1");
            Assert.Equal(new[] { 0f, -1f, -2f }, new[] { "10", "2", "1" }.Select(n => table.transform.Find(n).localPosition.y).ToArray());
        }
    }

    [Fact]
    public void AViewportCameraFollowsItsCorners()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            GameObject topLeft = new GameObject("topLeft");
            GameObject bottomRight = new GameObject("bottomRight");
            topLeft.transform.position = new Vector3(-4, 2.5f, 0);
            bottomRight.transform.position = new Vector3(0, -2.5f, 0);
            GameObject go = new GameObject("viewport");
            Camera cam = go.AddComponent<Camera>();
            UIViewport viewport = go.AddComponent<UIViewport>();
            viewport.topLeft = topLeft.transform;
            viewport.bottomRight = bottomRight.transform;
            viewport.fullSize = 2;
            game.Run("wait 0.1");
            // The corners span 4 by 5 world units, giving a rect a quarter wide and half high. The
            // orthographic size of 1 matches fullSize 2 times that 0.5 height.
            Assert.Equal(new Rect(0.25f, 0.25f, 0.25f, 0.5f), cam.rect);
            Assert.Equal(1f, cam.orthographicSize);
            // Once a corner is inactive, the camera is switched off.
            topLeft.SetActive(false);
            game.Run("wait 0.1");
            Assert.False(cam.enabled);
        }
    }

    [Fact]
    public void ADailyEventReachesTheAgentOnItsDay()
    {
        using (TestGame game = new TestGame(prefs: TestGame.Save()))
        {
            GameLogic.Instance.AddDailyEvent("ShowBrokenUp", null, 2);
            // The event is queued in funMsgs with a time of 12.
            Assert.Equal(12, game.Player.funMsgs[0].time);
            game.Run("wait 1.55");
            Assert.Single(game.Player.funMsgs);
            // The event is still queued after one day. After the second day it is delivered and
            // removed, and it finds a receiver without any error.
            game.Run("wait 1.5");
            Assert.Empty(game.Player.funMsgs);
            Assert.DoesNotContain("no receiver", game.Errors.ToString());
        }
    }
}
