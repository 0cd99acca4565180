/*
 * One UIManager, made on first use, keeps three collections: allWindows caches each instantiated
 * window by id, shownWindows holds those now shown, and showOrder lists the shown ids with the
 * current one last. ShowWindow loads through GetWindow and may hide other non-popup windows. It
 * then moves the id to the end of showOrder and adds the collider before it resets and shows the
 * window. Most entries call Clean first, so ids of destroyed windows leave all three collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{
    /// <summary>
    /// Loads each window once under "UI Root", then shows, hides and destroys it by id. Windows of a scene
    /// that was replaced are destroyed, so they are dropped and loaded again on their next use.
    /// </summary>
    public class UIManager
    {
        private static UIManager instance;

        public static UIManager GetInstance()
        {
            if (instance == null)
            {
                instance = new UIManager();
            }
            return instance;
        }

        public Dictionary<WindowID, UIBaseWindow> shownWindows = new Dictionary<WindowID, UIBaseWindow>();

        private Dictionary<WindowID, UIBaseWindow> allWindows = new Dictionary<WindowID, UIBaseWindow>();

        //显示顺序，最后一个是当前窗口
        private List<WindowID> showOrder = new List<WindowID>();

        public void ShowWindow(WindowID id, ShowWindowData data = null)
        {
            UIBaseWindow window = GetWindow(id);
            if (window == null)
            {
                return;
            }
            if (window.windowData.showMode == UIWindowShowMode.HideOther)
            {
                // The values are copied because HideWindow removes entries from shownWindows, and
                // changing a Dictionary while enumerating it throws.
                foreach (UIBaseWindow other in new List<UIBaseWindow>(shownWindows.Values))
                {
                    if (other != window && other.windowData.windowType != UIWindowType.PopUp)
                    {
                        HideWindow(other.windowID);
                    }
                }
            }
            shownWindows[id] = window;
            // Removing before adding moves a re-shown id to the end without a duplicate: with
            // order [A, B], showing A again gives [B, A].
            showOrder.Remove(id);
            showOrder.Add(id);
            if (window.windowData.colliderMode != UIWindowColliderMode.None)
            {
                AddColliderBg(window);
            }
            // This is set before ResetWindow and ShowWindow so both can read it; a call without
            // data stores null over the previous data.
            window.showData = data;
            window.ResetWindow();
            window.ShowWindow();
        }

        public void HideWindow(WindowID id, Action onComplete = null)
        {
            Clean();
            UIBaseWindow window;
            // Hiding a window that is not shown does nothing, and onComplete is then never called.
            if (!shownWindows.TryGetValue(id, out window))
            {
                return;
            }
            // The id leaves both collections before the window hides, so an onComplete that shows
            // or queries windows already sees it gone.
            shownWindows.Remove(id);
            showOrder.Remove(id);
            window.HideWindow(onComplete);
        }

        public void HideAndDestroyWindow(WindowID id)
        {
            HideWindow(id);
            UIBaseWindow window;
            // Dropping the cache entry makes the next ShowWindow instantiate the prefab again.
            if (allWindows.TryGetValue(id, out window))
            {
                allWindows.Remove(id);
                UnityEngine.Object.Destroy(window.gameObject);
            }
        }

        public void HideAndDestroyCurrentWindow()
        {
            Clean();
            if (showOrder.Count > 0)
            {
                HideAndDestroyWindow(showOrder[showOrder.Count - 1]);
            }
        }

        public bool HasShowingWindow()
        {
            Clean();
            return shownWindows.Count > 0;
        }

        public void ReturnWindow()
        {
            Clean();
            if (showOrder.Count == 0)
            {
                return;
            }
            // ShowWindow, HideWindow and Clean add and remove an id in showOrder and shownWindows
            // together, which is why the last id is looked up directly.
            UIBaseWindow window = shownWindows[showOrder[showOrder.Count - 1]];
            HideWindow(window.windowID);
            if (window.preWindowID != WindowID.WindowID_Invaild)
            {
                // The previous window is shown without data, so its showData becomes null.
                ShowWindow(window.preWindowID);
            }
        }

        public void ShowMessageBox(string title, string msg)
        {
            UIMessageBox box = OpenMessageBox(title, msg);
            // 没有按钮时只能用关闭按钮关掉
            box.btnClose.SetActive(true);
        }

        public void ShowMessageBox(string title, string msg, string centerText, UIEventListener.VoidDelegate callBack)
        {
            UIMessageBox box = OpenMessageBox(title, msg);
            box.SetCenterBtnCallBack(centerText, callBack);
        }

        public void ShowMessageBox(string title, string msg, string leftText, UIEventListener.VoidDelegate leftCallBack, string rightText, UIEventListener.VoidDelegate rightCallBack)
        {
            UIMessageBox box = OpenMessageBox(title, msg);
            box.SetLeftBtnCallBack(leftText, leftCallBack);
            box.SetRightBtnCallBack(rightText, rightCallBack);
        }

        public void CloseMessageBox(Action action = null)
        {
            HideWindow(WindowID.WindowID_MessageBox, action);
        }

        private UIMessageBox OpenMessageBox(string title, string msg)
        {
            ShowWindow(WindowID.WindowID_MessageBox);
            // ShowWindow has loaded the window into allWindows; if the prefab could not be loaded,
            // the id is missing and this lookup throws KeyNotFoundException.
            UIMessageBox box = (UIMessageBox)allWindows[WindowID.WindowID_MessageBox];
            box.SetTitle(title);
            box.SetMsg(msg);
            return box;
        }

        private UIBaseWindow GetWindow(WindowID id)
        {
            Clean();
            UIBaseWindow window;
            if (allWindows.TryGetValue(id, out window))
            {
                return window;
            }
            string name = UIResourceDefine.windowPrefabPath[id];
            GameObject prefab = Resources.Load(UIResourceDefine.UIPrefabPath + name) as GameObject;
            if (prefab == null)
            {
                // A missing prefab is not cached, so each later call tries Resources.Load again.
                Debug.Log("window prefab not found: " + name);
                return null;
            }
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            // The bare name replaces the "(Clone)" suffix that Instantiate adds, so object paths
            // under UI Root read as the prefab names.
            go.name = name;
            go.transform.parent = GameObject.Find("UI Root").transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            window = go.GetComponent<UIBaseWindow>();
            allWindows[id] = window;
            return window;
        }

        //带碰撞框的窗口放到最前面，窗口后面的全屏碰撞框挡住它后面的点击
        private void AddColliderBg(UIBaseWindow window)
        {
            // As the last sibling, the window comes after every other child of UI Root in drawing
            // order, so its collider covers them.
            window.transform.SetAsLastSibling();
            if (window.transform.Find("ColliderBg") == null)
            {
                GameObject bg = new GameObject("ColliderBg");
                bg.AddComponent<BoxCollider>();
                bg.transform.parent = window.transform;
                // As the first of the window's children, the collider lies behind the window's own
                // widgets and takes only taps that miss them.
                bg.transform.SetAsFirstSibling();
            }
        }

        //场景重新加载后，旧场景的窗口已经销毁
        private void Clean()
        {
            foreach (WindowID id in new List<WindowID>(allWindows.Keys))
            {
                // A destroyed window compares equal to null through Unity's overloaded == even
                // though the reference remains.
                if (allWindows[id] == null)
                {
                    allWindows.Remove(id);
                    shownWindows.Remove(id);
                    showOrder.Remove(id);
                }
            }
        }
    }
}
