/*
 * Runs a research window with two pages held in a centring scroll table. The first page offers a
 * new theme and a way into engine upgrades. The second holds nine upgrade buttons, one for each
 * slot 0 to 8 of PlayerData.mEngineLevel. Every button routes to OnClickBtn, which tells them
 * apart only by GameObject name, so all upgrade buttons share the name "setting" and carry their
 * slot, level, cost and label in a ButtonData component that ShowWindow refreshes. curPage records
 * which page is centred so closing can step back from page 2.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace TinyFrameWork
{
    public class UIResearch : UIBaseWindow
    {
        UICenterOnChild mCenter;
        UnityEngine.GameObject page1;
        UnityEngine.GameObject page2;
        UIScrollView mScrollView;
        UnityEngine.GameObject mImageBtn;
        UnityEngine.GameObject mTaskBtn;
        UnityEngine.GameObject mEngineBtn;
        UnityEngine.GameObject mPerfectBtn;
        UnityEngine.GameObject mSoundBtn;
        UnityEngine.GameObject mDialogBtn;
        UnityEngine.GameObject mLevelBtn;
        UnityEngine.GameObject mAIBtn;
        UnityEngine.GameObject mWorldBtn;
        UnityEngine.GameObject newThemeBtn;
        int curPage = 1;
        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_Research;
            preWindowID = WindowID.WindowID_Invaild;
            base.InitWindowOnAwake();
            windowData.colliderMode = UIWindowColliderMode.WithBg;
            windowData.showMode = UIWindowShowMode.HideOther;
            UnityEngine.GameObject btnClose = GameUtility.FindDeepChild(gameObject, "dialog/closebtn").gameObject;
            // The close button shares OnClickBtn with the other buttons and is recognised there by
            // its name, "closebtn".
            UIEventListener.Get(btnClose).onClick = OnClickBtn;
            mCenter = GameUtility.FindDeepChild<UICenterOnChild>(gameObject, "content/scrollview/Table");
            page1 = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/page1").gameObject;
            page2 = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/page2").gameObject;
            mScrollView = GameUtility.FindDeepChild<UIScrollView>(gameObject, "content/scrollview");
            newThemeBtn = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/page1/scrollview/Grid/theme/newtheme").gameObject;
            UIEventListener.Get(newThemeBtn).onClick = OnClickBtn;
            UnityEngine.GameObject newEngineBtn = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/page1/scrollview/Grid/engine/newengine").gameObject;
            UIEventListener.Get(newEngineBtn).onClick = OnClickBtn;
            mImageBtn = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/page2/scrollview/Grid/image/setting").gameObject;
            UIEventListener.Get(mImageBtn).onClick = OnClickBtn;
            mTaskBtn = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/page2/scrollview/Grid/task/setting").gameObject;
            UIEventListener.Get(mTaskBtn).onClick = OnClickBtn;
            mEngineBtn = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/page2/scrollview/Grid/engine/setting").gameObject;
            UIEventListener.Get(mEngineBtn).onClick = OnClickBtn;
            mPerfectBtn = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/page2/scrollview/Grid/perfect/setting").gameObject;
            UIEventListener.Get(mPerfectBtn).onClick = OnClickBtn;
            mSoundBtn = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/page2/scrollview/Grid/sound/setting").gameObject;
            UIEventListener.Get(mSoundBtn).onClick = OnClickBtn;
            mDialogBtn = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/page2/scrollview/Grid/dialog/setting").gameObject;
            UIEventListener.Get(mDialogBtn).onClick = OnClickBtn;
            mLevelBtn = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/page2/scrollview/Grid/level/setting").gameObject;
            UIEventListener.Get(mLevelBtn).onClick = OnClickBtn;
            mAIBtn = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/page2/scrollview/Grid/ai/setting").gameObject;
            UIEventListener.Get(mAIBtn).onClick = OnClickBtn;
            mWorldBtn = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/page2/scrollview/Grid/world/setting").gameObject;
            UIEventListener.Get(mWorldBtn).onClick = OnClickBtn;
        }

        void OnClickBtn(UnityEngine.GameObject go)
        {
            if (go.name == "closebtn")
            {
                // On the upgrade page, close only centres back on page 1 instead of hiding the
                // window.
                if (curPage == 2)
                {
                    mCenter.CenterOn(page1.transform);
                    curPage = 1;
                    return;
                }
                UIManager.GetInstance().HideWindow(windowID, null);
            }
            else if (go.name == "newtheme")
            {
                // The theme cost grows by 5 for each unlocked theme beyond 5, e.g. 5 themes cost
                // 10 and 7 cost 20, and is checked against uiBubble[3]. ShowWindow puts the same
                // formula on the button, so both must change together.
                if(PlayerData.Instance.uiBubble[3] < (10 + 5 * (PlayerData.Instance.sUnlockTheme.Count - 5)))
                {
                    UIMainMenu.Instance.ShowToast(TableManager.GetString("need_research_point"));
                    return;
                }
                ShowWindowData data = new ShowWindowData();
                // Mode 1 is passed to the theme selection window through its data dictionary.
                data.data.Add("mode",1);
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_SelectTheme, data);
            }
            else if (go.name == "newengine")
            {
                mCenter.CenterOn(page2.transform);
                curPage = 2;
            }
            else if (go.name == "setting")
            {
                // The window is hidden before the gold check, so a failed purchase also closes it
                // and then shows the toast.
                UIManager.GetInstance().HideWindow(windowID, null);
                ButtonData data = go.GetComponent<ButtonData>();
                if(PlayerData.Instance.gold < data.lNum)
                {
                    GameLogic.ShowToast(TableManager.GetString("not_enough_money"));
                    return;
                }
                // Gold is taken at click time, before the progress bar runs; the level only rises
                // when the bar's callback fires.
                GameLogic.Instance.AddGold(-data.lNum, data.tag);
                Vector3 worldPos = PlayerController.Instance.GetRandomPlayerPosition();
                // The bar appears 200 screen units above where a randomly chosen player stands.
                Vector3 pos = GameCommon.WorldToScreenPoint(worldPos) + new Vector3(0,200,0);

                // The level plus one is passed to the bar, e.g. level 2 passes 3. The callback
                // reads data.id when it runs, and ShowWindow always writes the same slot into a
                // given button, so the slot that was bought is the one raised.
                ProgressTask.Instance.ShowProgressBar(pos, data.dNum + 1, data.tag, 0, delegate{

                    PlayerData.Instance.mEngineLevel[data.id] ++;
                    UIMainMenu.Instance.ShowToast(data.tag + " " + TableManager.GetString("finish"));
                });
            }
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
            // Computed the same way as the purchase check in OnClickBtn, and written into the
            // button text through the table's format string.
            int unlockThemeCost = 10 + 5 * (PlayerData.Instance.sUnlockTheme.Count - 5);
            GameCommon.SetUIText(newThemeBtn, string.Format(TableManager.GetString("new_theme_research"), unlockThemeCost));
            // Every showing starts on page 1 with the scroll reset, which keeps curPage in step
            // with the centred page.
            mCenter.CenterOn(page1.transform);
            curPage = 1;
            mScrollView.ResetPosition();
            // mEngineLevel is indexed 0 to 8 below, so it must hold at least nine entries.
            List<int> mEngineLevel = PlayerData.Instance.mEngineLevel;
            Dictionary<string, Dictionary<string, string>> stringConfig = TableManager.Instance.mStringConfig;

            //图片强化
            if (mEngineLevel[7] == 0)
            {
                // Level 0 has its own string key because the row formula below needs a level of at
                // least 1.
                SetButtonLevelUpText(mImageBtn, 7, 0, TableManager.GetString("engineupdate_image_0"));
            }
            else
            {
                // Image levels step through rows of three: level L maps to row (L-1)/3+1 and index
                // (L-1)%3+1. E.g. level 4 gives row 2, index 1, and level 3 gives row 1, index 3.
                // The row picks the string key and the index fills its format.
                int row = (mEngineLevel[7] -1) / 3 + 1;
                int index = ((mEngineLevel[7] - 1) % 3) + 1;
                if (stringConfig.ContainsKey("engineupdate_image_" + row))
                {
                    string img = string.Format(TableManager.GetString("engineupdate_image_" + row), index);
                    SetButtonLevelUpText(mImageBtn, 7, mEngineLevel[7], img);
                }
                else//满了
                {
                    // Once no string exists for the row, the button shows the finish text with the
                    // level minus 6.
                    SetButtonFinalText(mImageBtn, 7, mEngineLevel[7], mEngineLevel[7] - 6);
                }
            }

            //收集任务强化
            if (stringConfig.ContainsKey("engineupdate_task_" + mEngineLevel[2]))
            {
                // This slot and the later ones use the level itself as the key suffix. When no
                // string exists for the current level, the else branch shows the finish text with
                // the level minus a constant that differs per slot.
                string task = TableManager.GetString("engineupdate_task_" + mEngineLevel[2]);
                SetButtonLevelUpText(mTaskBtn, 2, mEngineLevel[2], task);
            }
            else//满级
            {
                // E.g. a task level of 8 with no matching key shows 3 in the finish text.
                SetButtonFinalText(mTaskBtn, 2, mEngineLevel[2], mEngineLevel[2] - 5);
            }

            //引擎
            if (stringConfig.ContainsKey("engineupdate_engine_" + mEngineLevel[0]))
            {
                string physic = TableManager.GetString("engineupdate_engine_" + mEngineLevel[0]);
                SetButtonLevelUpText(mEngineBtn, 0, mEngineLevel[0], physic);
            }
            else//满级
            {
                SetButtonFinalText(mEngineBtn, 0, mEngineLevel[0], mEngineLevel[0] - 5);
            }

            //游戏玩法
            if (stringConfig.ContainsKey("engineupdate_game_" + mEngineLevel[1]))
            {
                string perfect = TableManager.GetString("engineupdate_game_" + mEngineLevel[1]);
                SetButtonLevelUpText(mPerfectBtn, 1, mEngineLevel[1], perfect);
            }
            else//满级
            {
                SetButtonFinalText(mPerfectBtn, 1, mEngineLevel[1], mEngineLevel[1] - 2);
            }

            //音效
            if (stringConfig.ContainsKey("engineupdate_sound_" + mEngineLevel[8]))
            {
                string sound = TableManager.GetString("engineupdate_sound_" + mEngineLevel[8]);
                SetButtonLevelUpText(mSoundBtn, 8, mEngineLevel[8], sound);
            }
            else//满级
            {
                SetButtonFinalText(mSoundBtn, 8, mEngineLevel[8], mEngineLevel[8] - 5);
            }

            //对话
            if (stringConfig.ContainsKey("engineupdate_dialog_" + mEngineLevel[3]))
            {
                string dialog = TableManager.GetString("engineupdate_dialog_" + mEngineLevel[3]);
                SetButtonLevelUpText(mDialogBtn, 3, mEngineLevel[3], dialog);
            }
            else//满级
            {
                SetButtonFinalText(mDialogBtn, 3, mEngineLevel[3], mEngineLevel[3] - 3);
            }

            //关卡
            if (stringConfig.ContainsKey("engineupdate_level_" + mEngineLevel[4]))
            {
                string level = TableManager.GetString("engineupdate_level_" + mEngineLevel[4]);
                SetButtonLevelUpText(mLevelBtn, 4, mEngineLevel[4], level);
            }
            else//满级
            {
                SetButtonFinalText(mLevelBtn, 4, mEngineLevel[4], mEngineLevel[4] - 2);
            }

            //敌人智能
            if (stringConfig.ContainsKey("engineupdate_ai_" + mEngineLevel[5]))
            {
                string ai = TableManager.GetString("engineupdate_ai_" + mEngineLevel[5]);
                SetButtonLevelUpText(mAIBtn, 5, mEngineLevel[5], ai);
            }
            else//满级
            {
                SetButtonFinalText(mAIBtn, 5, mEngineLevel[5], mEngineLevel[5] - 4);
            }

            //长关卡
            if (stringConfig.ContainsKey("engineupdate_world_" + mEngineLevel[6]))
            {
                string world = TableManager.GetString("engineupdate_world_" + mEngineLevel[6]);
                SetButtonLevelUpText(mWorldBtn, 6, mEngineLevel[6], world);
            }
            else//满级
            {
                SetButtonFinalText(mWorldBtn, 6, mEngineLevel[6], mEngineLevel[6] - 3);
            }
        }

        void SetButtonData(UnityEngine.GameObject go,int pos,int n,long cost,string text)
        {
            // Reuses the button's ButtonData or adds one the first time, then stores the slot,
            // level, cost and label that OnClickBtn reads on purchase.
            ButtonData data = go.GetComponent<ButtonData>();
            if (data == null)
            {
                data = go.AddComponent<ButtonData>();
            }
            data.dNum = n;
            data.id = pos;
            data.lNum = cost;
            data.tag = text;
        }

        void SetButtonLevelUpText(UnityEngine.GameObject go,int pos,int n, string text)
        {
            // Cost doubles per level from 20000, e.g. level 0 costs 20000 and level 3 costs
            // 160000; Mathf.Pow works in float and the cast to long drops any fraction.
            long cost = (long)(20000 * Mathf.Pow(2,n));
            string costUi = " (" + GameCommon.GetGoldString(cost,true) + ")";
            GameCommon.SetUIText(go, text + costUi);
            SetButtonData(go,pos,n , cost , text);
        }

        void SetButtonFinalText(UnityEngine.GameObject go, int pos, int n,int finalLevel)
        {
            // A maxed slot still gets a cost and ButtonData, so its button goes through the same
            // purchase path in OnClickBtn as an upgradable one.
            string text = string.Format(TableManager.GetString("engineupdate_finish"), finalLevel);
            long cost = (long)(20000 * Mathf.Pow(2, n));
            string costUi = " (" + GameCommon.GetGoldString(cost,true) + ")";
            GameCommon.SetUIText(go, text + costUi);
            SetButtonData(go, pos, n, cost,text);
        }

    }
}
