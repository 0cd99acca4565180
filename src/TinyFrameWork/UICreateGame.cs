/*
 * Drives the new-game dialog, where the player names a game and picks a theme, type and platform.
 * Each selection is made in a separate window, and its value comes back here through showData on a
 * later ShowWindow call. That call records the value, sets the matching flag and enables OK once
 * every flag is set and the name is not blank. OK builds a GameInfo, hands it to GameDevPool,
 * charges the cost from CalculateCost and advances the game index. In tutorial mode, the close
 * button is hidden and finger markers point to the first unfinished step, in the order name,
 * theme, type, platform.
 */
using UnityEngine;
using System.Collections;
using System;

namespace TinyFrameWork
{
    public class UICreateGame : UIBaseWindow
    {
        /// <summary>
        /// Selection flags that ShowWindow sets when a value arrives; setEngine starts true, so the
        /// engine never blocks OK.
        /// </summary>
        bool setTheme = false;
        bool setType = false;
        bool setPlatform = false;
        bool setEngine = true;

        string mGameName;
        string mGameTheme;
        string mGameType;
        string mGamePlatform;

        UILabel uiGameName;

        GameObject selectThemeBtn;
        GameObject selectTypeBtn;
        GameObject selectplatformBtn;
        GameObject selectEnginBtn;

        GameObject OKBtn;
        GameObject btnClose;

        UILabel uiCost;

        GameObject[] mFingers = new GameObject[4];

        /// <summary>
        /// Set only by the tutorial-mode input listener once the name is non-blank; it decides
        /// whether the name finger is shown.
        /// </summary>
        bool isChangeName;

        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_CreateGame;

            base.InitWindowOnAwake();
            windowData.isStartWindow = true;
            windowData.colliderMode = UIWindowColliderMode.WithBg;
            windowData.showMode = UIWindowShowMode.HideOther;

            uiGameName = GameUtility.FindDeepChild<UILabel>(gameObject, "content/gameNameLabel/Label");

            // Read once at awake and captured by the OK handler. The window is destroyed on close
            // and on OK, so the next instance reads the incremented index.
            int gameIndex = PlayerData.Instance.mGameIndex;
            uiGameName.text = "Game#" + gameIndex;
            UIInput input = GameUtility.FindDeepChild<UIInput>(gameObject, "content/gameNameLabel");
            if (PlayerData.Instance.isTutorial) {
                // The listener is registered only in tutorial mode, so outside the tutorial
                // isChangeName never becomes true.
                EventDelegate.Add(input.onChange, () => {
                    if (!string.IsNullOrEmpty(uiGameName.text.Trim())) {
                        isChangeName = true;
                        mFingers[0].SetActive(false);
                        CheckFinger();
                    }
                });
            }

            uiCost = GameUtility.FindDeepChild<UILabel>(gameObject, "content/cost/costcnt");

            btnClose = GameUtility.FindDeepChild(gameObject, "dialog/closebtn").gameObject;
            UIEventListener.Get(btnClose).onClick = (GameObject go) => {
                UIManager.GetInstance().HideAndDestroyWindow(windowID);
            };

            selectThemeBtn = GameUtility.FindDeepChild(gameObject, "selectThemeBtn").gameObject;
            GameCommon.SetUIText(selectThemeBtn, TableManager.GetString("dialog_select_theme"));
            UIEventListener.Get(selectThemeBtn).onClick = (GameObject go) => {
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_SelectTheme, null);
            };

