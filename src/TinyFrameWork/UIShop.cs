/*
 * Runs the shop window. Fan packs, the next office upgrade, hiring staff, two rewarded-video
 * buttons and a restore button all go through OnClickBtn, which dispatches on the name of the
 * clicked button's parent. InitWindowOnAwake wires the buttons and builds the SellItem offers.
 * ShowWindow plays the opening tween and uses SetSellItem to write the offer for the player's
 * level into the shop2 slot; OnClickBtn later reads the ButtonData tag and cost that SetSellItem
 * stores. Every hide also calls GameLogic.CheckBroken.
 */
using UnityEngine;

namespace TinyFrameWork
{
    /// <summary>
    /// One offer for a shop slot. tag selects the effect in OnClickBtn and cost is the gold
    /// charged. spriteName and sellInfo fill the icon and text, and btnName, when not empty,
    /// replaces the button label.
    /// </summary>
    public class SellItem
    {
        public string tag;
        public string spriteName;
        public string sellInfo;
        public long cost;
        public string btnName;
    }

    public class UIShop : UIBaseWindow
    {
        /// <summary>
        /// Optional opening animation, replayed from the start on every ShowWindow.
        /// </summary>
        TweenScale twScale;

        #region UI callback.
        
        private GameObject mShopItem0;
        private GameObject mShopItem1;
        private GameObject mShopItem2;

        /// <summary>
        /// Offers for the shop2 slot. sellRoom1 to sellRoom5 carry the tags room2 to room6, and
        /// sellFans2 is offered at level 5.
        /// </summary>
        SellItem sellFans2;
        SellItem sellRoom1;
        SellItem sellRoom2;
        SellItem sellRoom3;
        SellItem sellRoom4;
        SellItem sellRoom5;

        private void OnClickBtn(GameObject go)
        {
            if (go.name == "closebtn")
            {
                UIManager.GetInstance().HideWindow(windowID);
            }
            else if (go.transform.parent.name == "shop0" ||
                     go.transform.parent.name == "shop1" ||
                     go.transform.parent.name == "shop2")
            {
                // Cost and effect come from the button's ButtonData. SetSellItem writes it only
                // for shop2, so shop0 and shop1 use whatever ButtonData their buttons already
                // hold.
                ButtonData data = go.GetComponent<ButtonData>();

                long cost = data.lNum;
                // If the gold check fails, nothing is charged and the window stays open.
                if (!GameLogic.Instance.CheckGold(cost)) return;

                UIManager.GetInstance().HideWindow(windowID);
                GameLogic.Instance.AddGold(-cost, TableManager.GetString("shop"));

                // Fan tags add fixed counts. Room tags map room2..room6 to level 1..5, one above
                // the level whose ShowWindow branch offered them: level 0 offers room2, which
                // leads to ChangeLevelAnim(1).
                if (data.tag == "fan0")
                {
                    GameLogic.Instance.AddFans(200);
                }
                else if (data.tag == "fan1")
                {
                    GameLogic.Instance.AddFans(555);
                }
                else if (data.tag == "fan2")
                {
                    GameLogic.Instance.AddFans(2500);
                }
                else if (data.tag == "room2")
                {
                    LevelManager.Instance.ChangeLevelAnim(1);
                }
                else if (data.tag == "room3")
                {
                    LevelManager.Instance.ChangeLevelAnim(2);
                }
                else if (data.tag == "room4")
                {
                    LevelManager.Instance.ChangeLevelAnim(3);
                }
                else if (data.tag == "room5")
                {
                    LevelManager.Instance.ChangeLevelAnim(4);
                }
                else if (data.tag == "room6")
                {
                    LevelManager.Instance.ChangeLevelAnim(5);
                }
            }
            else if (go.transform.parent.name == "shop3")
            {
                // Hiring has a fixed price of 8,000,000 and does not use ButtonData.
                long costGold = 8000000;

                if (GameLogic.Instance.CheckStaffFull()) return;
                if (!GameLogic.Instance.CheckGold(costGold)) return;

                Staff staff = GameLogic.Instance.BuyStaff();

                // 分配位置
                int index = 0;
                // Picks the lowest seat index from 0 to 5 that no existing staff member holds. For
                // example, with seats 0, 1 and 3 taken it stops at 2. If all six are taken, the
                // loop ends with index 6.
                for (index = 0; index < 6; index++)
                {
                    bool beUsed = false;
                    for (int i = 0; i < PlayerData.Instance.mStaffs.Count; i++)
                    {
                        if (PlayerData.Instance.mStaffs[i].index == index)
                        {
                            beUsed = true;
                            break;
                        }
                    }

                    if (!beUsed) break;
                }

                staff.index = index;
                PlayerData.Instance.mStaffs.Add(staff);
                UIManager.GetInstance().HideWindow(windowID);
                GameLogic.Instance.AddGold(-costGold, TableManager.GetString("shop"));

                // Runs after the new staff member is in mStaffs, so the refresh includes them.
                PlayerController.Instance.RefreshStaffPosition();
            }
            else if (go.transform.parent.name == "ad1")
            {
                GameLogic.Instance.showRewardedVideo1();
            }
            else if (go.transform.parent.name == "ad2")
            {
                GameLogic.Instance.showRewardedVideo2();
            }
            else if ("restore" == go.transform.parent.name)
            {
                // The restore button only writes a log line.
                GameLogic.Log("restore buy");
            }
        }

