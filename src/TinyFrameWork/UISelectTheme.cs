/*
 * Lists every theme from the game config rows as a grid item. Depending on the mode passed in, a
 * click either sends an unlocked theme to the create-game window or spends uiBubble[3] to research
 * a locked theme. InitWindowOnAwake builds one item per theme once, named by its index and kept in
 * mItems. ShowWindow reads the mode, relabels and enables each item by its unlock state, and sets
 * which window Return goes back to. OnItemClick relies on those labels: items showing a blank or
 * "?" do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TinyFrameWork
{
    // 开发内容：游戏
    public class UISelectTheme : UIBaseWindow
    {
        // param data.
        private List<string> themes = null;

        /// <summary>
        /// Kept in theme order, so a list index equals both the theme index and the item's name.
        /// </summary>
        private List<GameObject> mItems = new List<GameObject>();
        /// <summary>
        /// Reset on every ShowWindow from showData; OnItemClick branches on it.
        /// </summary>
        private bool inResearchMode = false;

        // ctrl.
        private UITable mTable = null;
        private UILabel mTitle = null;
        private UIScrollView mScrollView = null;
        #region UI callback.
        private void OnItemClick(GameObject go)
        {
            string title = GameCommon.GetUIText(go);
            // Outside research mode, locked items show "?". In research mode, locked items beyond
            // the first five show an empty label. Either way, this ignores clicks on items that
            // cannot be chosen.
            if (string.IsNullOrEmpty(title) || title.Equals("?")) return;

            int index = int.Parse(go.name);

            if (!inResearchMode)
            {
                string theme = themes[index];
                ShowWindowData showData = new ShowWindowData();
                Hashtable data = new Hashtable();
                data.Add("theme", theme);
                showData.data = data;
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_CreateGame, showData);
            }
            else
            {
                // A theme that is already unlocked is not researched again.
                if (PlayerData.Instance.sUnlockTheme.Contains(index)) return;

                // 研究消耗资源修改为点子
                int cost = 10 + 5 * (PlayerData.Instance.sUnlockTheme.Count - 5);
                // The cost is 10 + 5*(unlocked count - 5), so 7 unlocked themes cost 20. With
                // fewer than 5 unlocked the cost drops below 10, but the first test still requires
                // at least 10 in uiBubble[3].
                if (PlayerData.Instance.uiBubble[3] < 10 || PlayerData.Instance.uiBubble[3] < cost) return;
                PlayerData.Instance.uiBubble[3] -= cost;
                UIMainMenu.Instance.RefreshStateUI();

                // The window closes at once. The theme index is added to sUnlockTheme only when
                // the progress bar's completion callback runs, so the unlock is not immediate.
                UIManager.GetInstance().HideWindow(WindowID.WindowID_SelectTheme);

                Vector3 pos = PlayerController.Instance.GetMainPlayerPosition();
                Vector3 screenPos = GameCommon.WorldToScreenPoint(pos) + new Vector3(0, 150, 0);
                ProgressTask.Instance.ShowProgressBar(screenPos, 4f, themes[index], 0, () =>
                {
                    PlayerData.Instance.sUnlockTheme.Add(index);
                    UIMainMenu.Instance.ShowToast(string.Format(TableManager.GetString("research_new_theme_finish"), themes[index]));
                });
            }
        }
        #endregion // UI callback

        #region override
        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_SelectTheme;
            preWindowID = WindowID.WindowID_CreateGame;
            base.InitWindowOnAwake();
            windowData.colliderMode = UIWindowColliderMode.WithBg;
            windowData.showMode = UIWindowShowMode.HideOther;

            GameObject btnClose = GameUtility.FindDeepChild(gameObject, "dialog/closebtn").gameObject;
            UIEventListener.Get(btnClose).onClick = a =>
            {
                UIManager.GetInstance().ReturnWindow();
            };

            mTitle = GameUtility.FindDeepChild<UILabel>(gameObject, "dialog/dialogName");
            // 找出Theme项。
            themes = Helpers.GetRowKeys(TableManager.Instance.mGameConfig);

            // 获得Grid List模板，并初始化
            GameObject goGrid = GameUtility.FindDeepChild(gameObject, "content/scrollview/Grid").gameObject;
            mTable = goGrid.GetComponent<UITable>();
            GameObject tmpl = GameCommon.FindObject(goGrid, "gridItem");
            for (int i = 0; i < themes.Count; i++)
            {
                GameObject go = GameCommon.Instantiate(goGrid, tmpl);
                go.SetActive(true);
                go.name = i + string.Empty;

                GameCommon.SetUIText(go, themes[i]);
                UIEventListener.Get(go).onClick = OnItemClick;
                mItems.Add(go);
            }

            mScrollView = GameUtility.FindDeepChild<UIScrollView>(gameObject, "content/scrollview");
        }

        public override void ShowWindow()
        {
            base.ShowWindow();

            // 科技研发模式
            inResearchMode = false;
            // Research mode is on only when showData carries "mode" equal to 1. A missing value or
            // any other value leaves normal mode.
            if (showData != null && showData.data != null)
            {
                Hashtable data = showData.data;
                if (data.ContainsKey("mode"))
                {
                    int mode = int.Parse(data["mode"].ToString());
                    if (mode == 1) inResearchMode = true;
                }
            }

            // 刷新状态，是否已经解锁
            int researchNum = 0;
            // researchNum limits research mode to five selectable locked themes: the first five by
            // index. Locked themes after those get a blank, disabled label.
            for (int index = 0; index < mItems.Count; index++)
            {
                GameObject go = mItems[index];

                // 获取新行里面的UIButtonColor 组件
                UIButtonColor btnColor = go.GetComponent<UIButtonColor>();
                UIButtonScale btnScale = go.GetComponent<UIButtonScale>();

                if (PlayerData.Instance.sUnlockTheme.Contains(index))
                {
                    GameCommon.SetUIText(go, themes[index]);
                    // In research mode, unlocked items lose their colour and scale feedback. A
                    // click on them still reaches OnItemClick, which returns early.
                    if (inResearchMode)
                    {
                        btnColor.enabled = false;
                        btnScale.enabled = false;
                    }
                    else
                    {
                        btnColor.enabled = true;
                        btnScale.enabled = true;
                    }

                    // Unlocked and unavailable items share this grey; research candidates get a
                    // lighter one.
                    btnColor.defaultColor = new Color(0.827f, 0.827f, 0.827f);
                }
                else
                {
                    if (inResearchMode)
                    {
                        if (researchNum < 5)
                        {
                            researchNum++;
                            GameCommon.SetUIText(go, themes[index]);
                            btnColor.enabled = true;
                            btnColor.defaultColor = new Color(0.945f, 0.945f, 0.945f);
                            btnScale.enabled = true;
                        }
                        else
                        {
                            GameCommon.SetUIText(go, string.Empty);
                            btnColor.enabled = false;
                            btnScale.enabled = false;
                            btnColor.defaultColor = new Color(0.827f, 0.827f, 0.827f);
                        }
                    }
                    else
                    {
                        GameCommon.SetUIText(go, "?");
                        btnColor.enabled = false;
                        btnScale.enabled = false;
                        btnColor.defaultColor = new Color(0.827f, 0.827f, 0.827f);
                    }
                }
            }

            // Return goes back to the research window in research mode and to the create-game
            // window otherwise.
            if (inResearchMode) preWindowID = WindowID.WindowID_Research;
            else preWindowID = WindowID.WindowID_CreateGame;
            mScrollView.ResetPosition();
        }
        #endregion // Override
    }
}
