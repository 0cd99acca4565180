/*
 * Holds the whole save state as one serializable object, kept as a lazily created singleton. The
 * first access to Instance tries to load from PlayerPrefs and otherwise falls back to a fresh
 * object with defaults. A successful load also switches the scene to the saved level. Saving
 * writes the instance as JSON under one PlayerPrefs key, and GlobalData is saved and loaded
 * alongside it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PlayerData
{

    private static string playerKey = "player1.2";

    private static PlayerData _instance;

    public static PlayerData Instance
    {
        get
        {
            if (_instance == null)
            {
                LoadGameData();
                // LoadGameData sets _instance itself on success, hence the second null check.
                if (_instance == null)
                {
                    _instance = new PlayerData();
                }
            }
            return _instance;
        }
    }

    public int level;

    public string name = string.Empty;

    public int day = 1; //第几天开始游戏

    public int[] uiBubble = new int[4];

    public int timeYear = 1;

    public int timeMonth = 1;

    public int timeWeak = 1;

    public int timeDay = 1;

    public long gold = 70000; //金钱

    public long fans = 0; //粉丝数目

    public GameInfo mGameInfo = null;

    public GameInfo mSellInfo = null;

    public int mGameIndex = 1;

    public List<GameInfo> gameHistory = new List<GameInfo>();

    public List<FunctionMsg> funMsgs = new List<FunctionMsg>();

    public List<string> platformIP = new List<string>();

    public List<string> comboRecord = new List<string>();

    public List<int> sUnlockTheme = new List<int>(); //已经解锁的主题列表

    public List<Staff> mStaffs = new List<Staff>(); //员工列表

    /// <summary>
    /// Fills nine zero slots each for exp and mEngineLevel, and unlocks themes 0 to 4.
    /// </summary>
    public PlayerData()
    {
        for (int i = 0; i < 9; i++)
        {
            exp.Add(0);
        }

        for (int i = 0; i < 9; i++)
        {
            mEngineLevel.Add(0);
        }

        for (int i = 0; i < 5; i++)
        {
            sUnlockTheme.Add(i);
        }
    }

    public List<int> exp = new List<int>(); //经验列表

    public List<int> mEngineLevel = new List<int>(); //引擎级别

    public int mBestDesign = 0; //历史最好的设计分数

    public int mBestSkill = 0; //市场与技术分数

    public bool isTutorial = true; //是否是引导关卡

    public int gameReportCnt = 0; //完成游戏报告的数量

    public long fansLandmark = 1;

    public long sellLandmark = 10000;

    public int contractWorkYear;

    public int contractWorkMonth;

    public List<int> mLastDevthemeRecord = new List<int>();

    public string mLastRankTime = string.Empty;

    public long hintNewOfficeLimit = 200000;

    public bool hintNewOffice1;

    public static void SaveGameData()
    {
        PlayerData p = _instance;
        string json = JsonUtility.ToJson(p);
        p = CheckPlayerDataFormat(p);//检查格式

        PlayerPrefs.SetString(playerKey, json);
        GlobalData.SaveGameData();
    }

    public static void LoadGameData()
    {
        // A missing key returns the null default, so a first run skips deserializing and leaves
        // _instance null.
        string json = PlayerPrefs.GetString(playerKey, null);
        if (json != null)
        {
            PlayerData p = JsonUtility.FromJson<PlayerData>(json);
            if (p != null)
            {
                p = CheckPlayerDataFormat(p);//检查格式
                _instance = p;
                // _instance is assigned before this call, so ChangeLevelDirect reads the loaded
                // level through PlayerData.Instance and does not start another load.
                LevelManager.Instance.ChangeLevelDirect(p.level);
            }
        }
        GlobalData.LoadGameData();
    }


    /// <summary>
    /// A current or selling game record with an empty name is treated as no game and set to null.
    /// </summary>
    public static PlayerData CheckPlayerDataFormat(PlayerData p)
    {
        if (p == null)
        {
            return null;
        }
        if (p.mGameInfo != null && string.IsNullOrEmpty(p.mGameInfo.mGameName))
        {
            p.mGameInfo = null;
        }
        if (p.mSellInfo != null && string.IsNullOrEmpty(p.mSellInfo.mGameName))
        {
            p.mSellInfo = null;
        }
        return p;
    }

    public static void ClearGameData()
    {
        PlayerPrefs.SetString(playerKey, null);
    }

    /// <summary>
    /// Only forgets the singleton; the next Instance access loads from PlayerPrefs again.
    /// </summary>
    public void Destroy()
    {
        _instance = null;
    }
}