        #endregion // UI Callback

        #region override

        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_Shop;
            preWindowID = WindowID.WindowID_Invaild;
            base.InitWindowOnAwake();
            windowData.colliderMode = UIWindowColliderMode.WithBg;
            windowData.showMode = UIWindowShowMode.DoNothing;

            twScale = gameObject.GetComponent<TweenScale>();

            GameObject btnClose = GameUtility.FindDeepChild(gameObject, "dialog/closebtn").gameObject;
            UIEventListener.Get(btnClose).onClick = OnClickBtn;

            GameObject goGrid = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table").gameObject;
            // Every entry under the table gets its selectThemeBtn wired to OnClickBtn. OnClickBtn
            // then checks that button's immediate parent name, so shop0..shop3, ad1, ad2 and
            // restore match only when the button sits directly under its entry.
            for (int i = 0; i < goGrid.transform.childCount; i++)
            {
                GameObject go = goGrid.transform.GetChild(i).gameObject;
                GameObject selectThemeBtn = GameUtility.FindDeepChild(go, "selectThemeBtn").gameObject;
                UIEventListener.Get(selectThemeBtn).onClick = OnClickBtn;
            }

            mShopItem0 = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/shop0").gameObject;
            mShopItem1 = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/shop1").gameObject;
            mShopItem2 = GameUtility.FindDeepChild(gameObject, "content/scrollview/Table/shop2").gameObject;

            // Each price appears twice, as the charged cost and as the btnName text, so changing
            // one means changing the other.
            sellFans2 = new SellItem
            {
                tag = "fan2",
                spriteName = "fans",
                sellInfo = TableManager.GetString("fans") + " X2500",
                cost = 200000,
                btnName = GameCommon.GetGoldString(200000, true)
            };
            sellRoom1 = new SellItem
            {
                tag = "room2",
                spriteName = "room2",
                sellInfo = TableManager.GetString("office2"),
                cost = 200000,
                btnName = GameCommon.GetGoldString(200000, true)
            };
            sellRoom2 = new SellItem
            {
                tag = "room3",
                spriteName = "room3",
                sellInfo = TableManager.GetString("office3"),
                cost = 2000000,
                btnName = GameCommon.GetGoldString(2000000, true)
            };
            sellRoom3 = new SellItem
            {
                tag = "room4",
                spriteName = "room4",
                sellInfo = TableManager.GetString("office4"),
                cost = 8000000,
                btnName = GameCommon.GetGoldString(8000000, true)
            };
            sellRoom4 = new SellItem
            {
                tag = "room5",
                spriteName = "room5",
                sellInfo = TableManager.GetString("office5"),
                cost = 20000000,
                btnName = GameCommon.GetGoldString(20000000, true)
            };
            sellRoom5 = new SellItem
            {
                tag = "room6",
                spriteName = "room6",
                sellInfo = TableManager.GetString("office6"),
                cost = 80000000,
                btnName = GameCommon.GetGoldString(80000000, true)
            };
        }

        public override void ShowWindow()
        {
            // The object is activated directly here instead of through base.ShowWindow.
            NGUITools.SetActive(gameObject, true);
            if (twScale != null)
            {
                twScale.ResetToBeginning();
                twScale.PlayForward();
            }

            // 当前level 显示下一级要购买的物品。
            if (PlayerData.Instance.level == 0)
            {
                // The shop2 slot offers the next office for levels 0 to 4 and fans at level 5. Any
                // other level leaves the slot as it was last set.
                SetSellItem(mShopItem2, sellRoom1);
            }
            else if (PlayerData.Instance.level == 1)
            {
                SetSellItem(mShopItem2, sellRoom2);
            }
            else if (PlayerData.Instance.level == 2)
            {
                SetSellItem(mShopItem2, sellRoom3);
            }
            else if (PlayerData.Instance.level == 3)
            {
                SetSellItem(mShopItem2, sellRoom4);
            }
            else if (PlayerData.Instance.level == 4)
            {
                SetSellItem(mShopItem2, sellRoom5);
            }
            else if (PlayerData.Instance.level == 5)
            {
                SetSellItem(mShopItem2, sellFans2);
            }
        }

        public override void HideWindow(System.Action action = null)
        {
            base.HideWindow(action);

            // During a purchase this runs before the gold is deducted, because OnClickBtn hides
            // the window first.
            GameLogic.Instance.CheckBroken();
        }

        #endregion // Override

        void SetSellItem(GameObject go, SellItem sellitem)
        {
            UISprite icon = GameUtility.FindDeepChild<UISprite>(go, "image");
            UILabel lbInfo = GameUtility.FindDeepChild<UILabel>(go, "num");
            GameObject btnBuy = GameUtility.FindDeepChild(go, "selectThemeBtn").gameObject;
            icon.spriteName = sellitem.spriteName;
            lbInfo.text = sellitem.sellInfo;
            // An empty btnName keeps the button's current label.
            if (!string.IsNullOrEmpty(sellitem.btnName))
            {
                GameCommon.SetUIText(btnBuy, sellitem.btnName);
            }

            ButtonData btnData = btnBuy.GetComponent<ButtonData>();
            // ButtonData is added on first use, so OnClickBtn can always read a tag and cost from
            // the shop2 button.
            if (btnData == null) btnData = btnBuy.AddComponent<ButtonData>();
            btnData.tag = sellitem.tag;
            btnData.lNum = sellitem.cost;
        }
    }

}
