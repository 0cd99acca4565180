/*
 * Bridges to native store functions and handles the store's replies in private methods that take
 * the result as a string. These hide the loading indicator and show a localized toast. A
 * successful purchase message is a product ID: each cash ID adds gold, each point ID creates a
 * bubble, and the remove ID or a restore of it stores 1 under the "ad" PlayerPrefs key.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class AppStore : MonoBehaviour {
	/// <summary>
	/// "__Internal" binds these to functions linked into the app binary itself, so the calls only
	/// resolve in a native build that includes them.
	/// </summary>
	[DllImport("__Internal")]
	public static extern bool CanPurchase();

	[DllImport("__Internal")]
	public static extern void BuySomething(string PID,string ObjName,string FunName,string ValName);

	[DllImport("__Internal")]
	public static extern void RestoreBuy();

	private void GoOn()
	{
		GameLogic.Instance.HideLoading ();
	}
	
	private void GoOnSuccess()
	{
		GameLogic.Instance.HideLoading ();
		GameLogic.ShowToast (TableManager.GetString ("buy_success"));
	}
	
	/// <summary>
	/// A numeric message picks a code-specific text key, so "2" looks up "buy_fail2"; any other
	/// message falls back to the generic "buy_fail" key.
	/// </summary>
	private void GoOnFail(string msg)
	{
		GameLogic.Instance.HideLoading ();
		int code = 1;
		if (int.TryParse (msg, out code)) {
			GameLogic.ShowToast (TableManager.GetString ("buy_fail" + code));
		} else {
			GameLogic.ShowToast (TableManager.GetString ("buy_fail"));
		}
	}
	
	private void GoOnRestore(string msg)
	{
		GameLogic.Instance.HideLoading ();
		GameLogic.ShowToast (TableManager.GetString ("buy_restore"));
		GameLogic.Log ("GoOnRestore " + msg);
		// Only a restore of the remove product sets the flag; other restored IDs show the toast
		// without changing saved state.
		if (msg == "com.rentato.game.remove") {
			PlayerPrefs.SetInt ("ad", 1);
		}
	}
	
	private void ShowProduct(string msg)
	{
		GameLogic.Log ("ShowProduct " + msg);
	}
	
	private void CheckNet()
	{
		GameLogic.Instance.HideLoading ();
		GameLogic.ShowToast (TableManager.GetString ("buy_fail"));
	}
	
	/// <summary>
	/// Unknown product IDs fall through every branch, leaving only the log entry and the hidden
	/// loading indicator.
	/// </summary>
	private void BuySuccess(string msg)
	{
		GameLogic.Log ("BuySuccess " + msg);
		GameLogic.Instance.HideLoading ();
		if (msg == "com.rentato.game.cash2") {
			// 5 * 1000000L gives 5,000,000 gold, which the toast shows as "5M"; the other cash
			// tiers follow the same pattern.
			long buyGold = 5*1000000L;
			string tips = string.Format (TableManager.GetString ("buy_cash"), "5M");
			GameLogic.Instance.AddGold (buyGold, TableManager.GetString ("buy_success"));
			GameLogic.ShowToast (tips);
		} else if (msg == "com.rentato.game.cash3") {
			long buyGold = 12*1000000L;
			string tips = string.Format (TableManager.GetString ("buy_cash"), "12M");
			GameLogic.Instance.AddGold (buyGold, TableManager.GetString ("buy_success"));
			GameLogic.ShowToast (tips);
		} else if (msg == "com.rentato.game.cash4") {
			long buyGold = 65*1000000L;
			string tips = string.Format (TableManager.GetString ("buy_cash"), "65M");
			GameLogic.Instance.AddGold (buyGold, TableManager.GetString ("buy_success"));
			GameLogic.ShowToast (tips);
		} else if (msg == "com.rentato.game.point2") {
			// This tier creates the bubble only, while the 1200 and 6500 tiers also pass the same
			// number to AddGold as gold.
			int buyScore = 500;
			string tips = string.Format ( TableManager.GetString ("buy_point"), "500");
			UIMainMenu.Instance.CreateBubble (3, buyScore);
			GameLogic.ShowToast (tips);
		} else if (msg == "com.rentato.game.point3") {
			int buyScore = 1200;
			string tips = string.Format ( TableManager.GetString ("buy_point"), "1200");
			UIMainMenu.Instance.CreateBubble (3, buyScore);
			GameLogic.Instance.AddGold (buyScore, TableManager.GetString ("buy_success"));
			GameLogic.ShowToast (tips);
		} else if (msg == "com.rentato.game.point4") { 
			int buyScore = 6500;
			string tips = string.Format ( TableManager.GetString ("buy_point"), "6500");
			UIMainMenu.Instance.CreateBubble (3, buyScore);
			GameLogic.Instance.AddGold (buyScore, TableManager.GetString ("buy_success"));
			GameLogic.ShowToast (tips);
		} else if (msg == "com.rentato.game.remove") {
			PlayerPrefs.SetInt ("ad", 1);
		}
	}

}