            selectTypeBtn = GameUtility.FindDeepChild(gameObject, "selectTypeBtn").gameObject;
            GameCommon.SetUIText(selectTypeBtn, TableManager.GetString("dialog_select_type"));
            UIEventListener.Get(selectTypeBtn).onClick = (GameObject go) => {
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_SelectType, null);
            };

            selectplatformBtn = GameUtility.FindDeepChild(gameObject, "selectplatformBtn").gameObject;
            GameCommon.SetUIText(selectplatformBtn, TableManager.GetString("dialog_select_platform"));
            UIEventListener.Get(selectplatformBtn).onClick = (GameObject go) => {
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_SelectPlatform, null);
            };

            selectEnginBtn = GameUtility.FindDeepChild(gameObject, "selectEnginBtn").gameObject;
            // The engine button is wired with an empty handler and does nothing when clicked.
            UIEventListener.Get(selectEnginBtn).onClick = (GameObject go) => {
            };

            
            OKBtn = GameUtility.FindDeepChild(gameObject, "OKBtn").gameObject;
            // OK starts disabled; the only place that enables it is ShowWindow, after all
            // selections are present.
            GameCommon.SetButtonEnable(OKBtn, false);
            UIEventListener.Get(OKBtn).onClick = (GameObject go) => {
                mGameName = uiGameName.text.Trim();
                // Re-reads and trims the label at click time, so the name used is whatever is
                // typed then; a blank name leaves the window open.
                if (string.IsNullOrEmpty(mGameName)) return;

                // Cost is taken before the platform is added to platformIP, so a first game on a
                // platform pays the ip fee too.
                long cost = CalculateCost();

                GameInfo info = new GameInfo{mGameIdex = gameIndex, mGameName = mGameName, mGameTheme = mGameTheme, mGameType = mGameType, mGamePlatform = mGamePlatform, devcost = cost};
                GameDevPool.Instance.CreateGame(info);

                GameLogic.Instance.AddGold(-cost, TableManager.GetString("devgamecost"));
             
                PlayerData.Instance.mGameIndex++;
                UIManager.GetInstance().HideAndDestroyWindow(windowID);

                // Records the platform so later CalculateCost calls for it charge devcost only;
                // the check stops duplicate entries.
                if (!PlayerData.Instance.platformIP.Contains(mGamePlatform)) {
                    PlayerData.Instance.platformIP.Add(mGamePlatform);
                }

                // Finishing a game here ends tutorial mode for later dialogs.
                PlayerData.Instance.isTutorial = false;
            };

            mFingers[0] = GameUtility.FindDeepChild(gameObject, "content/gameNameLabel/finger").gameObject;
            mFingers[1] = GameUtility.FindDeepChild(gameObject, "content/selectThemeBtn/finger").gameObject;
            mFingers[2] = GameUtility.FindDeepChild(gameObject, "content/selectTypeBtn/finger").gameObject;
            mFingers[3] = GameUtility.FindDeepChild(gameObject, "content/selectplatformBtn/finger").gameObject;
        }

        /// <summary>
        /// Walks the steps in order and shows the finger of the first unfinished one, hiding the
        /// fingers of steps already done. Fingers after that step are left as they are.
        /// </summary>
        void CheckFinger() {
            if (!isChangeName) {
                mFingers[0].SetActive(true);
                return;
            }
            mFingers[0].SetActive(false);

            if (!setTheme) {
                mFingers[1].SetActive(true);
                return;
            }
            mFingers[1].SetActive(false);

            if (!setType) {
                mFingers[2].SetActive(true);
                return;
            }
            mFingers[2].SetActive(false);

            if (!setPlatform) {
                mFingers[3].SetActive(true);
                return;
            }
            mFingers[3].SetActive(false);
        }

        public override void ShowWindow()
        {
            base.ShowWindow();

            // During the tutorial the dialog cannot be closed without creating a game.
            if (PlayerData.Instance.isTutorial) {
                btnClose.SetActive(false);
            } else {
                btnClose.SetActive(true);
            }

            // Selection windows reopen this one with a hashtable holding one of the keys "theme",
            // "type", "platform" or "engine"; each value is kept in its field and also shown on
            // its button.
            if (showData != null && showData.data != null)
            {
                Hashtable table = showData.data;

                if (table.ContainsKey("theme"))
                {
                    mGameTheme = table["theme"].ToString();
                    GameCommon.SetUIText(selectThemeBtn, mGameTheme);
                    setTheme = true;
                    if (PlayerData.Instance.isTutorial) {
                        CheckFinger();
                    }
                }

                if (table.ContainsKey("type"))
                {
                    mGameType = table["type"].ToString();
                    GameCommon.SetUIText(selectTypeBtn, mGameType);
                    setType = true;
                    if (PlayerData.Instance.isTutorial) {
                        CheckFinger();
                    }
                }

                if (table.ContainsKey("platform"))
                {
                    mGamePlatform = table["platform"].ToString();
                    GameCommon.SetUIText(selectplatformBtn, mGamePlatform);
                    setPlatform = true;
                    if (PlayerData.Instance.isTutorial) {
                        CheckFinger();
                    }
                }

                if (table.ContainsKey("engine"))
                {
                    GameCommon.SetUIText(selectEnginBtn, table["engine"].ToString());
                    setEngine = true;
                }

                //set OKBtn
                if (setTheme && setType && setPlatform && setEngine && !string.IsNullOrEmpty(uiGameName.text.Trim()))
                {
                    GameCommon.SetButtonEnable(OKBtn, true);
                }
            }

            // The cost label is refreshed on every show, so it follows the latest platform choice.
            long cost = CalculateCost();
            uiCost.text = GameCommon.GetGoldString(cost);

            if (PlayerData.Instance.isTutorial) {
                // Shows the finger of the first unmet step; unlike CheckFinger, this does not hide
                // the others.
                if (!isChangeName || string.IsNullOrEmpty(uiGameName.text.Trim())) {
                    mFingers[0].SetActive(true);
                } else if (!setTheme) {
                    mFingers[1].SetActive(true);
                } else if (!setType) {
                    mFingers[2].SetActive(true);
                } else if (!setPlatform) {
                    mFingers[3].SetActive(true);
                }
            }
        }

        /// <summary>
        /// Zero until a platform is chosen. Otherwise it parses the platform's "devcost" and "ip"
        /// config strings as long and adds ip only if the platform is not yet in platformIP. For
        /// example, devcost 10000 and ip 5000 give 15000 the first time and 10000 afterwards.
        /// </summary>
        long CalculateCost() {
            long cost = 0;
            if (!string.IsNullOrEmpty(mGamePlatform)) {
                long devcost = long.Parse(TableManager.Instance.mPlatformConfig[mGamePlatform]["devcost"]);
                var ip = long.Parse(TableManager.Instance.mPlatformConfig[mGamePlatform]["ip"]);
                if (!PlayerData.Instance.platformIP.Contains(mGamePlatform)) {
                    cost += ip + devcost;
                } else {
                    cost += devcost;
                }
            }
            return cost;
        }
    }
}
