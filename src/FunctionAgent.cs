/*
 * Component exposing a public ShowBrokenUp method on its object.
 */
using UnityEngine;

public class FunctionAgent: MonoBehaviour
{
	public void ShowBrokenUp()
	{
		
	}
}
