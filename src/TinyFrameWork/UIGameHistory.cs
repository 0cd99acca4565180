/*
 * Shows the player's past games as a scrollable, centred list of cards, one per entry in
 * PlayerData.Instance.gameHistory, and lets the player buy a report for a game. Cards are created
 * lazily: awake and ShowWindow create only the two newest entries, and each time the
 * centre-on-child component settles on a card, RefreshIndicator labels the side buttons with its
 * neighbours and creates any missing cards within two places of it. A card's GameObject name is
 * its index in the history list, which is how clicks, centring and lookups find the matching
 * GameInfo. Buying a report spends gold, raises the price of the next report and relabels every
 * card's buy button.
 */
using UnityEngine;

using System.Collections.Generic;

namespace TinyFrameWork
{
    public class UIGameHistory : UIBaseWindow
    {
        /// <summary>
        /// Shares the PlayerData list itself, so reports written into entries here are stored on
        /// the player data.
        /// </summary>
        private List<GameInfo> mGameHistorys;
        private GameObject mTableGrid;
        private UITable mUITable;
        private GameObject mBtnLeft;
        private GameObject mBtnRight;
        private GameObject mBtnCenter;
        private GameObject mItemObj;
        /// <summary>
        /// The three ButtonData ids hold the history index each indicator button points at, or -1
        /// when there is no neighbour in that direction.
        /// </summary>
        private ButtonData mBtnDataLeft;
        private ButtonData mBtnDataCenter;
        private ButtonData mBtnDataRight;
        private UICenterOnChild mCenter;
        /// <summary>
        /// Price of the next report; 10000 matches what RefreshReportCost gives with no reports
        /// bought, and ShowWindow recomputes it before labelling.
        /// </summary>
        private long reportcost = 10000L;

        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_GameHistory;
            preWindowID = WindowID.WindowID_Invaild;
            base.InitWindowOnAwake();
            windowData.colliderMode = UIWindowColliderMode.WithBg;
            windowData.showMode = UIWindowShowMode.HideOther;

            GameObject closeBtn = GameUtility.FindDeepChild(gameObject, "dialog/closebtn").gameObject;
            UIEventListener.Get(closeBtn).onClick = OnClickBtn;

            mBtnLeft = GameUtility.FindDeepChild(gameObject, "content/indocator/pagebtn0").gameObject;
	        // The ButtonData components are added at runtime so OnClickBtn and RefreshIndicator
	        // can keep a target index on each button.
	        mBtnDataLeft = mBtnLeft.AddComponent<ButtonData>();
            UIEventListener.Get(mBtnLeft).onClick = OnClickBtn;

            mBtnRight = GameUtility.FindDeepChild(gameObject, "content/indocator/pagebtn2").gameObject;
	        mBtnDataRight = mBtnRight.AddComponent<ButtonData>();
            UIEventListener.Get(mBtnRight).onClick = OnClickBtn;

            mBtnCenter = GameUtility.FindDeepChild(gameObject, "content/indocator/pagebtn1").gameObject;
	        mBtnDataCenter = mBtnCenter.AddComponent<ButtonData>();

	        mGameHistorys = PlayerData.Instance.gameHistory;
            mTableGrid = GameUtility.FindDeepChild(gameObject, "content/scrollview/Grid").gameObject;
	        mUITable = mTableGrid.GetComponent<UITable>();
            mCenter = mTableGrid.GetComponent<UICenterOnChild>();
            mItemObj = GameCommon.FindObject(mTableGrid, "item");
            // Builds only the newest two entries, walking down from the end of the list: with 5
            // games i is 4 then 3, with 1 game only 0, with none the loop does not run.
            int max = mGameHistorys.Count;
	        for (int i = max - 1; i >= 0 && i > max - 3; i --)
            {
                GameInfo gameInfo = mGameHistorys[i];

                GameObject griditem = GameCommon.Instantiate(mTableGrid, mItemObj);
                griditem.SetActive(true);
		        // The card name carries the history index; OnClickBtn, OnCenter and FindDeepChild
		        // lookups parse or search by it.
		        griditem.name = i + "";

                InitItem(griditem, i, gameInfo);
            }
	        mCenter.onCenter = OnCenter;
        }

