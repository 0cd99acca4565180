/*
 * Login window that asks for a player name and links to the privacy policy. OK trims the typed
 * name; an empty result shows a toast and keeps the window open, otherwise it hides itself, hands
 * the name to GameLogic and opens the rank window. The policy button opens a web page through
 * Application.OpenURL, and showing the window plays a sound.
 */
using UnityEngine;

namespace TinyFrameWork
{
    public class UILogin : UIBaseWindow
    {
        private GameObject mOkBtn;
        private UILabel mNameLabel;
        private GameObject mPolicyBtn;

        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_Login;
            preWindowID = WindowID.WindowID_Invaild;
            base.InitWindowOnAwake();
            windowData.colliderMode = UIWindowColliderMode.WithBg;
            windowData.showMode = UIWindowShowMode.HideOther;

            mOkBtn = GameUtility.FindDeepChild(gameObject, "content/OKBtn").gameObject;
            UIEventListener.Get(mOkBtn).onClick = OnClickBtn;
            mNameLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "content/name/Label");
            mPolicyBtn = GameUtility.FindDeepChild(gameObject, "content/policy").gameObject;
            UIEventListener.Get(mPolicyBtn).onClick = OnClickBtn;
        }

        void OnClickBtn(GameObject go)
        {
            if (go.name == "OKBtn")
            {
                // Trimming first means a name of only spaces counts as empty.
                string userName = mNameLabel.text.Trim();
                if(string.IsNullOrEmpty(userName))
                {
                    UIMainMenu.Instance.ShowToast(TableManager.GetString("nameempty"));
                    return;
                }
                // The name is set only after validation, and the rank window is opened after that.
                UIManager.GetInstance().HideWindow(windowID);
                GameLogic.Instance.SetPlayerName(userName);
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_Rank);
            }
            else if(go.name == "policy")
            {
                Application.OpenURL("https://policy.example/privacy/README.md");
            }
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
            SoundManager.Instance.PlaySound("notificationTyping");
        }
    }
}
