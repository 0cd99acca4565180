/*
 * Builds and runs the contract window, a paged scroll list of contract cards that the player can
 * take on one at a time. ShowWindow rebuilds the cards from a new `GameCommon.RandomList(5, 0,
 * 23)` result only when the saved year or half-year period in `PlayerData` has changed; otherwise
 * the cards already built stay as they are. `ShowListWithData` fills each card from
 * `CreateContractInfo` and stores that `ContractInfo` on the card's OK button through
 * `ButtonData`. `OnClickBtn` reads the info back from the button to start a progress bar, and the
 * gold change is applied when its result box is dismissed. `OnCenter` and the arrow buttons share
 * `mTransforms` and `mCurIndex` to keep paging and the "n/total" label in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork {

    public class UIContract : UIBaseWindow {
        
        GameObject mTableGrid;
        UITable mUITable;
        /// <summary>
        /// Card transforms in display order, cleared and refilled by ShowListWithData; list
        /// positions are what mCurIndex and the arrow buttons refer to.
        /// </summary>
        List<Transform> mTransforms = new List<Transform>();

        GameObject mBtnLeft;
        GameObject mBtnRight;
        GameObject mBtnCenter;
        GameObject mItemObj;

        ButtonData mBtnDataLeft;
        ButtonData mBtnDataCenter;
        ButtonData mBtnDataRight;

        UICenterOnChild mCenterController;

        /// <summary>
        /// List position of the centred card, written only by OnCenter; it stays 0 until a centre
        /// event arrives.
        /// </summary>
        int mCurIndex;

        public override void InitWindowOnAwake() {
            windowID = WindowID.WindowID_Contract;
            preWindowID = WindowID.WindowID_Invaild;
            
            base.InitWindowOnAwake();

            windowData.colliderMode = UIWindowColliderMode.WithBg;
            windowData.showMode = UIWindowShowMode.HideOther;
            
            GameObject btnClose = GameUtility.FindDeepChild(gameObject, "dialog/closebtn").gameObject;
            UIEventListener.Get(btnClose).onClick = OnClickBtn;

            mBtnLeft = GameUtility.FindDeepChild(gameObject, "content/indocator/pagebtn0").gameObject;
            mBtnDataLeft = mBtnLeft.AddComponent<ButtonData>();
            UIEventListener.Get(mBtnLeft).onClick = OnClickBtn;

            mBtnRight = GameUtility.FindDeepChild(gameObject, "content/indocator/pagebtn2").gameObject;
            mBtnDataRight = mBtnRight.AddComponent<ButtonData>();
            UIEventListener.Get(mBtnRight).onClick = OnClickBtn;

            // The middle indicator gets no click handler; OnCenter uses it only to show the
            // "n/total" page text.
            mBtnCenter = GameUtility.FindDeepChild(gameObject, "content/indocator/pagebtn1").gameObject;
            mBtnDataCenter = mBtnCenter.AddComponent<ButtonData>();

            mTableGrid = GameUtility.FindDeepChild(gameObject, "content/scrollview/Grid").gameObject;
            mUITable = mTableGrid.GetComponent<UITable>();

            mCenterController = mTableGrid.GetComponent<UICenterOnChild>();

            // Template card that ShowListWithData clones whenever no child with the wanted numeric
            // name exists yet.
            mItemObj = GameCommon.FindObject(mTableGrid, "item");

            // Every centring, whether from a drag or from CenterOn in this class, comes back
            // through OnCenter, which keeps mCurIndex current.
            mCenterController.onCenter = OnCenter;
        }

        /// <summary>
        /// Close, both arrows and every card's OKBtn share this handler and are told apart only by
        /// GameObject name, so renaming those objects in the prefab silently breaks that branch.
        /// </summary>
        void OnClickBtn(GameObject go) {
            if (go.name == "closebtn") {
                UIManager.GetInstance().HideWindow(windowID);
            } else if (go.name == "pagebtn0") {
                // left
                if (mCurIndex <= 0) {
                    return;
                }
                // Only asks the centring component to move; mCurIndex changes later, when OnCenter
                // fires for the new card.
                mCenterController.CenterOn(mTransforms[mCurIndex-1]);
            } else if (go.name == "pagebtn2") {
                // right
                if (mCurIndex >= mTransforms.Count-1) {
                    return;
                }
                mCenterController.CenterOn(mTransforms[mCurIndex+1]);
            } else if (go.name == "OKBtn") {
                var data = go.GetComponent<ButtonData>();
                // The cast depends on ShowListWithData having stored a ContractInfo in this
                // button's ButtonData.
                var pInfo = (ContractInfo)data.obj;

                // Stops the same contract from being started twice; only a later rebuild in
                // ShowListWithData turns the button back on.
                GameCommon.SetButtonEnable(go, false);

                var pos = PlayerController.Instance.GetMainPlayerPosition();
                // Places the progress bar 200 units above the main player's screen position.
                var screenPos = GameCommon.WorldToScreenPoint(pos) + new Vector3(0, 200, 0);

                var title = TableManager.GetString("contractwork");
                // Duration passed is pInfo.time*4, so a contract with time 3 passes 12. The
                // outcome is not rolled here: pInfo.success was fixed in CreateContractInfo, and
                // the callback only picks the matching message.
                ProgressTask.Instance.ShowProgressBar(screenPos, pInfo.time*4, title, pInfo.researchpoint, () => {
                    if (pInfo.success) {
                        string str = string.Format(TableManager.GetString("contractsuccesscontent"), GameCommon.GetGoldString(pInfo.profit));
                        UIManager.GetInstance().ShowMessageBox(TableManager.GetString("contractsuccess"), str, TableManager.GetString("ok"), (GameObject g) => {
                            UIManager.GetInstance().CloseMessageBox();
                            // Gold is added only when the player presses OK on the message box,
                            // not when the progress bar ends.
                            GameLogic.Instance.AddGold(pInfo.profit, title);
                        });
                    } else {
                        string str = string.Format(TableManager.GetString("contractfailcontent"), GameCommon.GetGoldString(pInfo.punish));
                        UIManager.GetInstance().ShowMessageBox(TableManager.GetString("contractfail"), str, TableManager.GetString("ok"), (GameObject g) => {
                            UIManager.GetInstance().CloseMessageBox();
                            // The penalty goes through the same AddGold call, negated.
                            GameLogic.Instance.AddGold(-pInfo.punish, title);
                        });
                    }
                });
                    
                // The window closes right after the bar starts; the completion callback works
                // without this window.
                UIManager.GetInstance().HideWindow(windowID);
            }
        }

        /// <summary>
        /// Ignores null and any object whose name is not an integer. The label number comes from
        /// the name and mCurIndex from the list position; these agree because cards are named by
        /// their list index, so centring card "2" of 5 shows "3/5".
        /// </summary>
        void OnCenter(GameObject go) {
            if (go == null) {
                return;
            }
            int index = 0;
            if (int.TryParse(go.name, out index)) {
                // IndexOf gives -1 for a transform that is not in the current list.
                mCurIndex = mTransforms.IndexOf(go.transform);
                GameCommon.SetUIText(mBtnCenter, (index+1) + "/" + mTransforms.Count);
            }
        }

        public override void ShowWindow() {
            base.ShowWindow();

            int time = PlayerData.Instance.timeYear;
            // Half-year period of the year: months 1 to 6 give 0 and months 7 to 12 give 1.
            int month = (PlayerData.Instance.timeMonth - 1) / 6;
            // Same year and period: the existing cards stay, including any OK buttons disabled by
            // contracts already taken.
            if (PlayerData.Instance.contractWorkYear == time && PlayerData.Instance.contractWorkMonth == month)  {

            } else {
                PlayerData.Instance.contractWorkYear = time;
                PlayerData.Instance.contractWorkMonth = month;

                // Each id selects the text key "task"+id and the tier used by CreateContractInfo.
                var ids = GameCommon.RandomList(5, 0, 23);
                ShowListWithData(ids);
            }
        }

        void ShowListWithData(List<int> ids) {
            // Hides every child, the template included, so cards left from a longer earlier list
            // stay hidden; the ones needed are switched back on below.
            foreach (Transform item in mTableGrid.transform) {
                item.gameObject.SetActive(false);
            }

            mTransforms.Clear();

            for (int i = 0; i < ids.Count; i++) {
                GameObject obj;
                // Reuses a card built earlier under the same numeric name before cloning a new one
                // from mItemObj.
                Transform fastFind = GameUtility.FindDeepChild(mTableGrid, i + string.Empty);
                if (fastFind != null) {
                    fastFind.gameObject.SetActive(true);
                    obj = fastFind.gameObject;
                } else {
                    obj = GameCommon.Instantiate(mTableGrid, mItemObj);
                    obj.name = i + string.Empty;
                    obj.SetActive(true);
                }

                mTransforms.Add(obj.transform);

                UILabel uiDesc = GameUtility.FindDeepChild<UILabel>(obj, "content");
                UILabel uiResearchTime = GameUtility.FindDeepChild<UILabel>(obj, "research/time");
                UILabel uiResearchCnt = GameUtility.FindDeepChild<UILabel>(obj, "research/cnt");
                UILabel uiProfit = GameUtility.FindDeepChild<UILabel>(obj, "profit/value");
                UILabel uiPunish = GameUtility.FindDeepChild<UILabel>(obj, "punish/value");

                var pInfo = CreateContractInfo(ids[i]);

                uiDesc.text = pInfo.content;
                uiResearchTime.text = string.Format(TableManager.GetString("weektime"), pInfo.time);
                uiResearchCnt.text = pInfo.researchpoint + string.Empty;
                uiProfit.text = GameCommon.GetGoldString(pInfo.profit);
                uiPunish.text = GameCommon.GetGoldString(pInfo.punish);

                var btnOK = GameUtility.FindDeepChild(obj, "OKBtn").gameObject;
                UIEventListener.Get(btnOK).onClick = OnClickBtn;
                var data = btnOK.GetComponent<ButtonData>();
                // Re-enables the button, since the previous round may have disabled it when that
                // card was taken.
                GameCommon.SetButtonEnable(btnOK, true);
                // Reused cards already carry a ButtonData; only fresh buttons get one added.
                if (data == null) {
                    data = btnOK.AddComponent<ButtonData>();
                }
                data.obj = pInfo;
            }

            // After a rebuild, the first card is centred, the table is laid out again and the
            // scroll view that is the grid's parent is reset to its start.
            if (mTransforms.Count > 0) {
                mCenterController.CenterOn(mTransforms[0]);
                mTableGrid.GetComponent<UITable>().Reposition();
                mTableGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
            }
        }

        /// <summary>
        /// Derives all contract numbers from the id's tier, id/4. For id 9: tier 2, time
        /// (int)(3*1.1)=3, base point 2+9/2=6, scaled by 1 to 1.3 to 6 or 7. With 6 points, profit
        /// is 48000; at player level 1, levelFloat is 0.75, so profit lies between about 36000 and
        /// 46800, rounded down to thousands. The punish is 30 to 60 percent of that, also rounded
        /// down to thousands.
        /// </summary>
        ContractInfo CreateContractInfo(int id) {
            var catCnt = 4;
            string content = TableManager.GetString("task" + id);
            int levelIndex = id / catCnt;
            // Truncation gives times 1,2,3,4,5 for tiers 0 to 4 and 6 for tier 5 (ids 20 and up).
            int time = (int)((levelIndex+1) * 1.1);
            int point = 2 + (levelIndex+1)*(levelIndex+1)/2;
            point = (int)(point * UnityEngine.Random.Range(1, 1.3f));
            long profit = point * 8000;
            var levelFloat = 0.25f + 0.5f * PlayerData.Instance.level;
            profit = (long)(profit*UnityEngine.Random.Range(1, 1.3f) * levelFloat);
            // Integer division then multiplication floors the value to a whole thousand, for
            // example 46321 becomes 46000.
            profit = profit/1000*1000;
            long punish = (long)(profit * UnityEngine.Random.Range(0.3f, 0.6f));
            punish = punish/1000*1000;

            // Success chance falls by tier: ids 0–3 85%, 4–7 70%, 8–11 60%, 12–15 45%, 16 and up
            // 30%. The integer Random.Range excludes its maximum, so the roll is 0–99.
            bool success = false;
            if (id < catCnt) {
                if (UnityEngine.Random.Range(0, 100) < 85) {
                    success = true;
                }
            } else if (id < catCnt*2) {
                if (UnityEngine.Random.Range(0, 100) < 70) {
                    success = true;
                }
            } else if (id < catCnt*3) {
                if (UnityEngine.Random.Range(0, 100) < 60) {
                    success = true;
                }
            } else if (id < catCnt*4) {
                if (UnityEngine.Random.Range(0, 100) < 45) {
                    success = true;
                }
            } else {
                if (UnityEngine.Random.Range(0, 100) < 30) {
                    success = true;
                }
            }

            var pInfo = new ContractInfo {
                id = id,
                time = time,
                researchpoint = point,
                profit = profit,
                punish = punish,
                content = content,
                success = success,
            };

            return pInfo;
        }

        /// <summary>
        /// One contract offer. success is decided when the offer is created, so a given card's
        /// outcome is fixed before the player accepts it.
        /// </summary>
        public class ContractInfo {
            public int id;
            public int time;
            public int researchpoint;
            public long profit;
            public long punish;
            public string content;
            public bool success;
        }
    }
}
