/*
 * Loads scene 0 asynchronously and fades the level1 sprite in with the load progress. The alpha
 * never drops below 0.3.
 */
using UnityEngine ;
using System.Collections ;
using System.Collections.Generic ;

public class RestartGame : MonoBehaviour
{
	
	SpriteRenderer sr;
	
	float time;
	
	AsyncOperation asyn;
	
	float alpha = 0.3f;
	
	void Start ()
	{
		sr = GameObject.Find ("level1").GetComponent<SpriteRenderer> ();
		StartCoroutine (LoadMainScene ());
	}
	
	private IEnumerator LoadMainScene ()
	{
		asyn = Application.LoadLevelAsync (0);
		yield return asyn;
	}
	
	void Update ()
	{
		if (asyn != null) {
			sr.color = new Color (1, 1, 1, Mathf.Max (asyn.progress, alpha));
		}
	}
	
}
