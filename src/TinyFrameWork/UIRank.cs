/*
 * Shows a leaderboard of simulated companies with the player slotted in by gold. On each show it
 * may first run the rank simulation if the day or hour has changed. It then sorts the shared
 * company list by cash, descending, and fills up to 20 rows, reusing row objects named by their
 * 1-based position and cloning the template item when one is missing. The player's row takes the
 * first position whose company has less cash, and every later company moves down one. In the
 * tutorial the rank label spins until an OK button appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace TinyFrameWork
{
    public class UIRank : UIBaseWindow
    {
        UnityEngine.GameObject mTableObj;
        UnityEngine.GameObject mItemObj;
        UnityEngine.GameObject mMyCompanyObj;

        UILabel mlbRank;
        UILabel mlbName;
        UILabel mlbCash;
        UILabel mlbTime;
        UnityEngine.GameObject btnClose;
        UnityEngine.GameObject mOkbtn;
        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_Rank;

            base.InitWindowOnAwake();

            windowData.colliderMode = UIWindowColliderMode.WithBg;
            windowData.showMode = UIWindowShowMode.DoNothing;
            mTableObj = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table").gameObject;
            mItemObj = GameCommon.FindObject(mTableObj, "item");
            mMyCompanyObj = GameUtility.FindDeepChild(gameObject, "content/myinfo").gameObject;
            mlbRank = GameUtility.FindDeepChild<UILabel>(mMyCompanyObj,"rank");
            mlbName = GameUtility.FindDeepChild<UILabel>(mMyCompanyObj,"name");
            mlbCash = GameUtility.FindDeepChild<UILabel>(mMyCompanyObj,"cash");
            mlbTime = GameUtility.FindDeepChild<UILabel>(gameObject,"content/time");
            btnClose = GameUtility.FindDeepChild(gameObject,"dialog/closebtn").gameObject;
            UIEventListener.Get(btnClose).onClick = delegate
            {
                UIManager.GetInstance().HideWindow(windowID, null);
            };
            mOkbtn = GameUtility.FindDeepChild(gameObject, "content/OKBtn").gameObject;
            UIEventListener.Get(mOkbtn).onClick = delegate
            {
                // Closes the rank window first, then shows a message box whose only button closes
                // it and reopens the main menu.
                UIManager.GetInstance().HideWindow(windowID, null);
                UIManager.GetInstance().ShowMessageBox(TableManager.GetString("firstgame"), TableManager.GetString("firstgametext"), TableManager.GetString("ok"), delegate
                {
                    UIManager.GetInstance().CloseMessageBox(null);
                    UIMainMenu.Instance.OpenMenu(true);
                });
            };
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
            mlbTime.text = PlayerData.Instance.mLastRankTime;
            // Refresh when the day differs or the hour differs; the Abs only tests for any change.
            // Days are counted from 0001-01-01, so a month later on the same day-of-month differs.
            int today = (DateTime.Now - DateTime.MinValue).Days;
            if(GlobalData.Instance.mLastRefreshRankDay != today || Mathf.Abs(DateTime.Now.Hour - GlobalData.Instance.mLastRefreshRankHour) > 0)
            {
                mlbTime.text = GetNowTime();
                PlayerData.Instance.mLastRankTime = mlbTime.text;
                // Elapsed days; the Min caps the simulated days at 3.
                int deltaDay = Mathf.Abs(today - GlobalData.Instance.mLastRefreshRankDay);
                GameLogic.Instance.SimulateRankLogic(Mathf.Min(deltaDay,3));
                // Stored after the simulation, so a later show in the same hour of the same day
                // skips it.
                GlobalData.Instance.mLastRefreshRankHour = DateTime.Now.Hour;
                GlobalData.Instance.mLastRefreshRankDay = today;
            }

            foreach (Transform tran in mTableObj.transform)
            {
                // Every existing row is hidden first; only rows reached below are turned back on,
                // so rows from an earlier, longer list stay hidden.
                tran.gameObject.SetActive(false);
            }

            List<Company> companies = GlobalData.Instance.mRankCompany;
            // Sorts GlobalData's list in place, so other holders of that list see the new order;
            // companies with equal cash may come out in any order because List.Sort is not stable.
            companies.Sort(new CompanyComparer());
            int rank = -1;

            int i;
            for(i = 0;i < companies.Count;i++)
            {
                Company com = companies[i];
                int uiIndex = i+1;
                // The list is sorted descending, so once one company has less cash than the
                // player, every later one does too, and each is shifted one row down. E.g. with
                // cash 500, 300 and 100 and gold 200, rows 1 and 2 hold the first two companies,
                // rank becomes 3, and the 100 company goes to row 4.
                if(com.cash < PlayerData.Instance.gold)
                {
                    if (rank == -1)
                    {
                        rank = uiIndex;
                    }
                    uiIndex++;
                }
                UnityEngine.GameObject item;
                // Rows are looked up by name, which is the row number as text, so a row built on
                // an earlier show is reused instead of cloned again.
                Transform tmpTran = GameUtility.FindDeepChild(mTableObj, uiIndex + "");
                if (tmpTran != null)
                {
                    tmpTran.gameObject.SetActive(true);
                    item = tmpTran.gameObject;
                }
                else
                {
                    item = GameCommon.Instantiate(mTableObj, mItemObj);
                }
                item.name = uiIndex + "";
                item.SetActive(true);

                UILabel lbName = GameUtility.FindDeepChild<UILabel>(item, "name");
                UILabel lbRank = GameUtility.FindDeepChild<UILabel>(item, "rank");
                UILabel lbCash = GameUtility.FindDeepChild<UILabel>(item, "cash");
                UISprite bgSprite = GameUtility.FindDeepChild<UISprite>(item, "bg");
                bgSprite.color = new Color(240f / 255f, 240f / 255f, 240 / 255f);
                UnityEngine.GameObject star = GameUtility.FindDeepChild(item, "star").gameObject;

                lbName.text = com.name;
                lbRank.text = uiIndex + "";
                lbCash.text = GameCommon.GetGoldString(com.cash,true);

                if(uiIndex <= 3)
                {
                    star.SetActive(true);
                }
                else
                {
                    star.SetActive(false);
                }

                // Stops once row 20 or beyond has been filled; if the player has not placed by
                // then, rank stays -1.
                if(uiIndex >= 20)
                {
                    break;
                }
            }

            if (rank != -1)
            {
                mlbRank.text = rank + "";
            }
            else
            {
                // When the player did not place among the filled rows, the label shows a number
                // from CreateRandomRank and no player row is added.
                int random = GameLogic.Instance.CreateRandomRank();
                mlbRank.text = random + "";
            }
            mlbName.text = PlayerData.Instance.name;
            mlbCash.text = GameCommon.GetGoldString(PlayerData.Instance.gold,true);
            if (rank != -1)
            {
                UnityEngine.GameObject item;
                // The player row is reused or cloned the same way, at the slot the loop left free,
                // and gets its own background tint.
                Transform tmpTran = GameUtility.FindDeepChild(mTableObj, rank + "");
                if (tmpTran != null)
                {
                    tmpTran.gameObject.SetActive(true);
                    item = tmpTran.gameObject;
                }
                else
                {
                    item = GameCommon.Instantiate(mTableObj, mItemObj);
                }
                item.name = rank + "";
                item.SetActive(true);

                UILabel lbName = GameUtility.FindDeepChild<UILabel>(item, "name");
                UILabel lbRank = GameUtility.FindDeepChild<UILabel>(item, "rank");
                UILabel lbCash = GameUtility.FindDeepChild<UILabel>(item, "cash");
                UISprite bgSprite = GameUtility.FindDeepChild<UISprite>(item, "bg");
                bgSprite.color = new Color(255f/255f, 240f/ 255f, 208f / 255f);
                lbName.text = PlayerData.Instance.name;
                lbRank.text = rank + "";
                lbCash.text = GameCommon.GetGoldString(PlayerData.Instance.gold, true);
                UnityEngine.GameObject star = GameUtility.FindDeepChild(item, "star").gameObject;
                if (rank <= 3)
                {
                    star.SetActive(true);
                }
                else
                {
                    star.SetActive(false);
                }
            }

            // Rows were enabled, renamed and created above, so the table is laid out again and the
            // scroll view reset afterwards.
            mTableObj.GetComponent<UITable>().Reposition();
            mTableObj.transform.parent.GetComponent<UIScrollView>().ResetPosition();
            if (PlayerData.Instance.isTutorial)
            {
                btnClose.SetActive(false);
                // In the tutorial, RandomText rewrites the rank every 0.05 seconds, and after 2
                // seconds ShowOKBtn stops it and shows the OK button in place of the hidden close
                // button.
                Invoke("ShowOKBtn", 2f);
                InvokeRepeating("RandomText",0f,0.05f);
                SoundManager.Instance.PlaySound("pointCount");
            }
            else
            {
                btnClose.SetActive(true);
                mOkbtn.SetActive(false);
            }
        }

        void ShowOKBtn()
        {
            // CancelInvoke with no argument stops every pending call on this component, including
            // the repeating RandomText.
            CancelInvoke();
            mlbRank.text = GameLogic.Instance.CreateRandomRank() + "";
            mOkbtn.SetActive(true);
        }

        void RandomText()
        {
            // The integer overload of Range excludes its upper bound, so values run from 3000 to
            // 9998.
            mlbRank.text = UnityEngine.Random.Range(3000,9999) + "";
        }

        string GetNowTime()
        {
            // Builds year, then month/day, then hour with no zero padding and the minutes fixed at
            // :00, e.g. hour 9 gives "9:00".
            return DateTime.Now.Year + " " + DateTime.Now.Month + "/" + DateTime.Now.Day + " " + DateTime.Now.Hour + ":00";
        }
    }

    /// <summary>
    /// Orders companies by cash descending.
    /// </summary>
    public class CompanyComparer : IComparer<Company>
    {
        public int Compare(Company x, Company y)
        {
            // Comparing y with x rather than x with y reverses the usual order, so higher cash
            // sorts first.
            return y.cash.CompareTo(x.cash);
        }
    }
}
