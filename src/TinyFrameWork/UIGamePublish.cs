/*
 * Builds the results screen shown when the current game is published, reading
 * PlayerData.Instance.mGameInfo once when the window wakes. During that setup it updates the
 * player's best design and skill records, records a first-time theme and type pairing, and adds
 * the experience each skill row earns, animating its progress bar toward the new value. Pressing
 * OK publishes the game through GameLogic and destroys the window; ShowWindow keeps OK hidden for
 * 1.5 seconds.
 */
using UnityEngine;
using System.Collections;

namespace TinyFrameWork
{
    public class UIGamePublish : UIBaseWindow
    {
        private UILabel uiDesign;
        private UILabel uiSkill;
        private GameObject okBtn;

        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_GamePublish;
            base.InitWindowOnAwake();
            windowData.colliderMode = UIWindowColliderMode.WithBg;
            windowData.showMode = UIWindowShowMode.DoNothing;

            okBtn = GameUtility.FindDeepChild(gameObject, "content/OKBtn").gameObject;
            UIEventListener.Get(okBtn).onClick = delegate(GameObject go)
            {
                GameLogic.Instance.PublishGame();
                // The window is destroyed rather than only hidden, and all of its data work
                // happens in InitWindowOnAwake.
                UIManager.GetInstance().HideAndDestroyWindow(windowID);
            };

	        PlayerData playerData = PlayerData.Instance;
	        GameInfo gameInfo = playerData.mGameInfo;

            uiDesign = GameUtility.FindDeepChild<UILabel>(gameObject, "content/title/design/cnt");
            uiSkill = GameUtility.FindDeepChild<UILabel>(gameObject, "content/title/skill/cnt");

            uiDesign.text = gameInfo.bubble[(int)BubbleType.E_Design] + "";
            uiSkill.text = gameInfo.bubble[(int)BubbleType.E_Skill] + "";
            // A new best is shown and saved only when strictly higher than the stored record; ties
            // show nothing.
            if(PlayerData.Instance.mBestDesign < gameInfo.bubble[(int)BubbleType.E_Design])
            {
                GameUtility.FindDeepChild(gameObject, "content/title/design/bestrecord").gameObject.SetActive(true);
                PlayerData.Instance.mBestDesign = gameInfo.bubble[(int)BubbleType.E_Design];
            }
            if(PlayerData.Instance.mBestSkill < gameInfo.bubble[(int)BubbleType.E_Skill])
            {
                GameUtility.FindDeepChild(gameObject, "content/title/skill/bestrecord").gameObject.SetActive(true);
                PlayerData.Instance.mBestSkill = gameInfo.bubble[(int)BubbleType.E_Skill];
            }

            // The pairing key is theme, dash, type; the first time a pairing appears it is saved,
            // shows the extra reward and sets isCombo on the game.
            string combo = gameInfo.mGameTheme + "-" + gameInfo.mGameType;
            if(!PlayerData.Instance.comboRecord.Contains(combo))
            {
                GameUtility.FindDeepChild(gameObject, "content/reward/extra").gameObject.SetActive(true);
                PlayerData.Instance.comboRecord.Add(combo);
                gameInfo.isCombo = true;
            }

            GameObject tableGrid = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table").gameObject;

            GameObject baseItem = GameCommon.FindObject(tableGrid, "item");
            // One row per TabType value; the row index i also indexes playerData.exp and
            // gameInfo.pFits.
            for(int i=0;i<(int)TabType.Max;++i)
            {
                GameObject item = GameCommon.Instantiate(tableGrid, baseItem);
                item.name = i + "";
                item.SetActive(true);
                UILabel uiName = GameUtility.FindDeepChild<UILabel>(item, "name");
                UILabel uiLevel = GameUtility.FindDeepChild<UILabel>(item, "lv");
                UISlider uiProgress = GameUtility.FindDeepChild<UISlider>(item, "progress");
                UILabel uiIncreaseValue = GameUtility.FindDeepChild<UILabel>(item, "progress/Label");
                UISprite progressSprite = GameUtility.FindDeepChild<UISprite>(item, "progress/mask");

                // FormatLevel splits total experience into level, progress within the level and
                // the amount the level needs; the bar starts at progress divided by that amount.
                int[] exp = GameLogic.FormatLevel(playerData.exp[i]);
                int level = exp[(int)Exp.level];
                int curExp = exp[(int)Exp.curLevelExp];
                int toNextLevelExp = exp[(int)Exp.toNextLevelExp];
                uiProgress.value = curExp/(float)toNextLevelExp;
                uiLevel.text = "Lv."+level;
                // The name key uses i divided by BubbleType.Max plus one as a group number and i
                // modulo BubbleType.Max as the position in that group.
                uiName.text = TableManager.GetString("setting"+(i/(int)BubbleType.Max+1) + (i%(int)BubbleType.Max));

                if(null != gameInfo)
                {
                    // Gain is (design + skill) times this row's fit plus 80, truncated: design 10,
                    // skill 20, fit 1.5 give 30 * 1.5 + 80 = 125; it is added to the stored
                    // experience straight away.
                    float value = (gameInfo.bubble[(int)BubbleType.E_Design] + gameInfo.bubble[(int)BubbleType.E_Skill]) * gameInfo.pFits[i] + 80f;
                    int increaseValue = (int)value;
                    uiIncreaseValue.text = "+" + increaseValue;
                    playerData.exp[i] += increaseValue;

                    // The bar fills at most to the end of the current level, so an overflowing
                    // gain stops at full and marks the level-up in red with the next level number.
                    int after = Mathf.Min(curExp + increaseValue, toNextLevelExp);
                    float percent = after/(float)toNextLevelExp;
                    if(after == toNextLevelExp)
                    {
                        progressSprite.color = Color.red;
                        uiLevel.text = "Lv."+(level + 1);
                        TweenAlpha tweenAlpha = uiLevel.gameObject.GetComponent<TweenAlpha>();
                        tweenAlpha.ResetToBeginning();
                        tweenAlpha.PlayForward();
                    }
                    
                    // iTween animates from the current fraction to the new one over one second
                    // after half a second, sending each value to an OnValueChange method on the
                    // bar's mask object.
                    Hashtable hash = new Hashtable();
                    hash.Add("from", uiProgress.value);
                    hash.Add("to", percent);
                    hash.Add("time", 1f);
                    hash.Add("delay", 0.5f);
                    hash.Add("onupdate", "OnValueChange");
                    hash.Add("onupdatetarget", progressSprite.gameObject);
                    iTween.ValueTo(progressSprite.gameObject, hash);
                }
            }
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
            okBtn.SetActive(false);
            Invoke("ActiveOkBtn", 1.5f);
            SoundManager.Instance.PlaySound("win");
        }

        private void ActiveOkBtn()
        {
            okBtn.SetActive(true);
        }
    } // end UIGamePublish 
} // end TinyFrameWork
