/*
 * Runs the core loop of a game-studio simulation as a scene singleton, changing
 * PlayerData.Instance for gold, fans, staff and rankings. Awake settles the language and finds
 * scene objects, and Start wires up the ad callbacks and a repeating ad request. Publishing a game
 * rates it and turns the rating into per-platform sales through GenSellDataByRate. The result goes
 * to GameSellPool and the game's theme is recorded; FinishSellGame later moves
 * PlayerData.mSellInfo into the history. DailyLogic advances the day, fires events queued by
 * AddDailyEvent through SendMessage, and checks for bankruptcy. Static helpers reach the scene
 * object through Instance, so they need Awake to have run.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using TinyFrameWork;

public class GameLogic : MonoBehaviour {
    /// <summary>
    /// Set in Awake; HandleCoroutine and the dialog callbacks go through it, so they cannot work
    /// before Awake.
    /// </summary>
    public static GameLogic Instance;
    private GameObject mLoadingLayer;
    private GameObject mFunctionAgent;
    private int breakCnt = 0;
    /// <summary>
    /// Selects the reward the next ad callback grants: 1 for gold, 2 for bubbles. The handlers
    /// reset it to 0 after granting, and the starting value -1 matches neither case.
    /// </summary>
    public int mRewardType = -1;

    string REWARD_ID = "ADMOB_REWARDED_ID_PLACEHOLDER";

    void Awake()
    {
        // A saved language wins. Only when none is stored is the system language checked, and the
        // result is saved so later launches skip that check.
        string lan = PlayerPrefs.GetString("language", string.Empty);
        if (string.IsNullOrEmpty(lan))
        {
            if (isChineseLanguage())
            {
                lan = "Chinese";
            }
            else
            {
                lan = "English";
            }
            PlayerPrefs.SetString("language", lan);
        }

        Localization.language = lan;
        
        //设置当前的全局对象
        GameLogic.Instance = this;
        //初始化对象池
        GameDevPool dayPool = GameDevPool.Instance;
        GameSellPool sellPool = GameSellPool.Instance;
        // Needs a UI Root object with a child named loading; ShowLoading and HideLoading toggle
        // that child.
        mLoadingLayer = GameObject.Find("UI Root").transform.Find("loading").gameObject;
       
        // Target of the SendMessage calls that DailyLogic makes for queued events.
        mFunctionAgent = GameObject.Find("FunctionAgent");
       
    }
    // Use this for initialization
    void Start ()
    {
        SetPlayerName(PlayerData.Instance.name);

        admob.Admob ad = admob.Admob.Instance();
        // The ad plugin is initialized before the event handlers below are attached and before any
        // ad is requested.
        ad.initAdmob("ADMOB_BANNER_ID_PLACEHOLDER", "ADMOB_INTERSTITIAL_ID_PLACEHOLDER");

        admob.Admob.Instance().bannerEventHandler += onBannerEvent;
        admob.Admob.Instance().interstitialEventHandler += onInterstitialEvent;
        admob.Admob.Instance().rewardedVideoEventHandler += onRewardedVideoEvent;

        // Requests an ad at once and again every 300 seconds; ShowInterstitial cancels the
        // repetition itself once ads are turned off.
        if (CanShowAd())
        {
            InvokeRepeating("ShowInterstitial", 0, 300);
        }
        
    }
    void OnDestroy()
    {

        // Resets both pools when this object goes away, as ReStartGame also does before reloading
        // the scene.
        GameDevPool.Instance.Reset();
        GameSellPool.Instance.Reset();
    }
    public void AddGold(long gold, string text)
    {
        PlayerData.Instance.gold += gold;
        if (UIMainMenu.Instance)
        {
            UIMainMenu.Instance.ShowMsgInfoToast(gold, text);
            SoundManager.Instance.PlaySound("cash");
        }
        // Warns only on the call that takes gold from zero or above to zero or below, since gold -
        // amount is the balance before this call. Example: 50 plus -80 gives -30 with a prior
        // balance of 50, so the box shows; a further loss from -30 does not repeat it.
        if (PlayerData.Instance.gold <= 0 && PlayerData.Instance.gold - gold >=0)
        {
            UIManager.GetInstance().ShowMessageBox(TableManager.GetString("message"), string.Format(TableManager.GetString("broken"),"100K"));
        }
    }
    //计算当前等级
    public static int[] FormatLevel(int exp)
    {
        // Level n spans 200*n experience and starts at 100*n*(n-1); the loop adds each finished
        // level's span to t until the current level's end passes exp. Example exp=500: level 2
        // starts at t=200 and ends at 600, which is above 500, giving {2, 300, 400}. The result is
        // {level, experience into that level, span of that level}, and any exp below 200 gives
        // level 1.
        int level = 1;
        int t = 0;
        int d = 200; //等级间隔
        while (true)
        {
            t = t + (level - 1) * d;
            if (t + level * d > exp)
            {
                break;
            }
            else
            {
                level++;
            }
        }
        return new int[] { level, exp - t, level * d };
    }
    public void PublishGame()
    {

        PlayerData.Instance.uiBubble[0] = 0;
        PlayerData.Instance.uiBubble[1] = 0;
        PlayerData.Instance.uiBubble[2] = 0;
        PlayerController.Instance.StopAnimation();
        //游戏评分计算规则
        //游戏评分由游戏类型和游戏主题质量+开发环境得分组成
        GameInfo gameinfo = PlayerData.Instance.mGameInfo;        
        //评分计算公式
        gameinfo.rate = (6 * gameinfo.fitThemeAndType + 4 * gameinfo.fitDevSetting - Mathf.Min(2, 0.13f * gameinfo.bubble[0]));
        //评分范围录入ui 显示
        gameinfo.rateArrays[3] = (int)(gameinfo.rate);
        // rateArrays[3] holds the truncated rating, and the first three entries are random scores
        // within one point of it, kept between 2 and 10; int Random.Range excludes its upper
        // bound, hence max + 1. Example: fits of 1 and 1 with bubble[0]=10 give 10 - 1.3 = 8.7, so
        // index 3 gets 8 and the others get 7, 8 or 9.
        int min = Mathf.Max((int)(gameinfo.rate - 1), 2);
        int max = Mathf.Min((int)(gameinfo.rate + 1), 10);
        for (int i =0; i<3; i++)
        {
            int t = UnityEngine.Random.Range(min, max + 1);
            gameinfo.rateArrays[i] = t;

        }
        //游戏出售销量计算公式
        long[] allsells = GenSellDataByRate(gameinfo);


        // Unit price grows with the rating and the player level: rate 8.7 at level 2 gives 2 + 8.7
        // * 1.5 = 15.05 per copy.
        float sellprice = 2 + 1 * gameinfo.rate * (0.5f + 0.5f * PlayerData.Instance.level);
        //根据游戏评分和平台效率计算 每个平台的销量
        int bestrank = 99999;
            // Indexes allsells by selldata's index, so selldata must not be longer than the seven
            // entries GenSellDataByRate returns.
            for (int i = 0; i < gameinfo.selldata.Length; i++)
            {

                gameinfo.selldata[i] = new SellData();
                gameinfo.selldata[i].sellcnt = allsells[i];
                gameinfo.allSellCnt += allsells[i];
                gameinfo.selldata[i].sellGold = (long)(allsells[i] * sellprice);
                gameinfo.allSellGold += gameinfo.selldata[i].sellGold;

                // Ratings above 5 gain 0.8% of each platform's sales as fans. A rating of 5 or
                // below loses 7% of current fans on platform 0, tapering by a tenth per platform
                // to 4.2% on platform 4.
                if (gameinfo.rate > 5)
                { 
					gameinfo.selldata[i].fans =(int)( allsells[i] * 0.008f);
                }
                else
                {
					int dropfans = (int)(0.07f * PlayerData.Instance.fans * (1-0.1f*i));
					gameinfo.selldata[i].fans = -1 * dropfans;
                }
                gameinfo.allFans += gameinfo.selldata[i].fans;
                // Platform 0's chart position comes from the rating band: 0 below 5, then lower
                // numbers for higher bands, with Random.Range's upper bound excluded. Each later
                // platform multiplies the previous rank by 1.1 to 1.4.
                if (i == 0)
                {
                    if (gameinfo.rate < 5)
                    {
                        gameinfo.selldata[0].rank = 0;
                    }
                    else if (gameinfo.rate < 6)
                    {
                        gameinfo.selldata[0].rank = UnityEngine.Random.Range(150, 200);
                    }
                    else if (gameinfo.rate < 7)
                    {
                        gameinfo.selldata[0].rank = UnityEngine.Random.Range(110, 150);
                    }
                    else if (gameinfo.rate < 8)
                    {
                        gameinfo.selldata[0].rank = UnityEngine.Random.Range(80, 110);
                    }
                    else if (gameinfo.rate < 9)
                    {
                        gameinfo.selldata[0].rank = UnityEngine.Random.Range(50, 80);
                    }
                    else
                    {
                        gameinfo.selldata[0].rank = UnityEngine.Random.Range(1, 50);
                    }
                    bestrank = gameinfo.selldata[0].rank;
               
                }
                else
                {
                    gameinfo.selldata[i].rank = (int)(gameinfo.selldata[i - 1].rank * UnityEngine.Random.Range(1.1f, 1.4f));
                  
                    if (gameinfo.selldata[i].rank < bestrank)
                    {
                        bestrank = gameinfo.selldata[i].rank;
                    }
                }


                
            }
            gameinfo.bestRank = bestrank;

        // Hands the finished game to the sell pool and clears mGameInfo; gameinfo stays valid as a
        // local for the theme bookkeeping below.
        GameSellPool.Instance.AddSellGame(gameinfo);
        PlayerData.Instance.mGameInfo.devFinish = true;
        PlayerData.Instance.mGameInfo = null;
        if(UIMainMenu.Instance)
        {
            UIMainMenu.Instance.RefreshAllMenuUI();
        }

        //给每个员工加技能
        for (int i = 0; i < PlayerData.Instance.mStaffs.Count; i++)
        {
            // Every publish trains each current staff member once; TrainStaff holds the level-up
            // rule.
            Instance.TrainStaff(i);
        }
        //按照游戏当前的主题+游戏类型 组合  发型频率
        int themeIndex = Helpers.GetRowIndex(TableManager.Instance.mGameConfig, gameinfo.mGameTheme);
        //保存之前50款游戏记录的 题材与游戏类型，有这50款游戏的限制，才能设计出更好的游戏 
        PlayerData.Instance.mLastDevthemeRecord.Add(themeIndex);
        // The theme is recorded only after GenSellDataByRate has run, so the current game is not
        // counted against itself. The list keeps the 50 most recent entries, dropping the oldest
        // from the front.
        if (PlayerData.Instance.mLastDevthemeRecord.Count > 50)
        {
            PlayerData.Instance.mLastDevthemeRecord.RemoveRange(0, PlayerData.Instance.mLastDevthemeRecord.Count - 50);
        }
    }
    //根据当前游戏评分计算每个平台的销量
    private long[] GenSellDataByRate(GameInfo gameinfo)
    {
        float rate = gameinfo.rate;
        // One slot per platform; slot 0 is computed first and the rest are chained from it at the
        // end.
        long[] sellcnt = new long[7];
        //游戏初始销量
        if (rate <= 5f) {
            // Base sales depend on the rating band; int Random.Range excludes its maximum, so rate
            // 6 yields 1500 to 1999.
            sellcnt[0] = UnityEngine.Random.Range(1000, 1500);

        } else if (rate <= 7)
        {
            sellcnt[0] = UnityEngine.Random.Range(1500, 2000);
        }
        else if (rate <= 8.5f)
        {
            sellcnt[0] = UnityEngine.Random.Range(2000, 2500);
        }
        else
        {
            sellcnt[0] = UnityEngine.Random.Range(2500, 3500);
        }

        //顾客数目随经验等级的影响
        float expparam = 1;
        // Each experience entry adds 1% per level from FormatLevel: an entry at level 3 adds 0.03.
        for (int i = 0; i < PlayerData.Instance.exp.Count; i++)
        {
            int level = FormatLevel(PlayerData.Instance.exp[i])[0];
            if (level > 0)
            {
                expparam += 0.01f * level;
            }

        }
        Log("引擎参数 = " + expparam);
        //引擎研究的影响
        float engineparam = 1;
        // Each researched engine upgrade adds 0.1 * level^1.3 to engineparam.
        for (int i = 0; i < PlayerData.Instance.mEngineLevel.Count; i++)
        {
            if (PlayerData.Instance.mEngineLevel[i] > 0)
            {
                // Example: engine level 2 adds 0.1 * 2^1.3, about 0.246.
                engineparam += 0.1f * Mathf.Pow(PlayerData.Instance.mEngineLevel[i],1.3f);
            }

        }
        Log("引擎研究参数参数 = " + engineparam);
        //员工等级的影响
        float staffParam = 1;
        for (int i = 0; i < PlayerData.Instance.mStaffs.Count; i++)
        {
            Staff s = PlayerData.Instance.mStaffs[i];
            // Each staff level adds 7%: two staff at levels 1 and 3 give 1.28.
            staffParam += 0.07f * s.level;
        }

        Log("员工参数 = " + staffParam);
        //按照游戏当前的主题+游戏类型 组合  发型频率
        int themeIndex = Helpers.GetRowIndex(TableManager.Instance.mGameConfig, gameinfo.mGameTheme);
        //计算之前50款游戏记录的 题材与游戏类型对当前销量的重复抑制
        int dualcnt = 0;
        for (int i = 0; i < PlayerData.Instance.mLastDevthemeRecord.Count; i++)
        {
            if (PlayerData.Instance.mLastDevthemeRecord[i] == themeIndex)
            {
                dualcnt++;
            }
        }
        gameinfo.dualcnt = dualcnt;
        //重复游戏  之前出售过游戏减少 销量
        float dualparam = Mathf.Max(0.2f, 1 - 0.1f * Mathf.Max(0, dualcnt));
        Log("重复参数 = " + dualparam);
        //当前用户等级系数
        float userlevelparam = (0.3f + 0.4f * PlayerData.Instance.level);
        // Example: base 1800 with expparam 1.1, staffParam 1.14 and the other factors at 1 gives
        // 2257.
        sellcnt[0] = (long)(sellcnt[0] * expparam * staffParam * engineparam * dualparam);
        int fansrate = 25;
        // Fans add the square root of fans times dualparam. Once that reaches 625 it is compressed
        // again to 25 times its own square root: 1,000,000 fans give 1000, which becomes about
        // 790.
        long fanssellcnt = (long)(Mathf.Sqrt(PlayerData.Instance.fans * dualparam));
        if (fanssellcnt >= fansrate* fansrate)
        {
            fanssellcnt = (long)(Mathf.Sqrt(fanssellcnt) * fansrate);
        }
        sellcnt[0] += fanssellcnt;
		// Continuing the example, 2257 plus 100 fan sales from 10,000 fans gives 2357, which the
		// 0.55 factor turns into 1296. A combo rated above 5 then multiplies by 1.5.
		sellcnt[0] = (long)(sellcnt[0] * 0.55f);
        //评分高于5且为连击组合时，大卖
        if (gameinfo.rate > 5 && gameinfo.isCombo)
        {
            sellcnt[0] = (long)(sellcnt[0] * 1.5f);
        }
        //根据评分计算 平台数目
        if (rate <= 5)
        {

            // Each platform chains from the previous one, so the factors compound; float
            // Random.Range includes both ends. Low ratings shrink every step, while ratings of 8
            // and up make platforms 1 and 2 outsell platform 0.
            sellcnt[1] = (long)(sellcnt[0] * UnityEngine.Random.Range(0.7f, 0.9f));
            sellcnt[2] = (long)(sellcnt[1] * UnityEngine.Random.Range(0.6f, 0.8f));
            sellcnt[3] = (long)(sellcnt[2] * UnityEngine.Random.Range(0.5f, 0.7f));
            sellcnt[4] = (long)(sellcnt[3] * UnityEngine.Random.Range(0.5f, 0.7f));
            sellcnt[5] = (long)(sellcnt[4] * UnityEngine.Random.Range(0.4f, 0.6f));
            sellcnt[6] = (long)(sellcnt[5] * UnityEngine.Random.Range(0.2f, 0.5f));

        }
        else if (rate < 8)
        {
            sellcnt[1] = (long)(sellcnt[0] * UnityEngine.Random.Range(0.9f, 1f));
            sellcnt[2] = (long)(sellcnt[1] * UnityEngine.Random.Range(0.8f, 0.9f));
            sellcnt[3] = (long)(sellcnt[2] * UnityEngine.Random.Range(0.6f, 0.85f));
            sellcnt[4] = (long)(sellcnt[3] * UnityEngine.Random.Range(0.4f, 0.7f));
            sellcnt[5] = (long)(sellcnt[4] * UnityEngine.Random.Range(0.4f, 0.7f));
            sellcnt[6] = (long)(sellcnt[5] * UnityEngine.Random.Range(0.2f, 0.4f));
        }
        else
        {
            sellcnt[1] = (long)(sellcnt[0] * UnityEngine.Random.Range(1.2f, 1.5f));
            sellcnt[2] = (long)(sellcnt[1] * UnityEngine.Random.Range(1.1f, 1.4f));
            sellcnt[3] = (long)(sellcnt[2] * UnityEngine.Random.Range(0.8f, 0.95f));
            sellcnt[4] = (long)(sellcnt[3] * UnityEngine.Random.Range(0.6f, 0.9f));
            sellcnt[5] = (long)(sellcnt[4] * UnityEngine.Random.Range(0.3f, 0.7f));
            sellcnt[6] = (long)(sellcnt[5] * UnityEngine.Random.Range(0.3f, 0.6f));
        }

        return sellcnt;
    }
    public static void Log(string m)
    {
        Debug.Log(m);
    }
    public static void ShowMsg(string m,string title =null)
    {
        // A null title falls back to the localized message title.
        if (title ==null) 
		{
			UIManager.GetInstance().ShowMessageBox(TableManager.GetString("message"), m);
		} 
		else
		{
			UIManager.GetInstance().ShowMessageBox(title, m);
		}
    }
    public void AddFans(long fans)
    {
        // A change of zero does nothing. A loss is clamped so fans never drop below zero, and it
        // is ignored when fans are already zero or below. Example: 300 fans and a change of -500
        // removes 300.
        if (fans == 0)
        {
            return ;
        }
        else if (fans < 0)
        {
            if (PlayerData.Instance.fans <= 0)
            {
                return;
            }
            fans = (long)Mathf.Max(fans, -PlayerData.Instance.fans);
        }

        PlayerData.Instance.fans+= fans;
        if (UIMainMenu.Instance)
        {
            string addMsg = fans>0? TableManager.GetString("fansadd"): TableManager.GetString("fansmin");
            UIMainMenu.Instance.ShowMsgInfoToast(fans, addMsg);
        }
        // Crossing the landmark announces the old value and moves it to the next multiple of 500
        // above current fans: 1234 fans set it to 1500.
        if (PlayerData.Instance.fans > PlayerData.Instance.fansLandmark)
        {
            GameLogic.ShowMsg(string.Format(TableManager.GetString("fansmsg"), PlayerData.Instance.fansLandmark));
            PlayerData.Instance.fansLandmark = (PlayerData.Instance.fans / 500 + 1)* 500;
        }
    }
    //处理游戏出售分析
    public void FinishSellGame()
    {
        if (UIMainMenu.Instance)
        {
            TweenAlpha t = UIMainMenu.Instance.mGoSellinfo.GetComponent<TweenAlpha>();
            t.ResetToBeginning();
            t.PlayForward();
        }
        //提示游戏卖完了
        GameInfo info = PlayerData.Instance.mSellInfo;
        string title = TableManager.GetString("sellfinish");
        // Needs mSellInfo to be set; it is read here and cleared at the end.
        string message = string.Format(TableManager.GetString("sellanalyse"), info.mGameName, info.allSellCnt, info.allSellGold, info.allFans);
		
        UIManager.GetInstance().ShowMessageBox(title, message, "OK", delegate(GameObject obj)
        {
            if (UIMainMenu.Instance)
            {
                UIMainMenu.Instance.mGoSellinfo.SetActive(false);
            }
            UIManager.GetInstance().CloseMessageBox();
        });
        //处理完成 将之前出售的游戏设置到出售历史
        PlayerData.Instance.mSellInfo.sellFinish = true;
        PlayerData.Instance.gameHistory.Add(PlayerData.Instance.mSellInfo);
        // History keeps the 64 most recent games and trims the oldest. mSellInfo is added before
        // it is cleared, so the entry survives in the history.
        if (PlayerData.Instance.gameHistory.Count > 64)
        {
            PlayerData.Instance.gameHistory.RemoveRange(0, PlayerData.Instance.gameHistory.Count - 64);
        }
        PlayerData.Instance.mSellInfo = null;
    }


    public static void HandleCoroutine(IEnumerator r)
    {
        // Runs the coroutine on the scene object, so it stops if that object is destroyed.
        Instance.StartCoroutine(r);
    }

    public void SetPlayerName(string name)
    {
        PlayerData.Instance.name = name;
        // Writes the name into the TextMesh at level0/name through level4/name under the level
        // object, skipping missing children or components.
        for (int i = 0; i < 5; i++)
        {
            Transform p = GameUtility.FindDeepChild(GameObject.Find("level"), "level" + i + "/name");
            if (p != null)
            {
                TextMesh tm = p.gameObject.GetComponent<TextMesh>();
                if (tm != null)
                {
                    tm.text = name;
                }
            }
        }
    }

    public string CreateReport(GameInfo gameInfo)
    {
        // Grades the theme's fitness for the type from mGameConfig: exactly 1 is A, 0.75 and up is
        // B, 0.6 and up is C, anything lower is D. float.Parse throws on a non-numeric cell.
        float fit = float.Parse(TableManager.Instance.mGameConfig[gameInfo.mGameTheme][gameInfo.mGameType]);
        string grade = null;
        if (fit == 1)
        {
            grade = "A";
        }
        else if (fit >= 0.75f)
        {
            grade = "B";
        }
        else if (fit >= 0.6f)
        {
            grade = "C";
        }
        else
        {
            grade = "D";
        }
        string report = gameInfo.mGameTheme + "/" + gameInfo.mGameType + " " + TableManager.GetString("space") + TableManager.GetString("rating") + " " + grade + "\n";

        // Platform fitness maps 1 to perfect, 0.9 and up to good, 0.8 and up to soso, and anything
        // lower to bad; 0.85 reads as soso.
        fit = float.Parse(TableManager.Instance.mPlatformConfig[gameInfo.mGamePlatform][gameInfo.mGameType]);
        string platformRating = null;
        if (fit == 1)
        {
            platformRating = TableManager.GetString("perfect");
        }
        else if (fit >= 0.9f)
        {
            platformRating = TableManager.GetString("good");
        }
        else if (fit >= 0.8f)
        {
            platformRating = TableManager.GetString("soso");
        }
        else
        {
            platformRating = TableManager.GetString("bad");
        }
        report += string.Format(TableManager.GetString("platfformperform"), gameInfo.mGamePlatform, gameInfo.mGameType, platformRating);

        // Adds a line for each index from GameCommon.RandomList(2, 0, 9), naming a dev-setting
        // column and its importance for this type. The bands are 100 very, 80 to 99 quite, 40 to
        // 79 not very, and below 40 not at all.
        List<int> rand = GameCommon.RandomList(2, 0, 9);
        for (int i = 0; i < rand.Count; i++)
        {
            report += "\n";
            int index = rand[i];
            string performType = Helpers.GetColumn(TableManager.Instance.mDevSettingConfig, index);
            int value = int.Parse(Helpers.GetValue(TableManager.Instance.mDevSettingConfig, gameInfo.mGameType, index));
            string perform = null;
            if (value == 100)
            {
                perform = TableManager.GetString("very_important");
            }
            else if (value >= 80)
            {
                perform = TableManager.GetString("quite_important");
            }
            else if (value >= 40)
            {
                perform = TableManager.GetString("not_very_important");
            }
            else
            {
                perform = TableManager.GetString("not_all_important");
            }
            report += string.Format(TableManager.GetString("devsettingerform"), performType, gameInfo.mGameType, perform);
        }
        return report;
    }


    public void FireStaff(int i)
    {
        // Reads by index and removes by reference, then repositions the remaining staff in the
        // scene.
        Staff s = PlayerData.Instance.mStaffs[i];
        PlayerData.Instance.mStaffs.Remove(s);
        ShowToast(string.Format(TableManager.GetString("firestaff"), s.name));
        PlayerController.Instance.RefreshStaffPosition();
    }

    public void TrainStaff(int i)
    {
        Staff s = PlayerData.Instance.mStaffs[i];
        s.design += 1;
        s.skill += 1;
        s.research += 1;
        s.trainCnt++;
        // Levels up after level * 30 trainings and restarts the count, so level 3 needs 90 calls
        // to reach 4. A level of 0 levels up on the first call.
        if (s.trainCnt >= s.level *30)
        {
            s.trainCnt = 0;
            s.level += 1;
        }
    }
    public static  void ShowToast(string msg)
    {
        // Assumes UIMainMenu.Instance exists, unlike AddGold, which checks for it.
        UIMainMenu.Instance.ShowToast(msg);
    }
    public bool CheckGold(long cost)
    {
        // Shows the not-enough-money toast and returns false when gold is below cost; gold equal
        // to the cost passes.
        if (PlayerData.Instance.gold < cost)
        {
            ShowToast(TableManager.GetString("not_enough_money"));
            return false;
        }
        return true;
    }

    public Staff BuyStaff()
    {
        int index = 0;
        // Counts existing staff with id 999 so that each new one gets a numbered name: with one
        // already hired, the next is named with No.2.
        for (int i = 0; i < PlayerData.Instance.mStaffs.Count; i++)
        {
            if (PlayerData.Instance.mStaffs[i].id == 999)
            {
                index++;
            }
        }
        string name = "Mr.X ";
        if (index > 0)
        {
            name = name + " No." + (index + 1);
        }
        Staff staff = new Staff(){
            id =999,
            name = name,
            level=10,
            design = 999,
            research =999,
            skill = 999,
            speed = 999,
            salary = 40000,
            loyal = 100};

        // The staff is only built here; adding it to mStaffs is left to the caller.
        return staff;
    }

    public void ShowLoading()
    {
        mLoadingLayer.SetActive(true);
    }
    public void HideLoading()
    {
        mLoadingLayer.SetActive(false);
    }
    public void showRewardedVideo1()
    {
        // The type is set before loading so the ad callbacks know which reward to grant.
        mRewardType = 1;
        admob.Admob.Instance().loadRewardedVideo(REWARD_ID);
        Log("showRewardedVideo1");
        
        showAndroidAd();
    }

    public void showRewardedVideo2()
    {
        mRewardType = 2;
        admob.Admob.Instance().loadRewardedVideo(REWARD_ID);
        Log("showRewardedVideo2");
        showAndroidAd();
    }

    void showAndroidAd()
    {
        // Calls showUnityAd on the current Android activity through Unity's Java bridge; the using
        // blocks dispose both Java references.
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.ralnovik.dev.UnityPlayerActivity"))
        {
            using (AndroidJavaObject objActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                objActivity.Call("showUnityAd", string.Empty);
                Debug.Log("unity show showUnityAd");
            }
        }

    }
    public void ShowInterstitial()
    {
        // Once ads are disabled, the repeating call from Start cancels itself.
        if (!CanShowAd())
        {
            CancelInvoke("ShowInterstitial");
            return;
        }
        // Range(0, 3) yields 0, 1 or 2, so one call in three loads a rewarded video instead.
        // Either way the ad is shown from its onAdLoaded handler.
        if (UnityEngine.Random.Range(0, 3) == 1)
        {
            admob.Admob.Instance().loadRewardedVideo(REWARD_ID);
        }
        else
        {
            admob.Admob.Instance().loadInterstitial();
        }
        Log("ShowInterstitial");
    }
  
    void onBannerEvent(string eventName, string msg)
    {
        Log("handler onAdmobBannerEvent---" + eventName + "   " + msg);
        // A loaded banner is removed unless a message box is currently open.
        if (eventName == admob.AdmobEvent.onAdLoaded && !UIManager.GetInstance().shownWindows.ContainsKey(WindowID.WindowID_MessageBox))
        {
            admob.Admob.Instance().removeBanner();
        }

    }

    void onInterstitialEvent(string eventName, string msg)
    {
        Log("handler onAdmobEvent---" + eventName + "   " + msg);
        if (eventName == admob.AdmobEvent.onAdLoaded)
        {
            admob.Admob.Instance().showInterstitial();
        }
        else if (eventName == admob.AdmobEvent.onAdLeftApplication)
        {
            // Rewards are granted when the user leaves the app through the ad, and mRewardType
            // drops to 0 so one request grants once. Type 1 gives 100,000 gold and type 2 calls
            // CreateBubble(3, 30).
            if (mRewardType == 1)
            {
                AddGold(100000, TableManager.GetString("ad_reward"));
                ShowToast(TableManager.GetString("ad_reward"));
                mRewardType = 0;
            }
            else if (mRewardType == 2)
            {
                UIMainMenu.Instance.CreateBubble(3, 30);
                ShowToast(TableManager.GetString("ad_reward"));
                ShowToast(TableManager.GetString("ad_reward"));
                mRewardType = 0;
            }
        }
    }
    void onRewardedVideoEvent(string eventName, string msg)
    {
        Log("handler onRewardedVideoEvent---" + eventName + "   " + msg);
        if (eventName == admob.AdmobEvent.onAdLoaded)
        {
            admob.Admob.Instance().showRewardedVideo();
        }

        else if (eventName == admob.AdmobEvent.onAdLeftApplication)
        {
            
            // Same reward rule as the interstitial handler, keyed by the type set in
            // showRewardedVideo1 or showRewardedVideo2.
            if (mRewardType == 1)
            {
                AddGold(100000, TableManager.GetString("ad_reward"));
                ShowToast(TableManager.GetString("ad_reward"));
                mRewardType = 0;
            }
            else if(mRewardType == 2)
            {
                UIMainMenu.Instance.CreateBubble(3, 30);
                ShowToast(TableManager.GetString("ad_reward"));
                ShowToast(TableManager.GetString("ad_reward"));
                mRewardType = 0;
            }

        }
        else if (eventName == admob.AdmobEvent.onAdFailedToLoad)
        {
            // A rewarded video that fails to load falls back to an interstitial, which
            // onInterstitialEvent shows once it has loaded.
            admob.Admob.Instance().loadInterstitial();
        }
    }

    /// <summary>
    /// 模拟排行榜的公司资金 逻辑
    /// </summary>
    public void SimulateRankLogic(int day)
    {
        
        //取得已有的排行榜公司资金数据
        List<Company> companys = GlobalData.Instance.mRankCompany;
        // Index 0 is read as the top cash and index 19 as the 20th, so the list must hold at least
        // 20 companies after CompanyComparer sorts it.
        companys.Sort(new CompanyComparer());
        long gold = PlayerData.Instance.gold;
        long max = companys[0].cash;
        long min= companys[19].cash;
       // The cap on each company's gain is normally the smaller of a tenth of the top cash and a
       // value growing with the day. Example: day 1 with 50M at the top gives min(5M, 13M) = 5M.
       long ceiling = (long)Mathf.Min(max/10 , 3000000 + 10000000L * day);
       //如果玩家的资金超过了排行榜第20位
        if (gold > min)
        {
            // When the player passes 20th place, the cap becomes the largest of three values.
            // These are 70% of the player's lead over 20th place, 70% of the gap to the top, and
            // the day-based value.
            long diff = (long)Mathf.Max((gold - min) * 0.7f, Mathf.Abs(max - gold) * 0.7f);
            ceiling = (long)Mathf.Max(diff, 3000000  + 10000000L * day);
        }

        //遍历全部公司 给这些公司增加经费
       for (int i = 0; i < companys.Count; i++)
       {
           // Long bounds go to the float Random.Range overload, so both ends are inclusive; in the
           // day 1 example each company gains 300K to 10M.
           companys[i].cash += (long)UnityEngine.Random.Range(300000,  ceiling + 5000000L * day);
           
       }
    }
    /// <summary>
    /// 计算一个随机排名值 模拟 角色插入到公司排行榜中
    /// </summary>
    /// <returns></returns>
    public int CreateRandomRank()
    {
        //取得已有的排行榜公司资金数据
        List<Company> companys = GlobalData.Instance.mRankCompany;
        companys.Sort(new CompanyComparer());
        // Spreads 20th place's cash over 9527 steps and squares the difference of the truncated
        // square roots. Example: 20th place at 9,527,000 gives a step of 1000. Gold of 2,500,000
        // then gives param 2500, diff 97 - 50 = 47 and plus 2209, so the rank is 2230.
        long min = companys[19].cash;
        int maxrank = 9527;
        long step = min / maxrank; 
        //计算与现有 排行榜第20位的差值
        int param = (int)(Mathf.Max(PlayerData.Instance.gold,10) / step);
        int diff = (int)Mathf.Sqrt(maxrank) - (int)Mathf.Sqrt(param);

        int plus = diff * diff;

        if (PlayerData.Instance.gold < 0)
        {
            // Negative gold pushes the rank further down by the square root of the debt.
            plus += (int)Mathf.Sqrt(Mathf.Abs(PlayerData.Instance.gold));
        }
        Log("min= " + min + " gold = " + PlayerData.Instance.gold + " diff=" + diff);
        return plus + 21;  // 当前排行榜有20家在此之前的全联盟公司，所以从21开始选排名
    }

    public bool CanShowAd()
    {
       
        // Ads stay on until the ad pref is set to a nonzero value.
        if (PlayerPrefs.GetInt("ad",0)==0) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 游戏每日的 相关逻辑检查
    /// </summary>
    public void DailyLogic()
    {
        // The day advances before events are checked, so an event queued with delay 0 fires on the
        // next call.
        PlayerData.Instance.day++;
        //检查是否有计划调用的计划模块
        List<FunctionMsg> list = PlayerData.Instance.funMsgs;
        // Iterates backwards so RemoveAt does not skip the following entry; each due event is sent
        // to the FunctionAgent object as a method name plus argument.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].time <= PlayerData.Instance.day)
            {
                mFunctionAgent.SendMessage(list[i].method, list[i].obj);
                list.RemoveAt(i);
            }
        }
        // Offered only at level 0 while the hint is pending and gold exceeds the limit. Cancel
        // sets the limit to twice the current gold. Confirm marks the hint done before the gold
        // check, then spends 200,000 and changes to level 1.
        if (PlayerData.Instance.level == 0 && !PlayerData.Instance.hintNewOffice1 && PlayerData.Instance.gold > PlayerData.Instance.hintNewOfficeLimit)
        {
            UIManager.GetInstance().ShowMessageBox(TableManager.GetString("message"), TableManager.GetString("hit_move_new_office"), TableManager.GetString("cancel"), delegate(GameObject a)
            {
                UIManager.GetInstance().CloseMessageBox();
                PlayerData.Instance.hintNewOfficeLimit = PlayerData.Instance.gold*2;
            }, TableManager.GetString("confirm") + "(200K)", delegate(GameObject b)
            {
                PlayerData.Instance.hintNewOffice1 = true;
                long cost = 200000;
                if (!Instance.CheckGold(cost))
                {
                    return;
                }
                UIManager.GetInstance().CloseMessageBox();
                Instance.AddGold(-cost, TableManager.GetString("shop"));
                LevelManager.Instance.ChangeLevelAnim(1);
            });
        }
        //检查是否破产  终极提示
        CheckBroken();
    }

    public void CheckBroken()
    {
        // Below -110,000 gold a game-over box offers the shop or a restart warning; rejecting both
        // boxes calls ReStartGame.
        if (PlayerData.Instance.gold < -110000)
        {
            UIManager.GetInstance().ShowMessageBox(TableManager.GetString("message"), string.Format(TableManager.GetString("gameover"), PlayerData.Instance.name),TableManager.GetString("reject"), delegate(GameObject a)
            {
                UIManager.GetInstance().CloseMessageBox();
                UIManager.GetInstance().ShowMessageBox(TableManager.GetString("message"), TableManager.GetString("restartwarning"), TableManager.GetString("reject"), delegate(GameObject b)
                {
                    UIManager.GetInstance().CloseMessageBox();
                    Instance.ReStartGame();
                },TableManager.GetString("purchase"), delegate(GameObject c)
                {
                    UIManager.GetInstance().CloseMessageBox();
                    UIManager.GetInstance().ShowWindow(WindowID.WindowID_Shop,null);

                });
            },TableManager.GetString("purchase"), delegate(GameObject m)
            {
                UIManager.GetInstance().CloseMessageBox();
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_Shop, null);

            });
        }
    }
    public void ReStartGame()
    {
        // Clears saved progress, drops the player singleton and empties both pools before loading
        // scene index 1.
        PlayerData.ClearGameData();
        PlayerData.Instance.Destroy();
        GameDevPool.Instance.Reset();
        GameSellPool.Instance.Reset();
        Application.LoadLevel(1);
       

    }
    public void AddDailyEvent(string method, UnityEngine.Object obj, int delay)
    {
        FunctionMsg msg = new FunctionMsg();
        // Fires once DailyLogic's day reaches day + delay: queued on day 10 with delay 3, it runs
        // on the call that makes the day 13.
        msg.time = delay + PlayerData.Instance.day;
        msg.obj = obj;
        msg.method = method;
        PlayerData.Instance.funMsgs.Add(msg);
    }
	//检查游戏销售额突破纪录，弹窗
	public void CheckSellGoldLandMark(long sellGold)
	{
		// Reads mSellInfo for the game name, so it must run before FinishSellGame clears it. The
		// message shows the old landmark. The new one is the next multiple of a step past the
		// larger of both values: 50K below 100K, 100K below 1M, 500K above. Example: a landmark of
		// 80,000 and sales of 130,000 give 150,000.
		if (sellGold > PlayerData.Instance.sellLandmark)
		{
			string msg = string.Format(TableManager.GetString("selllandmark"),
			                                            PlayerData.Instance.mSellInfo.mGameName,
			                                            GameCommon.GetGoldString(PlayerData.Instance.sellLandmark,true),
			                                            PlayerData.Instance.name);
			GameLogic.ShowMsg(msg);
			//给最高记录增加基准线，距离当前游戏卖出总额 最近的可以设置为基准线的点
			long max = (long)Mathf.Max(sellGold, PlayerData.Instance.sellLandmark);
			if (PlayerData.Instance.sellLandmark < 100000) {
				PlayerData.Instance.sellLandmark = (max / 50000 + 1 )* 50000;
			} else if (PlayerData.Instance.sellLandmark < 1000000){
				PlayerData.Instance.sellLandmark = (max / 100000 + 1 )* 100000;
			}else{
				PlayerData.Instance.sellLandmark = (max / 500000 + 1 )* 500000;
			}
		}
	}


    public static bool isChineseLanguage()
    {
        // A saved language is matched by name. Otherwise the system language name is checked,
        // which covers Unity's Chinese, ChineseSimplified and ChineseTraditional values.
        string lan = PlayerPrefs.GetString("language", string.Empty);
        if (string.IsNullOrEmpty(lan))
        {
            //未设置时按系统语言判断
            if (Application.systemLanguage.ToString().Contains("Chinese"))
            {
                return true;
            }
           
            return false;
        }
        if (lan.Contains("Chinese"))
        {
            return true;
           
        }
        return false;
    }

    public bool CheckStaffFull()
    {
        // Returns true when hiring is blocked: no hiring at level 0, a limit of two staff at level
        // 1, and four above that.
        if (PlayerData.Instance.level == 0)
        {
            UIMainMenu.Instance.ShowToast(TableManager.GetString("canthire"));
            return true;
        }
        if (PlayerData.Instance.level == 1 && PlayerData.Instance.mStaffs.Count >= 2)
        {
            UIMainMenu.Instance.ShowToast(TableManager.GetString("fullstaff"));
            return true;
        }
        if (PlayerData.Instance.level > 1 && PlayerData.Instance.mStaffs.Count >= 4)
        {
            UIMainMenu.Instance.ShowToast(TableManager.GetString("fullstaff"));
            return true;
        }
        return false;
    }
}
