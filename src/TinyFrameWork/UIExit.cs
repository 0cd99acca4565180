using UnityEngine;

namespace TinyFrameWork {
    public class UIExit : UIBaseWindow, IWindowAnimation {

        TweenScale twScale;

        public override void InitWindowOnAwake() {
            windowID = WindowID.WindowID_Exit;

            base.InitWindowOnAwake();

            windowData.windowType = UIWindowType.PopUp;
            windowData.showMode = UIWindowShowMode.DoNothing;
            windowData.colliderMode = UIWindowColliderMode.Normal;

            twScale = gameObject.GetComponent<TweenScale>();

            var btnClose = GameUtility.FindDeepChild(gameObject, "dialog/closebtn").gameObject;
            UIEventListener.Get(btnClose).onClick = OnClickBtn;
            var btnLeft = GameUtility.FindDeepChild(gameObject, "content/leftBtn").gameObject;
            UIEventListener.Get(btnLeft).onClick = OnClickBtn;
            var btnRight = GameUtility.FindDeepChild(gameObject, "content/rightBtn").gameObject;
            UIEventListener.Get(btnRight).onClick = OnClickBtn;
        }

        void OnClickBtn(GameObject go) {
            if (go.name == "closebtn") {
                UIManager.GetInstance().HideWindow(windowID);
            } else if (go.name == "leftBtn") {
                UIManager.GetInstance().HideWindow(windowID);
            } else if (go.name == "rightBtn") {
                PlayerData.SaveGameData();
                Application.Quit();
            }
        }

        public override void ShowWindow() {
            NGUITools.SetActive(gameObject, true);

            IsLock = true;
            EnterAnimation(() => {
                IsLock = false;
            });

            SoundManager.Instance.PlaySound("notificationTyping");
            Invoke("PlaySoundDelay", 1.2f);

            if (GameLogic.Instance.CanShowAd()) {
#if !UNITY_EDITOR
                admob.Admob.Instance().loadInterstitial();
#endif
            }
        }

        void PlaySoundDelay() {
            SoundManager.Instance.PlaySound("notificationTyping");
        }

        public void EnterAnimation(EventDelegate.Callback onComplete) {
            if (twScale != null) {
                twScale.ResetToBeginning();
                twScale.PlayForward();
                EventDelegate.Set(twScale.onFinished, onComplete);
            }
        }

        public void QuitAnimation(EventDelegate.Callback onComplete) {
        }

        public void ResetAnimation() {
            if (twScale != null) {
                twScale.ResetToBeginning();
            }
        }
    }
}
