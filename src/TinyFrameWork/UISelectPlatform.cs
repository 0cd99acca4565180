/*
 * Shows up to three platforms around the one that the current in-game year points to, and passes
 * the clicked platform's name to the create-game window. InitWindowOnAwake reads the platform
 * names from the platform config rows and finds the table, the item template and the UITable.
 * ShowWindow turns the year into a current index, then calls AddPlatformIndex for that index and
 * its two neighbours in ascending order. AddPlatformIndex builds or reuses an item for each index
 * and hides the oldest once more than three are queued. UpdateItemByIndex fills each item and
 * computes market shares in tenths of a percent, handing values on through pA, pB and pC, so the
 * call order matters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TinyFrameWork
{
    public class UISelectPlatform : UIBaseWindow
    {
        // param data.
        private List<string> platforms = null;

        // ctrl.
        private int fit = 2;
        private UITable mTable = null;
        private GameObject mTableObj = null;
        private GameObject mItemObj = null;
        /// <summary>
        /// Indices whose items are shown, in the order they were first added. It persists across
        /// ShowWindow calls, so items from an earlier showing stay queued until they are pushed
        /// out.
        /// </summary>
        private Queue<int> platformIndexQueue = new Queue<int>();
        private int mCurIndex = 0;
        /// <summary>
        /// pA, pB and pC are shares in tenths of a percent, where 1000 is 100%. They carry values
        /// from one UpdateItemByIndex call to the next.
        /// </summary>
        private int pA = 0; // Median
        private int pB = 0; // New
        private int pC = 0; // Old
        #region UI callback.

        private void OnItemClick(GameObject go)
        {
            // UpdateItemByIndex names each item with its index into platforms, so the name parses
            // back to that index.
            int index = int.Parse(go.name);
            Hashtable data = new Hashtable();
            data.Add("platform", platforms[index]);
            ShowWindowData showData = new ShowWindowData();
            showData.data = data;
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_CreateGame, showData);
        }

        #endregion // UI Callback

        #region override
        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_SelectPlatform;
            preWindowID = WindowID.WindowID_CreateGame;
            base.InitWindowOnAwake();
            windowData.colliderMode = UIWindowColliderMode.WithBg;
            windowData.showMode = UIWindowShowMode.HideOther;

            GameObject btnClose = GameUtility.FindDeepChild(gameObject, "dialog/closebtn").gameObject;
            UIEventListener.Get(btnClose).onClick = a => 
            { 
                UIManager.GetInstance().ReturnWindow();
            };

            /* Get Platform & TableObj */
            platforms = Helpers.GetRowKeys(TableManager.Instance.mPlatformConfig);
            mTableObj = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table").gameObject;
            mItemObj = GameCommon.FindObject(mTableObj, "gridItem");
            mTable = GameUtility.FindDeepChild<UITable>(gameObject, "content/scrollview/Table");
        }

        public override void ShowWindow()
        {
            base.ShowWindow();

            int curYear = PlayerData.Instance.timeYear;
            // Each platform covers fit years: with fit 2, years 1 and 2 give index 0, and year 5
            // gives (5-1)/2 = 2.
            mCurIndex = (curYear - 1) / fit;

            // Clamps to the last platform once the index passes the second-to-last: with 4
            // platforms, a computed 3 or 7 becomes 3, while 2 stays 2.
            if (mCurIndex > platforms.Count - 2)
            {
                mCurIndex = platforms.Count - 1;
            }

            // Ascending order matters: the older item sets pA and the current one sets pB before
            // the next item derives pC from them.
            AddPlatformIndex(mCurIndex - 1);

            AddPlatformIndex(mCurIndex);

            AddPlatformIndex(mCurIndex + 1);

            mTable.Reposition();
        }

        #endregion // Override

        void AddPlatformIndex(int index)
        {
            // Neighbours outside the list, such as -1 at the start or Count past the end, are
            // ignored.
            if (index < 0 || index >= platforms.Count) return;

            // An index that is already queued keeps its place, so showing it again does not make
            // it newer.
            if (!platformIndexQueue.Contains(index))
            {
                platformIndexQueue.Enqueue(index);
            }

            UpdateItemByIndex(index);

            // Hide the oldest
            if (platformIndexQueue.Count > 3)
            {
                // The front of the queue is the index added earliest. Its item is deactivated, not
                // destroyed, so UpdateItemByIndex can find it by name and reactivate it later.
                int oldIndex = platformIndexQueue.Dequeue();

                Transform transItemObj = GameUtility.FindDeepChild(mTableObj, oldIndex + string.Empty);
                if (transItemObj != null)
                {
                    transItemObj.gameObject.SetActive(false);
                }

                mTable.Reposition();
            }
        }

        // 更新平台的信息
        void UpdateItemByIndex(int i)
        {
            string platform = platforms[i];
            GameObject itemObj = null;

            // Items are looked up by their index name and instantiated from the template only the
            // first time.
            Transform transItemObj = GameUtility.FindDeepChild(mTableObj, i + string.Empty);
            if (transItemObj == null)
            {
                itemObj = GameCommon.Instantiate(mTableObj, mItemObj).gameObject;
                itemObj.name = i + string.Empty;
            }
            else
            {
                itemObj = transItemObj.gameObject;
            }

            // item components.
            UISprite icon = GameUtility.FindDeepChild<UISprite>(itemObj, "image");
            UILabel lbName = GameUtility.FindDeepChild<UILabel>(itemObj, "name");
            UILabel lbDevCost = GameUtility.FindDeepChild<UILabel>(itemObj, "devcost");
            UILabel lbShareIP = GameUtility.FindDeepChild<UILabel>(itemObj, "ip");
            GameObject goTitle = GameUtility.FindDeepChild(itemObj, "iptitle").gameObject;
            UILabel lbMarketResult = GameUtility.FindDeepChild<UILabel>(itemObj, "market");

            // get data. 
            Dictionary<string, string> row = TableManager.Instance.mPlatformConfig[platform];

            // very important data.
            lbDevCost.text = GameCommon.GetGoldString(long.Parse(row["devcost"]), true);
            icon.spriteName = row["icon"];
            lbShareIP.text = GameCommon.GetGoldString(long.Parse(row["ip"]), true);

            // normal data.
            lbName.text = platform;

            // show item.
            itemObj.SetActive(true);
            UIEventListener.Get(itemObj).onClick = OnItemClick;

            // 如果拥有了部分IP，则不再显示
            if (PlayerData.Instance.platformIP.Contains(platform))
            {
                // If the player already holds this platform's IP, the IP price and its title are
                // hidden.
                lbShareIP.gameObject.SetActive(false);
                goTitle.SetActive(false);
            }
            else
            {
                lbShareIP.gameObject.SetActive(true);
                goTitle.SetActive(true);
            }

            // 市场数据计算
            int y = PlayerData.Instance.timeYear -1;
            int m = PlayerData.Instance.timeMonth;
            int w = PlayerData.Instance.timeWeak;
            int maxPVal = 330;
            int oldPVal = 550;
            int newPVal = 120;
            // With fit 2 this is 96 weeks, counting four weeks per month. The slopes below use
            // integer division, so (550-120)/96 = 4 and (550-330)/96 = 2.
            int allMonth = fit * 12 * 4;   // 个平台使用时长, 4:表示估计时间 把一个月分成4周.
            if (i < mCurIndex)     // Old Platform index < curIndex
            {
                // An older platform's share starts at 550 and falls by 4 per week since its
                // successor arrived. Example: timeYear 3, month 2, week 1 gives y 2 and current
                // index 1. For i 0, pastMonth = 0*48 + 8 + 1 = 9, and tVal = 550 - 36 = 514, shown
                // as 51.4%.
                int pastMonth = ((y - fit * (i + 1)) * 12 * 4 + m * 4 + w);      // 已经使用的时间
                int t = (oldPVal - newPVal) / allMonth;
                int tVal = oldPVal - t * pastMonth;
                pA = tVal;
                lbMarketResult.text = tVal / 10.0f + "%";
            }
            else if (i == mCurIndex)     // New Platform
            {
                // The current platform's share starts at 330 and rises by 2 per week. With the
                // same date, i 1 gives pastMonth 9 and tVal 348, and the next item then gets pC =
                // 1000 - 514 - 348 = 138.
                int pastMonth = ((y - fit * i) * 12 * 4 + m * 4 + w);
                int t = (oldPVal - maxPVal) / allMonth;
                int tVal = maxPVal + t * pastMonth;
                lbMarketResult.text = tVal / 10.0f + "%";
                pB = tVal;
            }
            else if (i > mCurIndex)
            {
                pC = 1000 - pA - pB;
                lbMarketResult.text = pC / 10.0f + "%";
            }

            // The last two platforms overwrite the share set above. The second-to-last follows the
            // cosine of the date taken in radians, so it stays between 380 and 620. The last takes
            // the rest of 1000, which relies on Count-2 being updated before Count-1.
            if (i == platforms.Count - 2) //  Median平台
            {
                pA = 500 + (int)(120 * Mathf.Cos((m * 4 + w + y * 12)));
                lbMarketResult.text = pA / 10.0f + "%";
            }
            else if (i == platforms.Count - 1)        // New平台
            {
                pB = 1000 - pA;
                lbMarketResult.text = pB / 10.0f + "%";
            }
        }
    }
}
