using System;
using UnityEngine;

namespace TinyFrameWork
{
    /// <summary>
    /// Base of every window: Awake builds the window once through InitWindowOnAwake, UIManager then resets,
    /// shows and hides it.
    /// </summary>
    public class UIBaseWindow : MonoBehaviour
    {
        public WindowID windowID = WindowID.WindowID_Invaild;
        public WindowID preWindowID = WindowID.WindowID_Invaild;
        public WindowData windowData;
        public ShowWindowData showData;

        //动画播放中锁定窗口
        public bool IsLock { get; set; }

        protected virtual void Awake()
        {
            InitWindowOnAwake();
        }

        public virtual void InitWindowOnAwake()
        {
            windowData = new WindowData();
        }

        public virtual void ResetWindow()
        {
        }

        public virtual void ShowWindow()
        {
            NGUITools.SetActive(gameObject, true);
        }

        public virtual void HideWindow(Action action = null)
        {
            NGUITools.SetActive(gameObject, false);
            if (action != null)
            {
                action();
            }
        }
    }
}
