/*
 * Plain data holders for the window system: per-window display settings, the record used to return
 * to earlier windows after one is hidden, and the parameter bag passed when a window is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{
    public class WindowData
    {
        //是否为开始界面
        public bool isStartWindow = false;
        //窗口类型
        public UIWindowType windowType;
        //窗口显示模式
        public UIWindowShowMode showMode;
        //窗口碰撞框
        public UIWindowColliderMode colliderMode;
    }

    public class BackWindowSequenceData
    {
        //窗口隐藏时，目标Window
        public UIBaseWindow hideTargetWindow;
        //窗口显示时，返回窗口列表
        public List<WindowID> backShowTargets;
    }

    public class ShowWindowData
    {
        //存储要传输的参数
        public Hashtable data = new Hashtable();
        //是否强制刷新界面
        public bool forceResetWindow = false;
        //是否强制清除回退数据
        public bool forceClearBackSeqData = false;
    }
}
