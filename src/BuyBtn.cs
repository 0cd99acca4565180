/*
 * Exposes an editable product ID string, IapID, on this component.
 */
using UnityEngine;

public class BuyBtn : MonoBehaviour
{
	public string IapID;

	private void OnClick()
	{
	}
}