        /// <summary>
        /// Fills one card from a GameInfo and wires its buy button; i is not read here because the
        /// index already lives in the card's name.
        /// </summary>
        private void InitItem(GameObject griditem, int i, GameInfo gameInfo)
        {
            UILabel gamename = GameUtility.FindDeepChild<UILabel>(griditem, "gamename");
            UILabel gametype = GameUtility.FindDeepChild<UILabel>(griditem, "gametype");
            UILabel platformname = GameUtility.FindDeepChild<UILabel>(griditem, "platform/name");
            UISprite platform = GameUtility.FindDeepChild<UISprite>(griditem, "platform");
            UILabel sellcnt = GameUtility.FindDeepChild<UILabel>(griditem, "Table/sell/cnt");
            UILabel costcnt = GameUtility.FindDeepChild<UILabel>(griditem, "Table/cost/cnt");
            UILabel earncnt = GameUtility.FindDeepChild<UILabel>(griditem, "Table/earn/cnt");
            UILabel profitcnt = GameUtility.FindDeepChild<UILabel>(griditem, "Table/profit/cnt");
            UILabel timecnt = GameUtility.FindDeepChild<UILabel>(griditem, "Table/time/cnt");
            UILabel fanscnt = GameUtility.FindDeepChild<UILabel>(griditem, "Table/fans/cnt");
            UILabel rankcnt = GameUtility.FindDeepChild<UILabel>(griditem, "Table/rank/cnt");
            GameObject OKBtn = GameUtility.FindDeepChild(griditem, "OKBtn").gameObject;
            GameObject report = GameUtility.FindDeepChild(griditem, "report").gameObject;
            UILabel scorecnt = GameUtility.FindDeepChild<UILabel>(griditem, "platform/score/cnt");
            UIEventListener.Get(OKBtn).onClick = OnClickBtn;

            gamename.text = gameInfo.mGameName;
            gametype.text = gameInfo.mGameTheme + "/" + gameInfo.mGameType;
            platformname.text = gameInfo.mGamePlatform;
            sellcnt.text = GameCommon.GetGoldString(gameInfo.allSellCnt, false);
            earncnt.text = GameCommon.GetGoldString(gameInfo.allSellGold, false);
            // Development cost is shown negated, and profit is sales gold minus that cost, e.g.
            // 50000 earned with 20000 cost shows 30000.
            costcnt.text = GameCommon.GetGoldString(-gameInfo.devcost, false);
            profitcnt.text = GameCommon.GetGoldString(gameInfo.allSellGold - gameInfo.devcost, false);
            fanscnt.text = gameInfo.allFans + "";
            timecnt.text = gameInfo.sellTime;
            rankcnt.text = gameInfo.bestRank + "";
            scorecnt.text = GameCommon.Float2string(gameInfo.rate, 2);
            // A game that already has a report shows the report text in place of the buy button.
            if (!string.IsNullOrEmpty(gameInfo.report)) {
                OKBtn.SetActive(false);
                report.SetActive(true);
                GameCommon.SetUIText(report, gameInfo.report);
            } else {
                OKBtn.SetActive(true);
                report.SetActive(false);
            }
        }

        private void OnClickBtn(GameObject go)
        {
            if("closebtn"==go.name)
            {
                UIManager.GetInstance().HideWindow(windowID);
            }
	        else if ("pagebtn0"==go.name || "pagebtn2"==go.name) {
                ButtonData btnData = go.GetComponent<ButtonData>();
		        if(btnData && -1!=btnData.id) {
			        Transform child = GameUtility.FindDeepChild(mTableGrid, btnData.id + "");
			        if(child) {
				        mCenter.CenterOn(child);
			        }
		        }
	        }
            else if ("OKBtn" == go.name)
            {
                // The card's name gives the history index of the game being reported on.
                string name = go.transform.parent.name;
                int index = 0;
                if(int.TryParse(name, out index))
                {
                    // Stops before anything changes when gold is below the current price, so no
                    // report is made or charged.
                    if (PlayerData.Instance.gold < reportcost)
                    {
                        GameLogic.ShowToast(TableManager.GetString("not_enough_money"));
                        return;
                    }
                    GameObject reportObj = go.transform.parent.Find("report").gameObject;
                    string report = GameLogic.Instance.CreateReport(PlayerData.Instance.gameHistory[index]);
                    // The report is stored on the shared history entry, so reopening the window or
                    // recreating the card shows it instead of the buy button.
                    PlayerData.Instance.gameHistory[index].report = report;
                    GameCommon.SetUIText(reportObj, report);
                    // The report object stays hidden until the progress bar's callback fires,
                    // while its text is already set.
                    GameObject bar = ProgressBanner.Instance.ShowProgressBar(go.transform.localPosition, 1, "", () =>
                    {
                        reportObj.SetActive(true);
                    });
                    // Parenting the bar to the card keeps it with that card.
                    bar.transform.parent = go.transform.parent;
                    go.SetActive(false);
                    GameLogic.Instance.AddGold(-reportcost, TableManager.GetString("gamereport"));
                    PlayerData.Instance.gameReportCnt++;
                    // Counting the purchase first makes the new price apply to the next report,
                    // and the relabel updates every card, not just this one.
                    RefreshReportCost();
                    RefreshReportPriceBtn();
                }
            }
        }

