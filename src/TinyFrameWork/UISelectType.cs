/*
 * Shows one grid item for each column key of the game config except the last three, and sends the
 * clicked one's name to the create-game window under the key "type". InitWindowOnAwake builds the
 * items once, naming each by its index into types.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TinyFrameWork
{
    public class UISelectType : UIBaseWindow
    {
        // param data.
        private List<string> types = null;

        #region UI callback.
        private void OnItemClick(GameObject go)
        {
            // The name set when the item was created is its index into types.
            int index = int.Parse(go.name);
            string type = types[index];

            ShowWindowData showData = new ShowWindowData();
            Hashtable data = new Hashtable();
            data.Add("type", type);
            showData.data = data;
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_CreateGame, showData);
        }
        #endregion // UI Callback

        #region override
        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_SelectType;
            preWindowID = WindowID.WindowID_CreateGame;
            base.InitWindowOnAwake();
            windowData.colliderMode = UIWindowColliderMode.WithBg;
            windowData.showMode = UIWindowShowMode.HideOther;

            GameObject btnClose = GameUtility.FindDeepChild(gameObject, "dialog/closebtn").gameObject;
            UIEventListener.Get(btnClose).onClick = a =>
            {
                UIManager.GetInstance().ReturnWindow();
            };

            // This reads column keys, unlike the row keys used for themes. The loop below creates
            // items for all but the last three keys, and none if there are three or fewer.
            types = Helpers.GetColumnKeys(TableManager.Instance.mGameConfig);

            // 获得Grid List模板，并初始化
            GameObject goTable = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table").gameObject;
            GameObject tmpl = GameCommon.FindObject(goTable, "gridItem");
            // 最后三个没用
            for (int i = 0; i < types.Count - 3; i++)
            {
                GameObject go = GameCommon.Instantiate(goTable, tmpl);
                go.SetActive(true);
                go.name = i + string.Empty;

                GameCommon.SetUIText(go, types[i]);
                UIEventListener.Get(go).onClick = OnItemClick;
            }
           
        }
        #endregion // Override
    }
}
