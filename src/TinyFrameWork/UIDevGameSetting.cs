/*
 * Runs one development-stage dialog with three sliders, where the player sets a balance between
 * three areas for the current game. OnValueChange turns the slider values into shares shown on a
 * two-sided fill bar. ShowWindow must receive the stage number under "setting" before OK is used,
 * since that number picks the config targets and the experience entries. OK scores each slider
 * against its target from mDevSettingConfig and passes the three scores to
 * GameDevPool.FinishDevSetting.
 */
using UnityEngine;
using System.Collections;

namespace TinyFrameWork {
    public class UIDevGameSetting :UIBaseWindow {

        UILabel uiTitle;
        UILabel[] sliderNames = new UILabel[3];

        UISprite uiFillLeft;
        UISprite uiFillRight;

        UISlider[] sliders = new UISlider[3];

        UILabel uiGameName;
        UILabel uiGameType;

        /// <summary>
        /// Stage number taken from showData; it stays 0 until ShowWindow receives a "setting"
        /// value.
        /// </summary>
        int mSetting = 0;

        public override void InitWindowOnAwake() {
            windowID = WindowID.WindowID_DevGameSetting;
            base.InitWindowOnAwake();
            windowData.colliderMode = UIWindowColliderMode.WithBg;
            windowData.showMode = UIWindowShowMode.DoNothing;

            // The close button is hidden, so the dialog ends only through OK.
            GameUtility.FindDeepChild(gameObject, "dialog/closebtn").gameObject.SetActive(false);
            uiFillLeft = GameUtility.FindDeepChild<UISprite>(gameObject, "content/bar/fill1");
            uiFillRight = GameUtility.FindDeepChild<UISprite>(gameObject, "content/bar/fill2");

            uiTitle = GameUtility.FindDeepChild<UILabel>(gameObject, "dialog/dialogName");

            for (int i = 0; i < sliders.Length; i++) {
                sliders[i] = GameUtility.FindDeepChild<UISlider>(gameObject, "content/progress" + i);
                sliderNames[i] = GameUtility.FindDeepChild<UILabel>(gameObject, "content/progress" + i + "/processname");

                EventDelegate.Add(sliders[i].onChange, OnValueChange);
            }

            uiGameName = GameUtility.FindDeepChild<UILabel>(gameObject, "content/gamename");
            uiGameType = GameUtility.FindDeepChild<UILabel>(gameObject, "content/gametype");

            var btnOK = GameUtility.FindDeepChild(gameObject, "content/OKBtn").gameObject;
            UIEventListener.Get(btnOK).onClick = OnClickOKBtn;

            // Called once so the bar matches the sliders' starting values before any change event.
            OnValueChange();
        }


        /// <summary>
        /// The left fill is slider 0's share of the total and the right fill is slider 2's. For
        /// values 0.2, 0.3 and 0.5 the sum is 1.0, giving 0.2 and 0.5. An all-zero sum would divide
        /// by zero, so both fills fall back to 0.33 instead.
        /// </summary>
        void OnValueChange() {
            float sum = 0;
            for (int i = 0; i < sliders.Length; i++) {
                sum += sliders[i].value;
            }

            if (sum == 0) {
                uiFillLeft.fillAmount = 0.33f;
                uiFillRight.fillAmount = 0.33f;
                return;
            }

            uiFillLeft.fillAmount = sliders[0].value / sum;
            uiFillRight.fillAmount = sliders[2].value / sum;
        }

        void OnClickOKBtn(GameObject go) {
            string type = PlayerData.Instance.mGameInfo.mGameType;

            float[] targets = new float[3];
            for (int i = 0; i < targets.Length; i ++) {
                // Each stage uses three consecutive config columns for the game type, so stage 2
                // reads columns 3, 4 and 5; the stored values are percentages, scaled by 0.01.
                var str = Helpers.GetValue(TableManager.Instance.mDevSettingConfig, type, i+(mSetting-1)*3);

                float value = float.Parse(str)*0.01f;

                targets[i] = value;
            }

            float[] effects = new float[3];
            for (int i = 0; i < effects.Length; i++) {
                // Scores closeness to the target, scaled by the farthest a 0–1 slider can be from
                // it: 1.5 on an exact match, down to 0.5 at the far end. For target 0.3 and slider
                // 0.5: max distance 0.7, error 0.2, effect about 1.21.
                float maxDistance = Mathf.Max(1-targets[i], targets[i]);
                effects[i] = 1.5f - Mathf.Abs(sliders[i].value - targets[i])/maxDistance;
            }
            GameDevPool.Instance.FinishDevSetting(mSetting, effects);
            UIManager.GetInstance().HideAndDestroyWindow(windowID);
        }

        public override void ShowWindow() {
            base.ShowWindow();

            if (showData != null && showData.data != null) {
                Hashtable table = showData.data;
                if (table.ContainsKey("setting")) {
                    int settingIndex = int.Parse(table["setting"].ToString());
                    uiTitle.text = TableManager.GetString("dev_stage") + settingIndex;
                    mSetting = settingIndex;
                    for (int i = 0; i < sliderNames.Length; i++) {
                        // Each slider has its own experience entry at 3*(stage-1)+i, and its level
                        // from FormatLevel is shown beside the slider name.
                        var exp = PlayerData.Instance.exp[3*(settingIndex-1)+i];
                        int devLevel = GameLogic.FormatLevel(exp)[0];
                        sliderNames[i].text = TableManager.GetString("setting" + settingIndex + i)
                            + " Lv." + devLevel;
                    }
                    uiGameName.text = PlayerData.Instance.mGameInfo.mGameName;
                    uiGameType.text = PlayerData.Instance.mGameInfo.mGameTheme + "/" + PlayerData.Instance.mGameInfo.mGameType; 
                }
            }
        }
    }
}
