/*
 * Window that lists the player's staff or offers candidates to hire, as swipeable cards centred by
 * a UICenterOnChild. ShowWindow enters hire mode when the show data's mode is "hire"; otherwise it
 * sorts the staff by index and lists them, and both paths fill cards through ShowListWithData,
 * which reuses cards named by position. One OnClickBtn handler serves every button and branches on
 * the clicked object's name: paging, closing, hiring into the first free index, firing, or
 * spending 10 of uiBubble[3] on training with a banner progress bar. Hire candidates are kept
 * until the half-month changes or someone is hired.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TinyFrameWork
{
    public class UIStaff : UIBaseWindow
    {
        private GameObject mTableGrid;
        private List<Transform> mTransforms = new List<Transform>();
        private UITable mUITable;
        private GameObject mBtnLeft;
        private GameObject mBtnRight;
        private GameObject mBtnCenter;
        private GameObject mItemObj;
        private ButtonData mBtnDataLeft;
        private ButtonData mBtnDataCenter;
        private ButtonData mBtnDataRight;
        private UICenterOnChild mCenterController;
        /// <summary>
        /// Position of the centred card in mTransforms, kept by OnCenter; the paging buttons move
        /// one card from it.
        /// </summary>
        private int mCurIndex;

        private bool isHireMode;
        /// <summary>
        /// Set by a hire; when the window closes in hire mode, it triggers a delayed refresh of the
        /// staff positions.
        /// </summary>
        private bool isHireSomeOne;

        /// <summary>
        /// Holds timeMonth / 2 from the last candidate draw, so months 4 and 5 share value 2; -1
        /// forces a new draw.
        /// </summary>
        private int mLastHireRefreshMonth = -1;

        /// <summary>
        /// Candidate staff ids, kept between openings so the same three show until a redraw.
        /// </summary>
        private List<int> randHireList;

        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_Staff;
            preWindowID = WindowID.WindowID_Invaild;

            base.InitWindowOnAwake();

            windowData.colliderMode = UIWindowColliderMode.WithBg;
            windowData.showMode = UIWindowShowMode.HideOther;

            GameObject closeBtn = GameUtility.FindDeepChild(gameObject, "dialog/closebtn").gameObject;
            UIEventListener.Get(closeBtn).onClick = OnClickBtn;

            mBtnLeft = GameUtility.FindDeepChild(gameObject, "content/indocator/pagebtn0").gameObject;
            mBtnDataLeft = mBtnLeft.AddComponent<ButtonData>();
            UIEventListener.Get(mBtnLeft).onClick = OnClickBtn;

            mBtnRight = GameUtility.FindDeepChild(gameObject, "content/indocator/pagebtn2").gameObject;
            mBtnDataRight = mBtnRight.AddComponent<ButtonData>();
            UIEventListener.Get(mBtnRight).onClick = OnClickBtn;

            mBtnCenter = GameUtility.FindDeepChild(gameObject, "content/indocator/pagebtn1").gameObject;
            // The centre button gets no click handler; it only shows the page text written by
            // OnCenter.
            mBtnDataCenter = mBtnCenter.AddComponent<ButtonData>();

            mTableGrid = GameUtility.FindDeepChild(gameObject, "content/scrollview/Grid").gameObject;
            mUITable = mTableGrid.GetComponent<UITable>();
            mCenterController = mTableGrid.GetComponent<UICenterOnChild>();
            mItemObj = GameCommon.FindObject(mTableGrid, "item");

            // OnCenter keeps mCurIndex and the page label in step with whichever card the scroll
            // view centres.
            mCenterController.onCenter = OnCenter;
        }

        private void OnClickBtn(GameObject go)
        {
            if (go.name == "closebtn")
            {
                UIManager.GetInstance().HideWindow(windowID);

                if (isHireMode && isHireSomeOne)
                {
                    // Started on GameLogic so the half-second wait does not depend on this window
                    // staying active after HideWindow.
                    GameLogic.Instance.StartCoroutine(RefreshStaff());
                }
            }
            else if (go.name == "pagebtn0")
            {
                // Paging stops at the first and last card instead of wrapping.
                if (mCurIndex <= 0)
                {
                    return;
                }

                mCenterController.CenterOn(mTransforms[mCurIndex - 1]);
            }
            else if (go.name == "pagebtn2")
            {
                if (mCurIndex >= mTransforms.Count - 1)
                {
                    return;
                }

                mCenterController.CenterOn(mTransforms[mCurIndex + 1]);
            }
            else if (go.name == "OKBtn")
            {
                // OK buttons only act in hire mode, and do nothing once GameLogic reports the
                // staff as full.
                if (isHireMode == false)
                {
                    return;
                }

                if (GameLogic.Instance.CheckStaffFull())
                {
                    return;
                }

                ButtonData data = go.GetComponent<ButtonData>();
                Staff staff = (Staff)data.obj;

                // Picks the lowest index from 0 to 5 not used by a current staff member; with
                // indices 0, 1 and 3 taken, the new staff gets 2, and if all six are used the loop
                // ends at 6.
                int rightIndex = 0;
                for (rightIndex = 0; rightIndex < 6; rightIndex++)
                {
                    bool hasIndex = false;
                    for (int i = 0, iMax = PlayerData.Instance.mStaffs.Count; i < iMax; ++i)
                    {
                        if (PlayerData.Instance.mStaffs[i].index == rightIndex)
                        {
                            hasIndex = true;
                            break;
                        }
                    }
                    if (hasIndex == false)
                    {
                        break;
                    }
                }
                staff.index = rightIndex;

                PlayerData.Instance.mStaffs.Add(staff);
                // Disabling the card's button stops the same candidate from being hired twice
                // while this list is shown.
                GameCommon.SetButtonEnable(go, false);
                isHireSomeOne = true;

                // Forces a fresh candidate draw the next time the hire list opens.
                mLastHireRefreshMonth = -1;
            }
            else if (go.name == "firebtn")
            {
                // The card's name is read as the staff member's position in the list. A non-numeric
                // name skips the fire, but the window still closes.
                string name = go.transform.parent.name;
                int theIndex = 0;
                if (int.TryParse(name, out theIndex))
                {
                    GameLogic.Instance.FireStaff(theIndex);
                }

                UIManager.GetInstance().HideWindow(windowID);
            }
            else if (go.name == "trainbtn")
            {
                if (PlayerData.Instance.uiBubble[3] < 10)
                {
                    GameLogic.ShowToast(TableManager.GetString("not_enough_point"));
                    return;
                }

                // The 10 points are taken before the card name is parsed.
                PlayerData.Instance.uiBubble[3] -= 10;
                UIMainMenu.Instance.RefreshStateUI();

                string name = go.transform.parent.name;
                int theIndex = 0;
                if (int.TryParse(name, out theIndex))
                {
                    GameLogic.Instance.TrainStaff(theIndex);
                    // A one-unit banner bar appears 50 units above the trained staff member and is
                    // tinted green to set it apart from the default blue.
                    GameObject progress = ProgressBanner.Instance.ShowProgressBar(PlayerController.Instance.GetStaffPosition(theIndex) + new Vector3(0, 50, 0), 1,
                        TableManager.GetString("train"), null);
                    ProgressBanner.Instance.SetProgressColor(progress, ProgressBanner.ColorGreen);
                }

                UIManager.GetInstance().HideWindow(windowID);
            }
        }

        IEnumerator RefreshStaff()
        {
            // Waits half a second before moving the staff, after the window has been hidden.
            yield return new WaitForSeconds(0.5f);
            PlayerController.Instance.RefreshStaffPosition();
        }

        /// <summary>
        /// A null or non-numeric card resets mCurIndex to 0; for a numeric card the label shows its
        /// name plus one over the card count, so card "1" of 3 reads "2/3".
        /// </summary>
        void OnCenter(GameObject go)
        {
            if (go == null)
            {
                mCurIndex = 0;
                return;
            }

            int index = 0;
            if (int.TryParse(go.name, out index))
            {
                // The position comes from mTransforms rather than from the parsed name.
                mCurIndex = mTransforms.IndexOf(go.transform);
                GameCommon.SetUIText(mBtnCenter, (index + 1) + "/" + mTransforms.Count);
            }
            else
            {
                mCurIndex = 0;
            }
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
            isHireMode = false;
            // Mode and page position are reset each time the window opens, so a plain open always
            // shows the staff list.
            mCurIndex = 0;

            if (showData != null && showData.data != null)
            {
                Hashtable data = showData.data;

                if (data.ContainsKey("mode") && data["mode"].ToString().Equals("hire"))
                {
                    isHireMode = true;
                    ShowStaffHire();
                    return;
                }
            }

            ShowStaffList();
        }

        public class StaffComparer : IComparer<Staff>
        {
            public int Compare(Staff x, Staff y)
            {
                // Orders by ascending index; the difference stays small because indices come from
                // 0 to 6.
                return x.index - y.index;
            }
        }

        private void ShowStaffList()
        {
            // Sorts PlayerData's list in place, so the new order persists beyond this window.
            PlayerData.Instance.mStaffs.Sort(new StaffComparer());
            ShowListWithData(PlayerData.Instance.mStaffs);
        }

        private void ShowStaffHire()
        {
            List<Staff> staffList = new List<Staff>();

            //if halfmonth has changed, refresh hire staff;
            if (randHireList == null || mLastHireRefreshMonth != PlayerData.Instance.timeMonth / 2)
            {
                // Reached on the first opening, after a hire, or when timeMonth / 2 differs from
                // the stored value.
                mLastHireRefreshMonth = PlayerData.Instance.timeMonth / 2;

                // Redraws until no drawn id belongs to a staff member already hired.
                while (true)
                {
                    // Draws three ids from 0 to 41; if any of them matches the id of a current
                    // staff member, the whole draw is repeated.
                    randHireList = GameCommon.RandomList(3, 0, 41);

                    bool drawAgain = false;
                    for (int i = 0; i < randHireList.Count; i++)
                    {
                        for (int j = 0, max = PlayerData.Instance.mStaffs.Count; j < max; ++j)
                        {
                            if (randHireList[i] == PlayerData.Instance.mStaffs[j].id)
                            {
                                drawAgain = true;
                                break;
                            }
                        }
                    }

                    if (drawAgain == false)
                        break;
                }
            }

            for (int i = 0; i < randHireList.Count; i++)
            {
                // Candidate stats come from the staff config keyed by the id as a string, with the
                // name column chosen by the game's language.
                Dictionary<string, string> dict = TableManager.Instance.mStaffConfig[randHireList[i] + ""];
                string name = null;
                if (GameLogic.isChineseLanguage())
                {
                    name = dict["name"];
                }
                else
                {
                    name = dict["name_en"];
                }

                // Each stat is parsed from its config column, with salary read as a long from
                // "cost"; a non-numeric cell throws.
                Staff staff = new Staff
                {
                    id = randHireList[i],
                    name = name,
                    level = int.Parse(dict["level"]),
                    design = int.Parse(dict["design"]),
                    research = int.Parse(dict["research"]),
                    skill = int.Parse(dict["skill"]),
                    speed = int.Parse(dict["speed"]),
                    salary = long.Parse(dict["cost"]),
                    loyal = int.Parse(dict["loyal"]),
                };

                staffList.Add(staff);
            }

            ShowListWithData(staffList);
        }

        private void ShowListWithData(List<Staff> staffList)
        {
            // Every existing card is hidden first, so cards left from a longer earlier list stay
            // hidden.
            foreach (Transform item in mTableGrid.transform)
            {
                item.gameObject.SetActive(false);
            }

            mTransforms.Clear();
            for (int i = 0; i < staffList.Count; i++)
            {
                Staff staff = staffList[i];

                GameObject theItemObj;
                // Cards are reused by looking them up by list position i, and new cards are named by
                // i in both modes.
                Transform theTransform = GameUtility.FindDeepChild(mTableGrid, i + "");
                if (theTransform != null)
                {
                    theTransform.gameObject.SetActive(true);
                    theItemObj = theTransform.gameObject;
                }
                else
                {
                    theItemObj = GameCommon.Instantiate(mTableGrid, mItemObj);
                    theItemObj.name = i + "";
                    theItemObj.SetActive(true);
                }
                // mTransforms follows the order of staffList, which OnCenter and the paging
                // buttons rely on.
                mTransforms.Add(theItemObj.transform);

                UILabel uiName = GameUtility.FindDeepChild<UILabel>(theItemObj, "name");
                UILabel uiDesign = GameUtility.FindDeepChild<UILabel>(theItemObj, "design/Label");
                UILabel uiSkill = GameUtility.FindDeepChild<UILabel>(theItemObj, "skill/Label");
                UILabel uiLevel = GameUtility.FindDeepChild<UILabel>(theItemObj, "Table/exp/value");
                UILabel uiSpeed = GameUtility.FindDeepChild<UILabel>(theItemObj, "Table/speed/value");
                UILabel uiResearch = GameUtility.FindDeepChild<UILabel>(theItemObj, "Table/research/value");
                UILabel uiLoyal = GameUtility.FindDeepChild<UILabel>(theItemObj, "Table/loyal/value");
                UILabel uiSalary = GameUtility.FindDeepChild<UILabel>(theItemObj, "Table/money/value");
                GameObject okBtn = GameUtility.FindDeepChild(theItemObj, "OKBtn").gameObject;
                UISprite bar = GameUtility.FindDeepChild<UISprite>(theItemObj, "progress/Sprite");

                GameObject uiTrain = GameUtility.FindDeepChild(theItemObj, "trainbtn").gameObject;
                GameObject uiFire = GameUtility.FindDeepChild(theItemObj, "firebtn").gameObject;

                uiName.text = staff.name;
                uiDesign.text = staff.design + "";
                uiSkill.text = staff.skill + "";
                uiLevel.text = "Lv " + staff.level;
                uiSpeed.text = staff.speed + "";
                uiResearch.text = staff.research + "";
                uiLoyal.text = staff.loyal + "";
                uiSalary.text = GameCommon.GetGoldString(staff.salary, true);
                // The bar shows design's share of design plus skill; design 30 and skill 10 give
                // 0.75, and both zero gives NaN.
                float amount = (float)staff.design / (staff.design + staff.skill);
                bar.fillAmount = amount;

                if (isHireMode)
                {
                    okBtn.SetActive(true);

                    // The ButtonData is added only once per card, but obj is replaced on every
                    // showing with the current candidate.
                    ButtonData okBtnData = okBtn.GetComponent<ButtonData>();
                    if (okBtnData == null)
                    {
                        okBtnData = okBtn.AddComponent<ButtonData>();
                    }
                    okBtnData.obj = staff;
                    GameCommon.SetButtonEnable(okBtn, true);

                    // Handlers are reassigned on every showing because the same card can switch
                    // between hire mode and list mode.
                    UIEventListener.Get(okBtn).onClick = OnClickBtn;

                    uiTrain.SetActive(false);
                    uiFire.SetActive(false);
                }
                else
                {
                    uiTrain.SetActive(true);
                    uiFire.SetActive(true);

                    okBtn.SetActive(false);

                    UIEventListener.Get(uiFire).onClick = OnClickBtn;
                    UIEventListener.Get(uiTrain).onClick = OnClickBtn;

                    ButtonData trainBtnData = uiTrain.GetComponent<ButtonData>();
                    if (trainBtnData == null)
                    {
                        trainBtnData = uiTrain.AddComponent<ButtonData>();
                    }
                    // The train handler finds the staff member from the card name, not from this
                    // obj.
                    trainBtnData.obj = staff;
                }
            }

            // After the layout pass the first card is centred, which sets the page label through
            // OnCenter; an empty list clears the label.
            if (mTransforms.Count > 0)
            {
                mTableGrid.GetComponent<UITable>().Reposition();
                mCenterController.CenterOn(mTransforms[0]);
            }
            else
            {
                GameCommon.SetUIText(mBtnCenter, string.Empty);
            }

            // Scrolls the view back to its start so a previous scroll offset does not carry over.
            mTableGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }

    }
}
