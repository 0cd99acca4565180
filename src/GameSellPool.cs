/*
 * Tracks the game currently on sale and drives its sales run from the day tick. AddSellGame has
 * GameLogic finish any game still on sale before storing the new one. DayTimeUpdate then raises
 * sellday by one per tick: it shows the sales panel on day 0, refreshes it on days whose remainder
 * mod 4 is 0 or 3, sends a fan mail on day 14 when dualcnt is at least 3, and calls FinishSellGame
 * once sellday reaches 32.
 */
using System;
using UnityEngine;
using TinyFrameWork;

public class GameSellPool
{
	private static GameSellPool _instance;
	public static GameSellPool Instance {
		get {
			if (_instance == null) {
				_instance = new GameSellPool ();
			}
			return _instance;
		}
	}

	public GameSellPool ()
	{
		TimeManager.RegisterDayTickAction (DayTimeUpdate);
	}

	public void AddSellGame (GameInfo gameInfo)
	{
		if (PlayerData.Instance.mSellInfo != null) {
			GameLogic.Instance.FinishSellGame ();
		}

		PlayerData.Instance.mSellInfo = gameInfo;

		InitSellData (gameInfo);
	}

	public void DayTimeUpdate ()
	{
		GameInfo gameInfo = PlayerData.Instance.mSellInfo;

		if (gameInfo == null) {
			return;
		}

		if (gameInfo.sellday == 0) {
			if (UIMainMenu.Instance) {
				UIMainMenu.Instance.ResetAndShowSellInfo ();

				// Sale time is recorded only if the main menu exists on the first sales day.
				gameInfo.sellTime = string.Format (TableManager.GetString ("time"), PlayerData.Instance.timeYear, PlayerData.Instance.timeMonth, PlayerData.Instance.timeWeak);
			}
		}

		if (gameInfo.sellday == -1) {
			string title = TableManager.GetString ("msgrate");
			string msg = string.Format (TableManager.GetString ("msgratetext"), gameInfo.mGameName);

			UIManager.GetInstance ().ShowMessageBox (title, msg, "OK", (go) => {
				UIManager.GetInstance ().CloseMessageBox ();
				UIManager.GetInstance ().ShowWindow (WindowID.WindowID_GameScore);
			});
		}

		if (gameInfo.sellday == 14) {
			if (gameInfo.dualcnt >= 3) {
				//exp fans
				string title = TableManager.GetString ("fansmail");
				// Integer Random.Range excludes its upper bound, so one of two fan mail texts,
				// suffix 0 or 1, is picked.
				string msg = string.Format (TableManager.GetString ("fansdualgame" + UnityEngine.Random.Range (0, 2)), gameInfo.mGameTheme);

				UIManager.GetInstance ().ShowMessageBox (title, msg);
			}
		}

		if (gameInfo.sellday % 4 == 3 || gameInfo.sellday % 4 == 0) {
			if (UIMainMenu.Instance) {
				UIMainMenu.Instance.RefreshSellInfo ();
			}
		}

		// Incremented before the check, so FinishSellGame runs on the tick that handles day 31.
		gameInfo.sellday++;

		if (gameInfo.sellday == 32) {
			GameLogic.Instance.FinishSellGame ();
		}
	}

	public void Reset ()
	{
		TimeManager.UnRegisterDayTickAction (DayTimeUpdate);
		_instance = null;
	}

	private void InitSellData (GameInfo gameInfo)
	{
	}
}
