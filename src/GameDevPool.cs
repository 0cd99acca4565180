/*
 * Plans and runs the day-by-day development of the player's current game. CreateGame stores the
 * game on PlayerData and fills one DayEvent per development day with setting stages, think days
 * and bubble counts. The constructor registers DayTimeUpdate with TimeManager, and each day tick
 * plays that day's events and advances nowDay. FinishDevSetting takes a finished stage's three
 * pFit values, records them and seeds extra bubbles into later days through SeedBubbleEvent. Reset
 * unregisters the tick so the next Instance access builds a fresh pool.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using TinyFrameWork;

public class GameDevPool
{
	/// <summary>
	/// Created on first access to Instance; since the constructor registers a day tick, Reset
	/// unregisters it before clearing this field so the dropped instance stops receiving ticks.
	/// </summary>
	private static GameDevPool _instance;
	public static GameDevPool Instance {
		get {
			if (_instance == null) {
				_instance = new GameDevPool ();
			}
			return _instance;
		}
	}

	public GameDevPool ()
	{
		TimeManager.RegisterDayTickAction (DayTimeUpdate);
	}

	public void CreateGame (GameInfo gameInfo)
	{
		// Must be stored before InitDevStoryOfGameInfo, because SeedBubbleEvent reads the game
		// from PlayerData.Instance.mGameInfo rather than from its arguments.
		PlayerData.Instance.mGameInfo = gameInfo;
		InitDevStoryOfGameInfo (gameInfo);
		PlayerController.Instance.StartAnimation ("type");
	}

	private void InitDevStoryOfGameInfo (GameInfo gameInfo)
	{
		// Fit values come from config tables keyed by theme then type, and by platform then type;
		// float.Parse throws if a cell is not a number.
		float fitThemeAndType = float.Parse (TableManager.Instance.mGameConfig [gameInfo.mGameTheme] [gameInfo.mGameType]);
		gameInfo.fitThemeAndType = fitThemeAndType;
		float fitPlatform = float.Parse (TableManager.Instance.mPlatformConfig [gameInfo.mGamePlatform] [gameInfo.mGameType]);
		gameInfo.fitPlatform = fitPlatform;
		float basePoint = 10 * fitThemeAndType + 2 * fitPlatform;
		GameLogic.Log ("base point = " + basePoint);

		// One DayEvent per development day, indexed by nowDay; the fixed indices below need allDay
		// to be at least 2.
		gameInfo.devDayEvents = new DayEvent[gameInfo.allDay];
		for (int i = 0; i < gameInfo.allDay; i++) {
			gameInfo.devDayEvents [i] = new DayEvent ();
		}

		//refresh gameInfo bubble attributes
		gameInfo.bubble [0] = (int)(5 * (1 - fitThemeAndType * fitPlatform)) + 2;
		// With fitThemeAndType 0.8 and fitPlatform 0.5, basePoint is 9, so bubble[0] = (int)(5 *
		// 0.6) + 2 = 5, bubble[1] and bubble[2] are 9, and bubble[3] = (int)(9 * 1.5) = 13.
		gameInfo.bubble [1] = (int)basePoint;
		gameInfo.bubble [2] = (int)basePoint;
		gameInfo.bubble [3] = (int)(basePoint * (0.7 + fitThemeAndType));

		// Stage windows open on day 1 and at 30% and 60% of allDay; allDay 40 gives days 1, 12 and
		// 24. If two of these indices coincide, the later assignment wins.
		gameInfo.devDayEvents [1].setting = 1;
		gameInfo.devDayEvents [(int)(gameInfo.allDay * 0.3f)].setting = 2;
		gameInfo.devDayEvents [(int)(gameInfo.allDay * 0.6f)].setting = 3;

		// One think day per two staff, rounded up, plus one; 3 staff gives (4 / 2) + 1 = 3 days
		// drawn from 4 to allDay - 3.
		int thinkTimes = (PlayerData.Instance.mStaffs.Count + 1) / 2 + 1;
		List<int> randthink = GameCommon.RandomList (thinkTimes, 4, gameInfo.allDay - 3);
		for (int i = 0; i < randthink.Count; i++) {
			gameInfo.devDayEvents [randthink [i]].think = true;
		}

		// The starting bubble counts are spread over the first 60% of the days.
		SeedBubbleEvent (gameInfo.bubble, 0, (int)(gameInfo.allDay * 0.6f));
	}

	public void DayTimeUpdate ()
	{
		// Runs on every day tick; does nothing until CreateGame has stored a game.
		GameInfo gameInfo = PlayerData.Instance.mGameInfo;
		if (gameInfo != null) {
			PlayerController.Instance.CheckAndSetToTypeAnimation ();

			if (UIMainMenu.Instance) {
				//show staff
				UIMainMenu.Instance.RefreshWorkUI ();

				if (gameInfo.nowDay < gameInfo.allDay) {

					if (gameInfo.mGameIdex == 1 && gameInfo.nowDay == 0) {
						GameLogic.ShowMsg (TableManager.GetString ("firstgamehint"));
					}

					// Shows the four bubble types seeded for today, one CreateBubble call per type
					// with its count.
					for (int i = 0; i < 4; i++) {
						int num = gameInfo.devDayEvents [gameInfo.nowDay].state [i];
						if (num > 0)
							UIMainMenu.Instance.CreateBubble (i, num);

					}
					int devSetting = gameInfo.devDayEvents [gameInfo.nowDay].setting;
					if (devSetting > 0) {
						ShowWindowData data = new ShowWindowData ();
						data.data.Add ("setting", devSetting);
						// Game time stays paused while the stage window is open; FinishDevSetting
						// resumes it.
						TimeManager.SetPause (true);
						UIManager.GetInstance ().ShowWindow (WindowID.WindowID_DevGameSetting, data);
					}

					if (gameInfo.devDayEvents [gameInfo.nowDay].think) {
						PlayerController.Instance.StartAnimation ("think");
					}

					if (gameInfo.mGameIdex == 1 && gameInfo.nowDay == 20) {
						string msg = string.Format (TableManager.GetString ("gamenews_newteam"), PlayerData.Instance.name, gameInfo.mGameTheme + "/" + gameInfo.mGameType);
						GameLogic.ShowMsg (msg, TableManager.GetString ("gamenews"));
					}
				}
			}

			// Incremented after the day's events, even when no main menu exists or nowDay has
			// passed allDay, so events for day n fire on the tick where nowDay equals n.
			gameInfo.nowDay++;
		}
	}

	public void Reset ()
	{
		TimeManager.UnRegisterDayTickAction (DayTimeUpdate);
		_instance = null;
	}

	//add this player's pFit to gamepool
	//refresh bubble of remain day's 
	public void FinishDevSetting (int setting, float[] pFit)
	{
		// Returns without resuming time if no game is in development.
		GameInfo gameInfo = PlayerData.Instance.mGameInfo;
		if (gameInfo == null)
			return;

		// The stage's window is closed: time resumes where DayTimeUpdate paused it.
		TimeManager.SetPause (false);
		// Stage 1, 2 or 3 fills pFits slots 0-2, 3-5 or 6-8; only values above 0.5 raise
		// fitDevSetting, e.g. pFit 0.9 adds 0.044.
		for (int i = 0; i < 3; i++) {
			gameInfo.pFits [(setting - 1) * 3 + i] = pFit [i];
			gameInfo.fitDevSetting += Mathf.Max ((pFit [i] - 0.5f) * 0.11f, 0);
		}

		float allOrange = 3f;
		// With pFit 1, 1, 1 and engineerP 0.5, addOrange is 3, addIdea (int)1.5 = 1, addTechnique
		// (int)2 = 2, addMoney (int)(2 * 0.5) = 1, and addHappy is the two randomly scaled gains
		// minus 0.5.
		float addOrange = allOrange * (pFit [0] * pFit [1] * pFit [2]);
		float engineerP = float.Parse (Helpers.GetValue (TableManager.Instance.mDevSettingConfig, gameInfo.mGameType, 9));
		int addIdea = (int)(addOrange * engineerP);
		int addTechnique = (int)(addOrange - addIdea);

		int addMoney = (int)(Mathf.Max (addIdea, addTechnique) * 0.5f);
		int addHappy = (int)(addTechnique * UnityEngine.Random.Range (0.7f, 1.3f) + addIdea * UnityEngine.Random.Range (0.7f, 1.3f) - addMoney * 0.5f);

		gameInfo.bubble [1] += addIdea;
		gameInfo.bubble [2] += addTechnique;
		gameInfo.bubble [0] += addMoney;
		gameInfo.bubble [3] += addHappy;

		int[] state = { addMoney, addIdea, addTechnique, addHappy };
		// New bubbles land from two days after today up to half the game later, capped at the last
		// day; nowDay 12 and allDay 40 give days 14 to 34.
		SeedBubbleEvent (state, gameInfo.nowDay + 2, Mathf.Min (gameInfo.nowDay + 2 + gameInfo.allDay / 2, gameInfo.allDay - 1));
	}

	/// <summary>
	/// state holds one count per bubble type and needs at least four entries; for each type it
	/// increments the bubble count of every day GameCommon.RandomList returns between dayFrom and
	/// dayEnd.
	/// </summary>
	public void SeedBubbleEvent (int[] state, int dayFrom, int dayEnd)
	{
		GameInfo gameInfo = PlayerData.Instance.mGameInfo;
		if (gameInfo == null)
			return;

		for (int i = 0; i < 4; i++) {
			List<int> rand = GameCommon.RandomList (state [i], dayFrom, dayEnd);
			foreach (int item in rand) {
				gameInfo.devDayEvents [item].state [i]++;
			}
		}
	}
}
