/*
 * Plays a fresh save from the first screen. A name of only spaces is refused with a toast. A real
 * name closes the login, goes onto the office sign and opens the ranking, which has no close
 * button and gets its OK button only after a delay. A tutorial box then leaves a finger on the
 * game button with time paused.
 */
using TinyFrameWork;
using UnityEngine;
using Xunit;

[Collection("game")]
public class FirstRunTests
{
    [Fact]
    public void FirstRunGoesFromLoginThroughTheRankingToTheMenu()
    {
        using (TestGame game = new TestGame())
        {
            Assert.True(game.Shown(WindowID.WindowID_Login));
            game.Run("type content/name    ", "click content/OKBtn");
            Assert.Equal("The company name cannot be empty", game.Label("toastPanel/toast"));
            Assert.True(game.Shown(WindowID.WindowID_Login));

            game.Run("type content/name Acme Games", "click content/OKBtn");
            Assert.False(game.Shown(WindowID.WindowID_Login));
            Assert.Equal("Acme Games", GameObject.Find("level/level0/name").GetComponent<TextMesh>().text);
            Assert.True(game.Shown(WindowID.WindowID_Rank));
            Assert.Null(game.Host.Find("content/OKBtn"));
            Assert.Null(game.Host.Find("UIRank/dialog/closebtn"));

            game.Run("wait 2.5", "click content/OKBtn");
            Assert.Equal("Your first game", game.Label("dialog/dialogName"));
            game.Run("click centerBtn");
            Assert.False(game.Shown(WindowID.WindowID_MessageBox));
            Assert.True(game.Find("menugrid/gamebtn/finger").activeSelf);
            Assert.True(TimeManager.Pause);

            // While the finger points at the game button, the history button opens nothing.
            game.Run("click historybtn");
            Assert.False(game.Shown(WindowID.WindowID_GameHistory));
            game.Run("click gamebtn");
            Assert.True(game.Shown(WindowID.WindowID_CreateGame));
        }
    }
}
