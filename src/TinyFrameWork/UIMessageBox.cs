/*
 * Runs a pop-up dialog that finds its labels and buttons once on awake, lets callers fill in the
 * text and wire up to three action buttons, and plays a scale tween, sounds and an optional ad
 * banner while it is open. ResetWindow hides the action buttons. Each Set*BtnCallBack call then
 * re-enables one of them and hides the close button. ShowWindow locks the window until the enter
 * tween finishes, and HideWindow cancels the delayed sound and removes the banner.
 */
using System;
using UnityEngine;

namespace TinyFrameWork
{
    public class UIMessageBox : UIBaseWindow, IWindowAnimation
    {
        UILabel lbMsg;

        UILabel lbCenter;
        UILabel lbRight;
        UILabel lbLeft;
        UILabel lbTitle;
        UILabel lbPlayerName;

        UnityEngine.GameObject btnLeft;
        UnityEngine.GameObject btnRight;
        UnityEngine.GameObject btnCenter;
        public UnityEngine.GameObject btnClose;
        TweenScale twScale;

        UIScrollView mScrollview;
        public override void InitWindowOnAwake()
        {
            // The ID is assigned before the base call so it is already set while base
            // initialisation runs; windowData is only adjusted after that call.
            windowID = WindowID.WindowID_MessageBox;

            base.InitWindowOnAwake();
        
            windowData.windowType = UIWindowType.PopUp;
            windowData.showMode = UIWindowShowMode.DoNothing;
            windowData.colliderMode = UIWindowColliderMode.Normal;
    
            lbTitle = GameUtility.FindDeepChild<UILabel>(gameObject, "dialog/dialogName");
            lbMsg = GameUtility.FindDeepChild<UILabel>(gameObject, "content/scrollview/Label");
            lbPlayerName = GameUtility.FindDeepChild<UILabel>(gameObject, "content/scrollview/title");
            btnCenter = GameUtility.FindDeepChild(gameObject, "content/centerBtn").gameObject;
            btnRight = GameUtility.FindDeepChild(gameObject, "content/rightBtn").gameObject;
            btnLeft = GameUtility.FindDeepChild(gameObject, "content/leftBtn").gameObject;
            btnClose = GameUtility.FindDeepChild(gameObject,"dialog/closebtn").gameObject;
            lbCenter = GameUtility.FindDeepChild<UILabel>(gameObject, "content/centerBtn/Label");
            lbLeft = GameUtility.FindDeepChild<UILabel>(gameObject, "content/leftBtn/Label");
            lbRight = GameUtility.FindDeepChild<UILabel>(gameObject, "content/rightBtn/Label");
            twScale = gameObject.GetComponent<TweenScale>();
            mScrollview = GameUtility.FindDeepChild<UIScrollView>(gameObject, "content/scrollview");
            UIEventListener.Get(btnClose).onClick = delegate
            {
                UIManager.GetInstance().CloseMessageBox(null);
            };
        }

        public override void ResetWindow()
        {
            base.ResetWindow();
            NGUITools.SetActive(btnCenter, false);
            NGUITools.SetActive(btnLeft, false);
            NGUITools.SetActive(btnRight, false);
        }

        public void SetMsg(string msg)
        {
            // Turns a literal backslash followed by n into a real line break, so text that stores
            // the two characters shows on separate lines.
            msg = msg.Replace("\\n","\n");
            lbMsg.text = msg;
        }

        public void SetTitle(string title)
        {
            lbTitle.text = title;
            lbPlayerName.text = "Hi, " + PlayerData.Instance.name;
        }

        public void SetCenterBtnCallBack(string msg, UIEventListener.VoidDelegate callBack)
        {
            lbCenter.text = msg;
            NGUITools.SetActive(btnCenter, true);
            // Assigning onClick replaces any earlier delegate on this button rather than adding to
            // it, so the latest call wins.
            UIEventListener.Get(btnCenter).onClick = callBack;
            // Once any action button is configured the close button is hidden, which leaves the
            // action buttons to dismiss the dialog.
            btnClose.SetActive(false);
        }
        public void SetLeftBtnCallBack(string msg, UIEventListener.VoidDelegate callBack)
        {
            lbLeft.text = msg;
            NGUITools.SetActive(btnLeft, true);
            UIEventListener.Get(btnLeft).onClick = callBack;
            btnClose.SetActive(false);
        }
        public void SetRightBtnCallBack(string msg, UIEventListener.VoidDelegate callBack)
        {
            lbRight.text = msg;
            NGUITools.SetActive(btnRight, true);
            UIEventListener.Get(btnRight).onClick = callBack;
            btnClose.SetActive(false);
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
            mScrollview.ResetPosition();
            // IsLock stays true until the enter tween's onFinished fires and clears it.
            IsLock = true;
            EnterAnimation(delegate
            {
                IsLock = false;
            });
            SoundManager.Instance.PlaySound("notificationTyping");
            // The sound plays now and again after 1.2 seconds. Invoke finds PlaySoundDelay by its
            // name as a string, so renaming that method breaks the call silently.
            Invoke("PlaySoundDelay",1.2f);

            if (GameLogic.Instance.CanShowAd())
            {
                admob.Admob.Instance().showBannerRelative(admob.AdSize.Banner, admob.AdPosition.BOTTOM_RIGHT, 0);
            }
        }

        void PlaySoundDelay()
        {
            SoundManager.Instance.PlaySound("notificationTyping");
        }

        public override void HideWindow(Action action = null)
        {
            base.HideWindow(action);
            // Cancels every pending Invoke on this component, so hiding within 1.2 seconds of
            // showing stops the second sound.
            CancelInvoke();

            if (GameLogic.Instance.CanShowAd())
            {
                admob.Admob.Instance().removeBanner();
            }
        }

        public void EnterAnimation(EventDelegate.Callback onComplete)
        {
            if(twScale != null)
            {
                // Rewinding before PlayForward makes the tween replay from its start value every
                // time, even if an earlier run stopped midway.
                twScale.ResetToBeginning();
                twScale.PlayForward();
            }
            // EventDelegate.Set replaces the whole onFinished list, so only the newest completion
            // callback fires.
            EventDelegate.Set(twScale.onFinished, onComplete);
        }

        public void QuitAnimation(EventDelegate.Callback onComplete)
        {
            if (twScale != null)
            {
                twScale.PlayReverse();
            }
            EventDelegate.Set(twScale.onFinished, onComplete);
        }

        public void ResetAnimation()
        {
            if (twScale != null)
            {
                twScale.ResetToBeginning();
            }
        }

    }
}
