/*
 * Grants the pending ad reward selected by GameLogic.Instance.mRewardType, then resets it to 0 so
 * a repeat call grants nothing; values other than 1 and 2 are ignored.
 */
using UnityEngine;

public class AdReward : MonoBehaviour
{
	public void Reward()
	{
		GameLogic.Log ("fu AdReward reward " + GameLogic.Instance.mRewardType);
		if (GameLogic.Instance.mRewardType == 1) {
			GameLogic.Instance.AddGold (100000L, TableManager.GetString ("ad_reward"));
			GameLogic.ShowToast (TableManager.GetString ("ad_reward"));
			GameLogic.Instance.mRewardType = 0;
		} else if (GameLogic.Instance.mRewardType == 2) {
			UIMainMenu.Instance.CreateBubble (3, 30);
			GameLogic.ShowToast (TableManager.GetString ("ad_reward"));
			GameLogic.Instance.mRewardType = 0;
		}
	}
}
