/*
 * Shows the sale's four scores from PlayerData.Instance.mSellInfo, each with a randomly chosen
 * comment, on four effect labels found by name when the window wakes. ShowWindow fills them and
 * keeps the OK button hidden for 8 seconds; OK only hides the window.
 */
using UnityEngine;

namespace TinyFrameWork
{
    public class UIGameScore : UIBaseWindow
    {
        private ScoreLabelTypeEffect[] mScoreEffect = new ScoreLabelTypeEffect[4];
        private bool dirty = false;
        private GameObject okBtn;

        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_GameScore;
            base.InitWindowOnAwake();
            windowData.colliderMode = UIWindowColliderMode.WithBg;
            windowData.showMode = UIWindowShowMode.DoNothing;
            
            okBtn = GameUtility.FindDeepChild(gameObject, "content/OKBtn").gameObject;
            UIEventListener.Get(okBtn).onClick = delegate(GameObject go)
            {
                UIManager.GetInstance().HideWindow(WindowID.WindowID_GameScore);
            };

	        for(int i = 0; i < mScoreEffect.Length; ++i) {
                // The labels are found by the names score0 to score3, matching the array size.
                mScoreEffect[i] = GameUtility.FindDeepChild<ScoreLabelTypeEffect>(gameObject, "content/score"+i);
	        }
        }

        public override void ShowWindow() {
            base.ShowWindow();
            GameInfo gameInfo = PlayerData.Instance.mSellInfo;
            if(gameInfo == null)
            {
                GameLogic.ShowMsg("sell info == null");
                return;
            }
            for(int i=0;i<mScoreEffect.Length;++i)
            {
		        int score = gameInfo.rateArrays[i];
                // The comment key is "commit", the score, then a random number from 0 to Commit5
                // inclusive (Random.Range excludes its int maximum, hence +1); the last argument
                // grows by 2 per label: 0, 2, 4, 6.
                mScoreEffect[i].SetTextInfo(score + "", TableManager.GetString("commit"+score + Random.Range(0, (int)BubbleLevel.Commit5+1)), 2.0f*i);
            }
            okBtn.SetActive(false);
            Invoke("ActiveOkBtn", 8);
        }

        private void ActiveOkBtn()
        {
            okBtn.SetActive(true);
        }
    } // end UIGameScore 
} // end TinyFrameWork
