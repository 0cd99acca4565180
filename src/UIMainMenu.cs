/*
 * Drives the main in-game HUD, which is built with NGUI. Awake looks up every label, slider, panel
 * and button by path, and routes all clicks through OnClickBtn, which picks an action by the
 * clicked object's name. Opening the pop-out menu grid pauses game time through MenuListTrigger,
 * and the staff and system sub-panels close each other. Pooled bubble sprites fly between a player
 * and a stat counter and add their count to PlayerData.uiBubble when they land. RefreshWorkUI
 * turns the current game's day progress into a slider value, stage text and publish buttons, while
 * RefreshSellInfo and the toast methods show weekly sales and gold changes with reused alpha
 * tweens. Start's RefreshAllMenuUI depends on the references Awake has already cached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TinyFrameWork;

/// <summary>
/// 主菜单UI

/// </summary>
public class UIMainMenu : MonoBehaviour
{
    /// <summary>
    /// Set at the end of Awake and cleared in OnDestroy, so it is null before Awake runs and after
    /// the menu is destroyed.
    /// </summary>
    public static UIMainMenu Instance;

    /// <summary>
    /// The values 0–3 are used directly as indexes into PlayerData.Instance.uiBubble, tweenScales
    /// and uiStateInfo, so this order must match the bug, design, skill, research order those
    /// arrays are filled in.
    /// </summary>
    public enum BubbltType
    {
        Bug,
        Design,
        Skill,
        Research,
    }

    //状态栏
    private GameObject mBugObj;
    private GameObject mDesignObj;
    private GameObject mSkillObj;
    private GameObject mResearchObj;
    /// <summary>
    /// Counter pop animations indexed by BubbltType value, replayed in OnBubbleEnd each time a
    /// bubble lands on that counter.
    /// </summary>
    private TweenScale[] tweenScales;
    /// <summary>
    /// Pool of bubble objects. An inactive entry is free and is reused before a new one is
    /// instantiated, so the list grows to the largest number of bubbles shown at once and is never
    /// trimmed.
    /// </summary>
    private List<GameObject> mBubbleCache = new List<GameObject>();
    private GameObject mMenuUI;
    private GameObject mStateBar;

    private GameObject mUIRoot;

    private static UIEventListener.VoidDelegate dp;

    private static UIEventListener.VoidDelegate dq;

    //主菜单
    GameObject uiMainMenu;
    //负责人：气泡UI显示
    UILabel[] uiStateInfo;
    //负责人：游戏信息UI显示
    UILabel uiGameName;
    UILabel uiGameType;
    UILabel uiFans;
    UILabel uiGold;
    UILabel uiTime;

    UISlider uiSlider;
    GameObject uiSliderObj;
    UILabel uiSliderText;

    GameObject uiDebugPublishBtn;
    GameObject uiPublishBtn;

    /// <summary>
    /// One object per day; RefreshTimeUI shows only the first timeDay of them.
    /// </summary>
    GameObject[] uiDayTick = new GameObject[4];
    UITable mInfoTable;

    //##新卖品信息
    /// <summary>
    /// 卖品窗口
    /// </summary>
    [HideInInspector]
    public GameObject mGoSellinfo;
    /// <summary>
    /// 卖出的金额
    /// </summary>
    UILabel mLbSellGold;
    /// <summary>
    /// 卖出的游戏
    /// </summary>
    UILabel mLbSellGameName;
    /// <summary>
    /// 游戏排名
    /// </summary>
    UILabel mLbSellRank;
    /// <summary>
    /// 一周的收益
    /// </summary>
    UISlider[] mSlSellProgress = new UISlider[7];

    /// <summary>
    /// One gold change queued for the msginfo toast slots; text may be null, in which case the
    /// slot's previous name label is kept.
    /// </summary>
    public class ToastMsg
    {
        public long gold;
        public string text;
    }

    //卖出有多个tweenAlpha
    GameObject[] mToast = new GameObject[3];
    /// <summary>
    /// Real time of the last ShowMsgInfoToast call, used to decide whether the queued messages
    /// still belong to the same burst.
    /// </summary>
    float mLastMsgTime = 0;
    /// <summary>
    /// Newest message first; entry i is drawn into slot mToast[i].
    /// </summary>
    List<ToastMsg> mToastMsgs = new List<ToastMsg>();
    /// <summary>
    /// Two tweens per toast slot: show at i*2 and hide at i*2+1, so 3 slots need 6 entries.
    /// </summary>
    TweenAlpha[] mToastTweenAlphas = new TweenAlpha[6];

    /// <summary>
    /// 菜单按钮 
    /// </summary>
    GameObject mMenuBtn;
    GameObject mMenuGrid;
    GameObject mGamebtn;
    GameObject mResearchbtn;
    GameObject mHistorybtn;
    GameObject mContractbtn;
    GameObject mStaffbtn;
    GameObject mShopBtn;
    GameObject mRankBtn;

    GameObject mStaffPanel;
    GameObject mStaffHireBtn;
    GameObject mStaffListBtn;

    GameObject mSystembtn;
    GameObject mSystemPanel;
    GameObject mSystemSaveBtn;
    GameObject mSystemNewGameBtn;
    GameObject mSystemExitBtn;

    GameObject mGameToast;
    TweenAlpha mGameToastTweenShow;
    TweenAlpha mGameToastTweenHide;

    /// <summary>
    /// Pointer over the game button, shown only while PlayerData.Instance.isTutorial is set and the
    /// grid opens with the create button visible.
    /// </summary>
    GameObject mFinger;

    GameObject mBg;

    private void Awake()
    {
        // The lookups below take fixed hierarchy paths and dereference the result, so a renamed or
        // moved child makes Awake throw.
        mGameToast = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "toastPanel/toast").gameObject;

        mUIRoot = GameObject.Find("UI Root");
        mMenuUI = GameCommon.FindUI("MainMenu");
        mStateBar = GameCommon.FindObject(mMenuUI, "statebar");
        mBugObj = GameCommon.FindObject(mStateBar, "bug");
        mDesignObj = GameCommon.FindObject(mStateBar, "design");
        mSkillObj = GameCommon.FindObject(mStateBar, "skill");
        mResearchObj = GameCommon.FindObject(mStateBar, "research");

        //表格一定要初始化
        TableManager.Instance.InitTable();

        // Filled in BubbltType order so OnBubbleEnd can use the bubble type as the index.
        this.tweenScales = new TweenScale[4];

        this.tweenScales[0] = GameCommon.FindComponent<TweenScale>(this.mBugObj, "cnt");
        this.tweenScales[1] = GameCommon.FindComponent<TweenScale>(this.mDesignObj, "cnt");
        this.tweenScales[2] = GameCommon.FindComponent<TweenScale>(this.mSkillObj, "cnt");
        this.tweenScales[3] = GameCommon.FindComponent<TweenScale>(this.mResearchObj, "cnt");

        this.uiMainMenu = GameCommon.FindUI("MainMenu");

        // Same order as tweenScales. RefreshStateUI loops over uiBubble's length, so uiBubble must
        // not hold more than these 4 entries.
        this.uiStateInfo = new UILabel[4];

        GameObject bugObj = GameCommon.FindObject(uiMainMenu, "bug");
        this.uiStateInfo[0] = GameCommon.FindObject(bugObj, "cnt").GetComponent<UILabel>();

        GameObject designobj = GameCommon.FindObject(uiMainMenu, "design");
        this.uiStateInfo[1] = GameCommon.FindObject(designobj, "cnt").GetComponent<UILabel>();

        GameObject skillObj = GameCommon.FindObject(uiMainMenu, "skill");
        this.uiStateInfo[2] = GameCommon.FindObject(skillObj, "cnt").GetComponent<UILabel>();

        GameObject lightObj = GameCommon.FindObject(uiMainMenu, "research");
        this.uiStateInfo[3] = GameCommon.FindObject(lightObj, "cnt").GetComponent<UILabel>();

        this.uiGameName = GameCommon.FindObject(uiMainMenu, "gamename").GetComponent<UILabel>();
        this.uiGameType = GameCommon.FindObject(uiMainMenu, "gametype").GetComponent<UILabel>();
        this.uiTime = GameCommon.FindObject(uiMainMenu, "time").GetComponent<UILabel>();
        this.uiFans = GameCommon.FindObject(uiMainMenu, "fans").GetComponent<UILabel>();
        this.uiGold = GameCommon.FindObject(uiMainMenu, "gold").GetComponent<UILabel>();
        this.uiGold.color = Color.white;

        // Children are expected to be named day0 to day3, one for each entry of uiDayTick.
        for (int i = 0; i < this.uiDayTick.Length; ++i)
        {
            this.uiDayTick[i] = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "msginfo/Infobar/time/daytick/day" + i).gameObject;
        }

        this.uiSliderObj = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "wordbar/progress").gameObject;
        // Hidden until RefreshWorkUI finds a game in development.
        this.uiSliderObj.SetActive(false);
        this.uiSlider = this.uiSliderObj.GetComponent<UISlider>();
        this.uiSliderText = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(this.gameObject, "wordbar/progress/Label");
        this.uiDebugPublishBtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "wordbar/progress/publishbtn").gameObject;
        // Both publish buttons share one branch in OnClickBtn: it hides the progress bar and opens
        // the publish window.
        UIEventListener.Get(this.uiDebugPublishBtn).onClick = OnClickBtn;
        this.uiPublishBtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "wordbar/progress/publishbtnok").gameObject;
        UIEventListener.Get(this.uiPublishBtn).onClick = OnClickBtn;

        // Slots are expected to be named msg0 to msg2 under msginfo.
        for (int i = 0; i < this.mToast.Length; ++i)
        {
            this.mToast[i] = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "msginfo/msg" + i).gameObject;
        }

        this.mInfoTable = TinyFrameWork.GameUtility.FindDeepChild<UITable>(this.gameObject, "msginfo");

        this.mGoSellinfo = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "msginfo/sellinfo").gameObject;
        this.mLbSellGold = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(this.gameObject, "msginfo/sellinfo/cnt");
        this.mLbSellGameName = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(this.gameObject, "msginfo/sellinfo/gamename");
        this.mLbSellRank = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(this.gameObject, "msginfo/sellinfo/rank");
        for (int i = 0; i < this.mSlSellProgress.Length; ++i)
        {
            this.mSlSellProgress[i] = TinyFrameWork.GameUtility.FindDeepChild<UISlider>(this.gameObject, "msginfo/sellinfo/data/progress" + i);
        }

        this.mMenuBtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "menubtn").gameObject;
        UIEventListener.Get(this.mMenuBtn).onClick = OnClickBtn;

        this.mMenuGrid = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "menugrid").gameObject;

        this.mGamebtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "menugrid/gamebtn").gameObject;
        UIEventListener.Get(this.mGamebtn).onClick = OnClickBtn;
        this.mFinger = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "menugrid/gamebtn/finger").gameObject;

        this.mResearchbtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "menugrid/researchbtn").gameObject;
        UIEventListener.Get(this.mResearchbtn).onClick = OnClickBtn;

        this.mHistorybtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "menugrid/historybtn").gameObject;
        UIEventListener.Get(this.mHistorybtn).onClick = OnClickBtn;

        // The child is named "contactbtn", and OnClickBtn matches that name rather than the field
        // name.
        this.mContractbtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "menugrid/contactbtn").gameObject;
        UIEventListener.Get(this.mContractbtn).onClick = OnClickBtn;

        this.mStaffbtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "menugrid/staffbtn").gameObject;
        UIEventListener.Get(this.mStaffbtn).onClick = OnClickBtn;

        this.mStaffPanel = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "staffpanel").gameObject;

        this.mStaffHireBtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "staffpanel/staffhire").gameObject;
        UIEventListener.Get(this.mStaffHireBtn).onClick = OnClickBtn;


        this.mStaffListBtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "staffpanel/stafflist").gameObject;
        UIEventListener.Get(this.mStaffListBtn).onClick = OnClickBtn;

        // Full-screen collider behind the menu. A click on it toggles the grid only while no
        // window is showing.
        this.mBg = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "ColliderBg").gameObject;
        UIEventListener.Get(this.mBg).onClick = OnClickBtn;

        this.mShopBtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "shopbtn").gameObject;
        UIEventListener.Get(this.mShopBtn).onClick = OnClickBtn;

        this.mSystembtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "menugrid/systembtn").gameObject;
        UIEventListener.Get(this.mSystembtn).onClick = OnClickBtn;

        this.mSystemPanel = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "systempanel").gameObject;

        this.mSystemSaveBtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "systempanel/save").gameObject;
        UIEventListener.Get(this.mSystemSaveBtn).onClick = OnClickBtn;

        this.mSystemNewGameBtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "systempanel/newgame").gameObject;
        UIEventListener.Get(this.mSystemNewGameBtn).onClick = OnClickBtn;

        // This button sits under menugrid although it is stored with the system buttons;
        // OnClickBtn matches it by the name "exit".
        this.mSystemExitBtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "menugrid/exit").gameObject;
        UIEventListener.Get(this.mSystemExitBtn).onClick = OnClickBtn;

        this.mRankBtn = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "rankbtn").gameObject;
        UIEventListener.Get(this.mRankBtn).onClick = OnClickBtn;

        // Assigned only after every lookup, so code that reaches Instance finds all references
        // already bound.
        UIMainMenu.Instance = this;

        // OnDestroy removes this subscription, so a destroyed menu stops getting day ticks.
        TimeManager.RegisterDayTickAction(this.DayTimeUpdate);
    }

    void Start()
    {
        this.RefreshAllMenuUI();
    }

    /// <summary>
    /// Picks the action by the clicked GameObject's name. Renaming a button in the scene cuts it
    /// off from its branch with no error. While the tutorial runs, every button except "gamebtn" is
    /// ignored.
    /// </summary>
    void OnClickBtn(GameObject go)
    {
        if (PlayerData.Instance.isTutorial && go.name != "gamebtn")
        {
            return;
        }

        if (go.name == "publishbtn" || go.name == "publishbtnok")
        {
            this.uiSliderObj.SetActive(false);
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_GamePublish);
        }
        else if (go.name == "menubtn")
        {
            // Toggles the grid: it opens and pauses time when closed, and closes and resumes time
            // when open.
            this.MenuListTrigger();
        }
        else if (go.name == "gamebtn")
        {
            // The grid is open whenever this button can be clicked, so MenuListTrigger closes it
            // and resumes time before the window opens.
            this.MenuListTrigger();
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_CreateGame);
        }
        else if (go.name == "researchbtn")
        {
            this.MenuListTrigger();
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_Research);
        }
        else if (go.name == "historybtn")
        {
            this.MenuListTrigger();
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_GameHistory);
        }
        else if (go.name == "contactbtn")
        {
            this.MenuListTrigger();
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_Contract);
        }
        else if (go.name == "staffbtn")
        {
            // Opens the staff sub-panel and closes the system one. The grid stays open and time
            // stays paused.
            this.ToggleStaffMenu(true);
            this.ToggleSystemMenu(false);
        }
        else if (go.name == "staffhire")
        {
            this.MenuListTrigger();
            ShowWindowData data = new ShowWindowData();
            // The Staff window gets mode "hire" here; the stafflist branch opens the same window
            // with no data.
            data.data.Add("mode", "hire");
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_Staff, data);
        }
        else if (go.name == "stafflist")
        {
            this.MenuListTrigger();
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_Staff);
        }
        else if (go.name == "ColliderBg")
        {
            // MenuListTrigger toggles, so with no window showing a background click opens a closed
            // grid or closes an open one.
            if (!TinyFrameWork.UIManager.GetInstance().HasShowingWindow())
            {
                this.MenuListTrigger();
            }
        }
        else if (go.name == "shopbtn")
        {
            // OpenMenu(false) closes the grid only if it is open. MenuListTrigger would instead
            // open a closed grid, and this button sits outside the grid, so the grid may already
            // be closed.
            this.OpenMenu(false);
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_Shop);
        }
        else if (go.name == "systembtn")
        {
            this.ToggleStaffMenu(false);
            this.ToggleSystemMenu(true);
        }
        else if (go.name == "exit")
        {
            this.OpenMenu(false);
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_Exit);
        }
        else if (go.name == "rankbtn")
        {
            this.OpenMenu(false);
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_Rank);
        }
        else if (go.name == "save")
        {
            this.OpenMenu(false);
            // Saves first, then shows a progress banner at the origin with a 0.5 argument and no
            // text.
            PlayerData.SaveGameData();
            ProgressBanner.Instance.ShowProgressBar(Vector3.zero, 0.5f, string.Empty);
        }
        else if (go.name == "newgame")
        {
            this.OpenMenu(false);
            // Confirm closes the box and restarts the game; cancel only closes the box.
            TinyFrameWork.UIManager.GetInstance().ShowMessageBox(TableManager.GetString("message"), TableManager.GetString("restartwarning")
                , TableManager.GetString("confirm")
                , (GameObject obj) =>
                {
                    TinyFrameWork.UIManager.GetInstance().CloseMessageBox();
                    GameLogic.Instance.ReStartGame();
                }
                , TableManager.GetString("cancel")
                , (GameObject obj) =>
                {
                    TinyFrameWork.UIManager.GetInstance().CloseMessageBox();//取消就什么都不做
                });
        }

    }


    /// <summary>
    /// Brings the grid to the requested state and calls MenuListTrigger only when the current state
    /// differs, so the pause flag changes at most once per call. For example, OpenMenu(false) on a
    /// closed grid does nothing.
    /// </summary>
    public void OpenMenu(bool open = true)
    {
        if (open && !mMenuGrid.activeSelf)
        {//是关闭的 并且  要打开时
            this.MenuListTrigger();
        }
        else if (!open && this.mMenuGrid.activeSelf)
        {
            this.MenuListTrigger();
        }
    }

    /// <summary>
    /// Always closes both sub-panels first, then flips the grid. Opening pauses TimeManager and
    /// closing resumes it, so time stays paused until a later call closes the grid.
    /// </summary>
    public void MenuListTrigger()
    {
        this.ToggleStaffMenu(false);

        this.ToggleSystemMenu(false);

        if (!this.mMenuGrid.activeSelf)
        {
            TimeManager.SetPause(true);
            this.mMenuGrid.gameObject.SetActive(true);

            // While a game is in development or ProgressTask reports a task, the create, contract
            // and research buttons are hidden; otherwise all three are shown.
            if (PlayerData.Instance.mGameInfo != null || ProgressTask.Instance.HasTask())//制作游戏或者研究状态中 隐藏 创作 研究 合约
            {
                this.mGamebtn.SetActive(false);
                this.mContractbtn.SetActive(false);
                this.mResearchbtn.SetActive(false);
            }
            else
            {//显示 创作 研究 合约
                this.mGamebtn.SetActive(true);
                if(PlayerData.Instance.isTutorial)
                {
                    mFinger.SetActive(true);
                }
                else
                {
                    mFinger.SetActive(false);
                }

                this.mContractbtn.SetActive(true);
                this.mResearchbtn.SetActive(true);
            }

            //效果 弹开
            int i = 0;
            // Staggered pop-open: child i gets a duration of 0.1 + 0.1·i seconds, so the first
            // child takes 0.1 s and the fourth 0.4 s. Each child of the grid needs a TweenScale,
            // because the result of GetComponent is used without a null check.
            foreach (Transform child in this.mMenuGrid.transform)
            {

                TweenScale tweenScaleComp = child.gameObject.GetComponent<TweenScale>();

                tweenScaleComp.ResetToBeginning();
                tweenScaleComp.duration = 0.1f + i * 0.1f;
                tweenScaleComp.PlayForward();
                i++;
            }
        }
        else
        {
            TimeManager.SetPause(false);
            this.mMenuGrid.SetActive(false);
        }
    }

    /// <summary>
    /// Opening a panel that is already open returns without replaying its animation. Closing always
    /// deactivates the panel. Opening restarts both buttons' scale tweens from the beginning.
    /// </summary>
    void ToggleStaffMenu(bool open)
    {
        if (open && this.mStaffPanel.activeSelf)
        {
            return;
        }
        else if (!open)
        {
            this.mStaffPanel.SetActive(false);
        }
        else
        {
            this.mStaffPanel.SetActive(true);
            TweenScale tweenOne = this.mStaffHireBtn.GetComponent<TweenScale>();
            TweenScale tweenTwo = this.mStaffListBtn.GetComponent<TweenScale>();
            tweenOne.ResetToBeginning();
            tweenOne.PlayForward();
            tweenTwo.ResetToBeginning();
            tweenTwo.PlayForward();
        }
    }

    /// <summary>
    /// Same rules as ToggleStaffMenu, applied to the save and new-game buttons.
    /// </summary>
    void ToggleSystemMenu(bool open)
    {
        if (open && this.mSystemPanel.activeSelf)
        {
            return;
        }
        else if (!open)
        {
            this.mSystemPanel.SetActive(false);
        }
        else
        {
            this.mSystemPanel.SetActive(true);
            TweenScale tweenOne = this.mSystemSaveBtn.GetComponent<TweenScale>();
            TweenScale tweenTwo = this.mSystemNewGameBtn.GetComponent<TweenScale>();
            tweenOne.ResetToBeginning();
            tweenOne.PlayForward();
            tweenTwo.ResetToBeginning();
            tweenTwo.PlayForward();
        }
    }

    /// <summary>
    /// Refreshes the work UI every physics step, but only while the bar is visible and its value is
    /// strictly between 0 and 1. Once the value reaches 1 this stops, so the end-of-development
    /// steps in RefreshWorkUI (publish buttons, bug bubbles) run only when RefreshWorkUI or
    /// RefreshAllMenuUI is called elsewhere.
    /// </summary>
    public void FixedUpdate()
    {
        if (this.uiSlider != null && this.uiSliderObj.activeSelf && this.uiSlider.value > 0 && this.uiSlider.value < 1.0f)
        {
            this.RefreshWorkUI();
        }
    }
    /// <summary>
    /// Test panel of GUILayout buttons for bubbles, windows, save, level change, a progress banner
    /// and a gold grant. GUILayout calls only work while Unity is running its GUI pass.
    /// </summary>
    void OnGUI_back()
    {//测试面板

        //冒泡
        if (GUILayout.Button("bubble"))
        {
            // Integer Random.Range excludes its maximum, so r is 0–3 (one of the four bubble
            // types) and the count is 1 or 2.
            int r = UnityEngine.Random.Range(0, 4);
            this.CreateBubble(r, UnityEngine.Random.Range(1, 3));
        }

        if (GUILayout.Button("showSeletTheme"))
        {
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_CreateGame);
        }


        if (GUILayout.Button("showSetting"))
        {
            ShowWindowData data = new ShowWindowData();
            data.data.Add("level", UnityEngine.Random.Range(1, 4));
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_DevGameSetting, data);
        }

        if (GUILayout.Button("showMsg"))
        {
            Instance.ShowToast(TableManager.GetString("need_research_point"));
        }

        if (GUILayout.Button("animation"))
        {
            PlayerController.Instance.StartAnimation("think");
        }

        if (GUILayout.Button("score"))
        {
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_GameScore);
        }

        if (GUILayout.Button("save"))
        {
            PlayerData.SaveGameData();
        }

        if (GUILayout.Button("changelevel"))
        {
            LevelManager.Instance.ChangeLevelAnim(UnityEngine.Random.Range(0, 4));
        }

        if (GUILayout.Button("progress"))
        {
            var localPosition = PlayerController.Instance.GetRandomPlayerPosition();

            var newPosition = GameCommon.WorldToScreenPoint(localPosition) + new Vector3(0, 50, 0);
            
            ProgressBanner.Instance.ShowProgressBar(Vector3.zero, 100, " text", () =>
            {
                this.ShowToast("finish");
            });
        }

        if (GUILayout.Button("rank"))
        {
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_Rank);
        }

        if (GUILayout.Button("god"))
        {
            GameLogic.Instance.AddGold(1000000, "test");
        }
    }

    /// <summary>
    /// Takes the target counter's sprite color and position. The end point adds the counter's
    /// localPosition to the statebar's, which places the counter one level above the statebar. The
    /// bubble moves use islocal, so this end point is used in the bubble layer's local space. The
    /// start point is the player's screen point lifted 50 units.
    /// </summary>
    public void GenBubble(Vector3 playerPosition, BubbltType type, int cnt)
    {
        Color color = Color.white;
        Vector3 end = Vector3.zero;

        if (type == BubbltType.Bug)
        {
            color = this.mBugObj.GetComponent<UISprite>().color;
            end = this.mBugObj.transform.localPosition + this.mStateBar.transform.localPosition;
        }
        else if (type == BubbltType.Design)
        {
            color = this.mDesignObj.GetComponent<UISprite>().color;
            end = this.mDesignObj.transform.localPosition + this.mStateBar.transform.localPosition;
        }
        else if (type == BubbltType.Skill)
        {
            color = this.mSkillObj.GetComponent<UISprite>().color;
            end = this.mSkillObj.transform.localPosition + this.mStateBar.transform.localPosition;
        }
        else if (type == BubbltType.Research)
        {
            color = this.mResearchObj.GetComponent<UISprite>().color;
            end = this.mResearchObj.transform.localPosition + this.mStateBar.transform.localPosition;
        }

        //计算start，根据玩家在在屏幕范围内的位置
        var start = GameCommon.WorldToScreenPoint(playerPosition) + new Vector3(0, 50, 0);

        this.GenBubbleMethod(color, type, start, end, cnt);
    }

    /// <summary>
    /// The sign of cnt picks the animation. A positive count flies from the player up and then over
    /// to the counter while fading in. Zero or a negative count starts at the counter and drops 200
    /// units. In both cases OnBubbleEnd later adds cnt to the counter.
    /// </summary>
    private void GenBubbleMethod(Color color, BubbltType type, Vector3 start, Vector3 end, int cnt)
    {
        GameObject obj = null;
        //在cache中获取还没有显示过的
        for (int i = 0; i < this.mBubbleCache.Count; ++i)
        {
            if (!this.mBubbleCache[i].activeSelf)
            {
                obj = this.mBubbleCache[i];
                obj.SetActive(true);
                break;
            }

        }

        //cache中没有则重新克隆一个
        if (obj == null)
        {
            // If no "Bubble" layer is found, one is created under UI Root with an identity local
            // transform, so bubble coordinates match that root.
            GameObject bubbleLayer = GameCommon.FindUI("Bubble");
            if (bubbleLayer == null)
            {
                bubbleLayer = new GameObject("Bubble");
                bubbleLayer.transform.parent = this.mUIRoot.transform;
                bubbleLayer.transform.localPosition = Vector3.zero;
                bubbleLayer.transform.localScale = Vector3.one;
                bubbleLayer.transform.localRotation = Quaternion.identity;
            }

            // Added to the pool right away, so it is reused once OnBubbleEnd deactivates it.
            obj = GameCommon.LoadAndInstantiatePrefabs(bubbleLayer, "circle");
            this.mBubbleCache.Add(obj);
            obj.transform.parent = bubbleLayer.transform;
        }


        if (obj != null)
        {
            obj.transform.localPosition = start;
            obj.GetComponent<UISprite>().color = color;
            // Alpha starts at 0; the TweenAlpha below then drives visibility.
            obj.GetComponent<UISprite>().alpha = 0;

            // The number appears only for counts above 1. For example, cnt 3 shows "3", while cnt
            // 1 and the -1 of bug bubbles show nothing.
            if (cnt > 1)
            {
                obj.GetComponentInChildren<UILabel>().text = cnt + string.Empty;
            }
            else
            {
                obj.GetComponentInChildren<UILabel>().text = string.Empty;
            }

            // Passed to OnBubbleEnd as oncompleteparams. The type is stored as an int so it can
            // index the counter arrays.
            Hashtable table = new Hashtable();
            table.Add("obj", obj);
            table.Add("type", (int)type);
            table.Add("cnt", cnt);

            float delay = 0;

            //MoveColor中会用到，统一  为 播放动画使用
            TweenAlpha tweenAlpha = obj.GetComponent<TweenAlpha>();
            tweenAlpha.ResetToBeginning();

            if (cnt > 0)
            {
                // A random start delay between 0 and TimeManager.Rate keeps bubbles created
                // together from moving in lockstep.
                delay = UnityEngine.Random.Range(0f, TimeManager.Rate);

                // ±10 units of jitter on both axes separates bubbles that start together. The rise
                // is 100 units, or 150 when PlayerData.Instance.level is not 0.
                float corr1 = UnityEngine.Random.Range(-10f, 10f);
                float corr2 = UnityEngine.Random.Range(-10f, 10f);
                Vector3 p1 = start + new Vector3(0 + corr1, 100 + corr2, 0);
                if (PlayerData.Instance.level != 0)
                {
                    p1 = start + new Vector3(0 + corr1, 150 + corr2, 0);
                }

                // Two chained moves. The rise lasts 0.7 s after the delay, with spring easing, and
                // plays the sound at its start. The second move waits 0.7 + delay, so it begins as
                // the rise ends, then eases to the counter and fires OnBubbleEnd. For example,
                // with delay 0.3 the bubble rises from 0.3 s to 1.0 s and travels from 1.0 s to
                // 1.7 s.
                iTween.MoveTo(obj, iTween.Hash("position", p1, "delay", delay, "time", 0.7f,
                    "easeType", iTween.EaseType.spring, "islocal", true, "onstart", "BubbleStart", "onstarttarget", this.gameObject));
                iTween.MoveTo(obj, iTween.Hash("position", end, "time", 0.7f, "delay", 0.7f + delay,
                    "easeType", iTween.EaseType.easeInOutQuart, "islocal", true, "oncomplete", "OnBubbleEnd", "oncompletetarget", this.gameObject, "oncompleteparams", table));

                // The fade-in uses the same delay, so the bubble becomes visible as it starts
                // rising.
                tweenAlpha.delay = delay;
                tweenAlpha.PlayForward();
            }
            else
            {
                // This branch starts at the counter itself, shown at 0.8 alpha, and drops 200
                // units over 1 s.
                obj.transform.localPosition = end;
                obj.GetComponent<UISprite>().alpha = 0.8f;

                Vector3 p2 = end + new Vector3(0, -200f, 0);

                iTween.MoveTo(obj, iTween.Hash("position", p2, "time", 1, "easeType", iTween.EaseType.spring, "islocal", true,
                                "oncomplete", "OnBubbleEnd", "oncompletetarget", this.gameObject, "oncompleteparams", table
                                , "onstart", "BubbleStart", "onstarttarget", this.gameObject));

                tweenAlpha.delay = 0;
                tweenAlpha.PlayReverse();
            }
        }
        else
        {
            GameLogic.Log("load circle == null");
        }
    }

    /// <summary>
    /// iTween calls this by name through "onstart" on this GameObject, so renaming it silences the
    /// bubble sound without an error.
    /// </summary>
    void BubbleStart()
    {
        SoundManager.Instance.PlaySound("bubble");
    }

    /// <summary>
    /// 一个气泡到达终点
    /// </summary>
    /// <param name="arg">Bubble, type and count.</param>
    private void OnBubbleEnd(Hashtable arg)
    {
        // Called by name through iTween's "oncomplete". It adds cnt to the counter and clamps the
        // result at 0: a counter at 0 hit by a -1 bug bubble stays 0. It then replays that
        // counter's pop tween.
        GameObject bubble = arg["obj"] as GameObject;
        int type = (int)arg["type"];
        int cnt = (int)arg["cnt"];

        PlayerData.Instance.uiBubble[type] += cnt;

        if (PlayerData.Instance.uiBubble[type] < 0)
        {
            PlayerData.Instance.uiBubble[type] = 0;
        }

        this.tweenScales[type].ResetToBeginning();
        this.tweenScales[type].PlayForward();

        // Deactivating returns the bubble to the pool; isExistBubbleOnScreen stops counting it
        // from here on.
        bubble.SetActive(false);

        this.RefreshStateUI();

    }

    /// <summary>
    /// Refreshes gold and fans, the four counters, the date and the work bar; called once from
    /// Start after Awake has bound everything.
    /// </summary>
    public void RefreshAllMenuUI()
    {
        this.RefreshInfoUI();
        this.RefreshStateUI();
        this.RefreshTimeUI();
        this.RefreshWorkUI();
    }

    public void RefreshInfoUI()
    {
        PlayerData data = PlayerData.Instance;

        this.uiFans.text = data.fans + string.Empty;
        this.uiGold.text = GameCommon.GetGoldString(data.gold);
    }


    public void RefreshStateUI()
    {
        PlayerData data = PlayerData.Instance;

        // The loop is bounded by uiBubble's length, not by uiStateInfo's 4 labels.
        for (int i = 0; i < data.uiBubble.Length; ++i)
        {
            this.uiStateInfo[i].text = data.uiBubble[i] + string.Empty;
        }
    }
    /// <summary>
    /// Mirrors Awake: removes the day-tick subscription and clears the static instance.
    /// </summary>
    void OnDestroy()
    {
        TimeManager.UnRegisterDayTickAction(this.DayTimeUpdate);
        Instance = null;
    }

    public void RefreshTimeUI()
    {
        PlayerData data = PlayerData.Instance;


        // The format string comes from the string table and gets year, month and the timeWeak
        // field as arguments 0–2.
        this.uiTime.text = string.Format(TableManager.GetString("time"), data.timeYear, data.timeMonth, data.timeWeak);

        // A tick is visible when its index is below timeDay. For example, timeDay 2 shows day0 and
        // day1 and hides day2 and day3; 0 hides all and 4 or more shows all.
        for (int i = 0; i < this.uiDayTick.Length; ++i)
        {
            NGUITools.SetActive(this.uiDayTick[i], i < data.timeDay);
        }
    }

    /// <summary>
    /// 显示金币变化信息
    /// </summary>
    public void ShowMsgInfoToast(long gold, string text = null)
    {
        // A zero change is dropped entirely, and the gold label is not refreshed either.
        if (gold == 0)
        {
            return;
        }

        // Messages arriving within 5 s of each other stack up; after a longer gap the old list is
        // cleared so only the new message shows. Within a burst the list keeps growing, but only
        // the first 3 entries are drawn.
        if (Time.realtimeSinceStartup - this.mLastMsgTime > 5)
        {
            this.mToastMsgs.Clear();
        }

        this.mLastMsgTime = Time.realtimeSinceStartup;
        this.mToastMsgs.Insert(0, new ToastMsg { gold = gold, text = text });

        // The newest message goes to slot 0 and older ones shift down one slot per call. At most
        // mToast.Length slots are filled.
        for (int i = 0; i < this.mToastMsgs.Count && i < this.mToast.Length; ++i)
        {
            if (!this.mToast[i].activeSelf)
            {
                this.mToast[i].SetActive(true);
                // The two TweenAlpha components are added only the first time a slot becomes
                // active and are then kept in mToastTweenAlphas at [i*2] for showing and [i*2+1]
                // for hiding. Slots are assumed to stay active after that.
                TweenAlpha tweenShow = this.mToast[i].AddComponent<TweenAlpha>();
                tweenShow.from = 0;
                tweenShow.to = 1;
                tweenShow.duration = 0.8f;
                tweenShow.PlayForward();
                // Disabled right after PlayForward, so the tween holds its value until it is
                // replayed further down.
                tweenShow.enabled = false;

                TweenAlpha tweenHide = this.mToast[i].AddComponent<TweenAlpha>();
                tweenHide.from = 1;
                tweenHide.to = 0;
                tweenHide.delay = 4;
                tweenHide.duration = 2;
                tweenHide.PlayForward();
                tweenHide.enabled = false;

                this.mToastTweenAlphas[i * 2] = tweenShow;
                this.mToastTweenAlphas[i * 2 + 1] = tweenHide;

            }

            string goldString = GameCommon.GetGoldString(this.mToastMsgs[i].gold);

            TinyFrameWork.GameUtility.FindDeepChild<UILabel>(this.mToast[i], "value").text = goldString;
            // A null or empty text leaves the slot's previous name label in place.
            if (!string.IsNullOrEmpty(this.mToastMsgs[i].text))
            {
                TinyFrameWork.GameUtility.FindDeepChild<UILabel>(this.mToast[i], "name").text = this.mToastMsgs[i].text;
            }

            TweenAlpha tweenHideRef = this.mToastTweenAlphas[i * 2 + 1];
            // If the slot has faded below 0.8 alpha, the fade-in restarts from the current alpha,
            // so the slot does not jump to 0 first. Otherwise the slot is treated as still visible
            // and the show tween is not replayed.
            if (tweenHideRef.value < 0.8f)
            {
                TweenAlpha tweenShowRef = this.mToastTweenAlphas[i * 2];
                tweenShowRef.from = tweenHideRef.value;
                tweenShowRef.ResetToBeginning();
                tweenShowRef.PlayForward();
            }

            // Restarts the hide tween: the slot holds for 4 s and then fades over 2 s, so each new
            // message extends how long every drawn slot stays up.
            tweenHideRef.ResetToBeginning();
            tweenHideRef.delay = 4;
            tweenHideRef.PlayForward();
        }

        // Forces the msginfo table to lay its rows out again after slot contents or visibility
        // change.
        this.mInfoTable.repositionNow = true;
        this.mInfoTable.Reposition();
        this.mInfoTable.enabled = true;

        // The gold label is refreshed after the toast, so it shows the balance after the change.
        this.RefreshInfoUI();
    }

    public void DayTimeUpdate()
    {
        this.RefreshTimeUI();
    }

    /// <summary>
    /// Progress is (nowDay + the fraction of the current day) / allDay. For example, nowDay 5,
    /// tickTime at half of Rate and allDay 20 give 5.5 / 20 = 0.275. The slider value is capped at
    /// 1, but step itself is not.
    /// </summary>
    public void RefreshWorkUI()
    {
        GameInfo info = PlayerData.Instance.mGameInfo;

        if (info != null)
        {
            this.uiSliderObj.SetActive(true);
            this.uiGameName.text = info.mGameName;
            this.uiGameType.text = info.mGameTheme + "/" + info.mGameType;

            float partOfDay = TimeManager.tickTime / TimeManager.Rate;

            float step = (info.nowDay + partOfDay) / info.allDay;

            this.uiSlider.value = Mathf.Min(step, 1);

            // Below 0.12 the bar shows the loading text and both publish buttons are hidden.
            if (step < 0.12)
            {
                this.uiSliderText.text = TableManager.GetString("loading");
                this.uiDebugPublishBtn.SetActive(false);
                this.uiPublishBtn.SetActive(false);
            }
            else if (step < 1)
            {
                // index = floor((step − 0.1) × 10), so step 0.275 gives 1 and the key "setting" +
                // (1/3 + 1) + (1%3) = "setting11". For steps from 0.12 up to 1 the index runs 0–8,
                // so the keys run from setting10 to setting32.
                int index = (int)((step - 0.1) * 10);
                string setting = TableManager.GetString("setting" + (index / 3 + 1) + (index % 3));
                this.uiSliderText.text = setting;
                this.uiDebugPublishBtn.SetActive(false);
                this.uiPublishBtn.SetActive(false);
            }
            else if (PlayerData.Instance.uiBubble[0] == 0)
            {
                this.uiSliderText.text = TableManager.GetString("finish");
                this.uiDebugPublishBtn.SetActive(false);
                if (!this.uiPublishBtn.activeSelf)
                {
                    this.uiPublishBtn.SetActive(true);
                    SoundManager.Instance.PlaySound("game-ready");
                }
            }
            else
            {
                // Bug points remain in uiBubble[0], so the debug-publish button is shown instead
                // of the normal one.
                this.uiSliderText.text = TableManager.GetString("debug");
                this.uiDebugPublishBtn.SetActive(true);
                this.uiPublishBtn.SetActive(false);
            }


            // After the last day, each call turns one point of info.bubble[0] into a bug bubble
            // with count -1. When it lands it subtracts 1 from uiBubble[0], so the bugs drain one
            // per call.
            if (info.nowDay >= info.allDay && info.bubble[0] > 0)
            {
                info.bubble[0] -= 1;
                this.CreateBugBubble();
            }
        }
        else
        {
            // With no game in development the bar is hidden and the name label shows the
            // "emptygame" string.
            this.uiGameName.text = TableManager.GetString("emptygame");
            this.uiGameType.text = string.Empty;
            this.uiSliderObj.SetActive(false);
        }
    }

    private void CreateBugBubble()
    {
        //在随机玩家的位置，生成一个Bug气泡连接
        this.GenBubble(PlayerController.Instance.GetRandomPlayerPosition(), BubbltType.Bug, -1);
    }

    /// <summary>
    /// i is cast straight to BubbltType, so it must be 0–3 to match a counter and its pop tween.
    /// </summary>
    public void CreateBubble(int i, int cnt = 1)
    {
        //在随机玩家的位置，生成气泡连接，个数
        this.GenBubble(PlayerController.Instance.GetRandomPlayerPosition(), (BubbltType)i, cnt);
    }

    /// <summary>
    /// True while any pooled bubble is still active, that is, still moving or not yet landed.
    /// </summary>
    public bool isExistBubbleOnScreen()
    {
        for (int i = 0; i < this.mBubbleCache.Count; ++i)
        {
            if (this.mBubbleCache[i].activeSelf)
            {
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// sellday is handled in blocks of 4: index = sellday / 4 picks one of the 7 bars, so sellday 9
    /// falls in bar 2 on its second day. A negative sellday, or one past 27 (index above 6),
    /// returns before the panel or layout is touched.
    /// </summary>
    public void RefreshSellInfo()
    {
        GameInfo info = PlayerData.Instance.mSellInfo;

        if (info != null)
        {
            if (info.sellday < 0)
            {
                return;
            }

            int index = info.sellday / 4;

            if (index > 6)
            {
                return;
            }

            // The first call that finds the panel hidden clears all bars and labels before filling
            // them.
            if (!this.mGoSellinfo.activeSelf)
            {
                this.ResetAndShowSellInfo();
            }

            // On the first day of a block, bars before index get their final ratio to the largest
            // sale, later bars are zeroed, and the current bar animates from 0 to its ratio over 2
            // × Rate after 0.2 s. For example, sales of 100, 400 and 200 with 400 as the largest
            // give bars 0.25 and 1, and bar 2 tweens to 0.5.
            if (info.sellday % 4 == 0)
            {
                long totalgold = 0;
                long mx = 1;
                long mxi = 1;
                for (int i = 0; i < 7; ++i)
                {
                    if (i <= index)
                    {
                        totalgold += info.selldata[i].sellGold;
                    }
                    else
                    {
                        this.mSlSellProgress[i].value = 0;
                    }

                    // mx is the largest sale over all 7 weeks, including future ones, so bars are
                    // scaled against that maximum. If every week sold 0, mx stays 1 and the bars
                    // stay empty.
                    if (info.selldata[i].sellGold > mx)
                    {
                        mx = info.selldata[i].sellGold;
                        mxi = i;
                    }
                }

                for (int i = 0; i < index; ++i)
                {
                    float p = (float)info.selldata[i].sellGold / mx;
                    this.mSlSellProgress[i].value = p;
                }

                float value = (float)info.selldata[index].sellGold / mx;

                Hashtable table = new Hashtable();
                table.Add("from", 0);
                table.Add("to", value);
                table.Add("time", TimeManager.Rate * 2);
                table.Add("delay", 0.2f);
                // iTween calls OnValueChange by name on the slider's GameObject each update, so a
                // component there must define it for the bar to move.
                table.Add("onupdate", "OnValueChange");
                table.Add("onupdatetarget", this.mSlSellProgress[index].gameObject);

                iTween.ValueTo(this.mSlSellProgress[index].gameObject, table);
            }

            //显示信息
            if (info.sellday % 4 == 3)
            {
                //争对一周的收益变化
                if (!this.mGoSellinfo.activeSelf)
                {
                    this.mGoSellinfo.SetActive(true);
                }

                this.mLbSellGameName.text = info.mGameName;

                //排名
                int rank = info.selldata[index].rank;
                // A rank of 0 is shown as "?".
                this.mLbSellRank.text = rank == 0 ? "?" : rank + string.Empty;

                //粉丝数量
                int fans = info.selldata[index].fans;
                GameLogic.Instance.AddFans(fans);

                //金额交割到账户
                GameLogic.Instance.AddGold(info.selldata[index].sellGold, TableManager.GetString("sell") + ":" + info.mGameName);

                // Running total of all blocks up to and including the current one; it is displayed
                // and passed to the landmark check.
                long totalGold = 0;
                for (int i = 0; i <= index; ++i)
                {
                    totalGold += info.selldata[i].sellGold;
                }
                //首周提示
                if (info.sellday == 3)
                {
                    if (info.rate > 5)
                    {
                        string text = string.Format(TableManager.GetString("firstweeksell"), info.mGameName, GameCommon.GetGoldString(info.selldata[0].sellGold), info.selldata[0].rank);
                        GameLogic.ShowMsg(text, TableManager.GetString("firstweekselltitle"));
                    }
                    else
                    {
                        string text = string.Format(TableManager.GetString("firstweeksellfail"), info.mGameName, GameCommon.GetGoldString(info.selldata[0].sellGold), info.selldata[0].rank);
                        GameLogic.ShowMsg(text, TableManager.GetString("firstweekselltitle"));
                    }
                }
                //总计多少
                this.mLbSellGold.text = GameCommon.GetGoldString(totalGold, true);
                GameLogic.Instance.CheckSellGoldLandMark(totalGold);
            }
        }
        else
        {
            // With no sell info the panel is hidden; the table is still repositioned below.
            NGUITools.SetActive(this.mGoSellinfo, false);
        }

        this.mInfoTable.repositionNow = true;
        this.mInfoTable.Reposition();
        this.mInfoTable.enabled = true;
    }

    /// <summary>
    /// Reads PlayerData.Instance.mSellInfo without a null check; RefreshSellInfo calls this only
    /// after confirming that value is set. If the panel was hidden, it is activated and its alpha
    /// tween is played in reverse when its value is below 1. All 7 bars are then zeroed, the rank
    /// shows "?" and the total shows "0".
    /// </summary>
    public void ResetAndShowSellInfo()
    {
        if (!this.mGoSellinfo.activeSelf)
        {
            this.mGoSellinfo.SetActive(true);
            TweenAlpha tween = this.mGoSellinfo.GetComponent<TweenAlpha>();
            if (tween.value < 1)
            {
                tween.PlayReverse();
            }
        }

        this.mLbSellGameName.text = PlayerData.Instance.mSellInfo.mGameName;
        for (int i = 0; i < this.mSlSellProgress.Length; ++i)
        {
            this.mSlSellProgress[i].value = 0;
        }
        this.mLbSellRank.text = "?";
        this.mLbSellGold.text = "0";
        this.mInfoTable.repositionNow = true;
        this.mInfoTable.Reposition();
        this.mInfoTable.enabled = true;
    }


    /// <summary>
    /// 显示提示信息
    /// </summary>
    /// <param name="text">Message.</param>
    public void ShowToast(string text)
    {
        // Null or empty text shows nothing and leaves the current toast and its timers as they
        // are.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // Each time the toast object is found inactive, a new pair of TweenAlpha components is
        // added and the two fields are pointed at them. Later calls while it stays active reuse
        // that pair.
        if (!this.mGameToast.activeSelf)
        {
            this.mGameToast.SetActive(true);
            mGameToastTweenShow = this.mGameToast.AddComponent<TweenAlpha>();
            mGameToastTweenShow.from = 0;
            mGameToastTweenShow.to = 1;
            mGameToastTweenShow.duration = 0.8f;
            mGameToastTweenShow.PlayForward();
            mGameToastTweenShow.enabled = false;

            mGameToastTweenHide = this.mGameToast.AddComponent<TweenAlpha>();
            mGameToastTweenHide.from = 1;
            mGameToastTweenHide.to = 0;
            mGameToastTweenHide.delay = 4;
            mGameToastTweenHide.duration = 2;
            mGameToastTweenHide.PlayForward();
            mGameToastTweenHide.enabled = false;
        }

        GameCommon.SetUIText(this.mGameToast, text);

        // If the toast has faded below 0.8, the fade-in starts from the current alpha; otherwise
        // it keeps its previous start value. Unlike the msginfo slots, the show tween is replayed
        // on every call.
        if (mGameToastTweenHide.value < 0.8f)
        {
            mGameToastTweenShow.from = mGameToastTweenHide.value;
        }

        mGameToastTweenShow.ResetToBeginning();
        mGameToastTweenShow.PlayForward();

        // Restarts the hide tween, so the toast holds for 4 s after the latest message and then
        // fades over 2 s.
        mGameToastTweenHide.ResetToBeginning();
        mGameToastTweenHide.delay = 4;
        mGameToastTweenHide.PlayForward();
    }
}