        /// <summary>
        /// Called by the centre-on-child component; only cards named with a parseable index refresh
        /// the indicator.
        /// </summary>
        private void OnCenter(GameObject go)
        {
	        if(go == null)
		        return;

	        int i=0;
	        if(int.TryParse(go.name, out i))
            {
		        RefreshIndicator(i);
	        }
        }

        /// <summary>
        /// Higher indices are newer games, so the right button points to index-1 (older) and the
        /// left to index+1 (newer); at either end the button shows an arrow and gets id -1.
        /// </summary>
        private void RefreshIndicator(int index)
        {
	        int lastIndex = mGameHistorys.Count - 1;
            GameCommon.SetUIText(mBtnCenter, mGameHistorys[index].mGameName);
	        mBtnDataCenter.id = index;
	        if(0 == index) {
		        GameCommon.SetUIText(mBtnRight, ">");
		        mBtnDataRight.id = -1;
	        }
            else {
                GameCommon.SetUIText(mBtnRight, mGameHistorys[index - 1].mGameName);
		        mBtnDataRight.id = index - 1;
	        }

	        if(index == lastIndex) {
                GameCommon.SetUIText(mBtnLeft, "<");
		        mBtnDataLeft.id = -1;
	        }
            else {
                GameCommon.SetUIText(mBtnLeft, mGameHistorys[index + 1].mGameName);
		        mBtnDataLeft.id = index + 1;
	        }

	        // Creates missing cards up to two places on each side of the centred one, clamped to
	        // the list, e.g. index 1 of 4 games checks 0 to 3; the table is then repositioned so
	        // new cards take their place.
	        for(int i=index - 2; i <= index + 2; ++i) {
		        if(i<0)
                    continue;
                if(i>lastIndex)
                    continue;
                Transform childNode = GameUtility.FindDeepChild(mTableGrid, i + "");
                if(childNode == null) {
                    GameInfo gameInfo = mGameHistorys[i];
                    GameObject griditem = GameCommon.Instantiate(mTableGrid, mItemObj);
			        griditem.SetActive(true);
                    griditem.name = i + "";
			        InitItem(griditem, i, gameInfo);
		        }
	        }
	        mUITable.Reposition();
        }

        /// <summary>
        /// Re-reads the history so games added since awake get cards, and refreshes the report
        /// price before cards are labelled.
        /// </summary>
        public override void ShowWindow()
        {
            base.ShowWindow();
            mGameHistorys = PlayerData.Instance.gameHistory;
	        int max = mGameHistorys.Count;
	        bool bReposition = false;
            RefreshReportCost();
            Transform last = null;
            for (int i = max - 1; i >= 0 && i > max - 3; i --)
            {
                Transform child = GameUtility.FindDeepChild(mTableGrid, i+"");
		        if(child == null) {
			        bReposition = true;
			        GameInfo gameInfo = mGameHistorys[i];
			
	                GameObject griditem = GameCommon.Instantiate(mTableGrid, mItemObj);
			        griditem.SetActive(true);
			        griditem.name = i + "";
			
	                InitItem(griditem, i, gameInfo);
                    // last is set only when the newest entry's card is created in this call; the
                    // table is repositioned and centred only if some card was created.
                    if (i == max - 1) {
				        last = griditem.transform;
			        }
		        }
	        }
	
	        if(bReposition) {
		        mUITable.Reposition();
		        mCenter.CenterOn(last);
	        }
	
	        RefreshReportPriceBtn();
        }

        /// <summary>
        /// Every card's buy button gets the same price text, built from the localized format string
        /// and the current reportcost.
        /// </summary>
        private void RefreshReportPriceBtn()
        {
            for (int i = 0; i < mTableGrid.transform.childCount; ++i)
            {
                GameObject griditem = mTableGrid.transform.GetChild(i).gameObject;
                GameObject OKBtn = GameUtility.FindDeepChild(griditem, "OKBtn").gameObject;
                string strReport = TableManager.GetString("gamereportcost");
                string cost = string.Format(strReport, GameCommon.GetGoldString(reportcost, true));
                GameCommon.SetUIText(OKBtn, cost);
            }
        }

        private void RefreshReportCost()
        {
            // Each bought report adds 5000 to the price: 0 reports cost 10000, 2 reports cost
            // 20000.
            reportcost = PlayerData.Instance.gameReportCnt * 5000 + 10000;
        }
    } // end UIGameHistory
} // end TinyFrameWork
