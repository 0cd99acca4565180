/*
 * Switches between six office levels under the "level" object. Awake gives each level's bg child a
 * fade-in and a fade-out alpha tween. ChangeLevelAnim cross-fades from the level stored in
 * PlayerData to a new one, and ChangeLevelDirect switches at once. Both paths write the new level
 * into PlayerData before PlayerController refreshes seats and the name, because those lookups
 * build child paths from that field.
 */
using UnityEngine ;
using System.Collections ;
using System.Collections.Generic ;

using TinyFrameWork;

public class LevelManager : MonoBehaviour
{

	private static LevelManager _instance;
	
	public static LevelManager Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(LevelManager)) as LevelManager;
			}
			if (_instance == null) {
				string name = "level";
				GameObject obj = GameObject.Find (name);
				if (obj == null) {
					obj = new GameObject (name);
					_instance = obj.AddComponent<LevelManager> ();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Indexed by level number 0 to 5, and each entry is the bg child of levelN. Both tween arrays
	/// share this index.
	/// </summary>
	private GameObject[] mGoLevels = new GameObject[6];
	
	private TweenAlpha[] mTweenAlphaShow = new TweenAlpha[6];
	
	private TweenAlpha[] mTweenAlphaHide = new TweenAlpha[6];
	
	void Awake ()
	{
		for (int i = 0; i < mGoLevels.Length; i++) {
			mGoLevels [i] = GameUtility.FindDeepChild (this.gameObject, "level" + i + "/bg").gameObject;
			TweenAlpha ta = mGoLevels [i].AddComponent<TweenAlpha> ();
			ta.from = 0;
			ta.to = 1;
			ta.duration = 2;
            mTweenAlphaShow[i] = ta;
			ta.enabled = false;
			
			TweenAlpha taHide = mGoLevels [i].AddComponent<TweenAlpha> ();
			taHide.from = 1;
			taHide.to = 0;
			taHide.duration = 0.2f;
            mTweenAlphaHide[i] = taHide;
			taHide.enabled = false;
			
			// When the fade-out finishes, the whole levelN parent is deactivated.
			EventDelegate.Add (taHide.onFinished, () => {
				taHide.transform.parent.gameObject.SetActive (false);
			});
			
		}
	}

	public void ChangeLevelAnim (int newLevel)
	{
		// Read before PlayerData.level is overwritten below, so the previous level's bg is the one
		// that fades out.
		int oldLevel = PlayerData.Instance.level;
		if (oldLevel == newLevel) {
			return;
		}
		
		// An earlier fade-out may have deactivated this parent, so it is reactivated before fading
		// in.
		if (!mGoLevels [newLevel].transform.parent.gameObject.activeSelf) {
			mGoLevels [newLevel].transform.parent.gameObject.SetActive (true);
		}
		
		TweenAlpha show = mTweenAlphaShow [newLevel];
		show.ResetToBeginning ();
		show.PlayForward ();
		
		if (!mGoLevels [oldLevel].activeSelf) {
			mGoLevels [oldLevel].SetActive (true);
		}
		TweenAlpha hide = mTweenAlphaHide [oldLevel];
		hide.ResetToBeginning ();
		hide.PlayForward ();
		
		PlayerData.Instance.level = newLevel;
		
		PlayerController.Instance.RefreshStaffPosition ();
		PlayerController.Instance.SetGamePlayerName ();
		
		StartCoroutine (ShowWelcomeMsg ());
	}
	
	private IEnumerator ShowWelcomeMsg ()
	{
		// The welcome box appears three seconds after the switch. Its button closes it and opens a
		// second box with the hire hint.
		yield return new WaitForSeconds (3);
		UIManager.GetInstance ().ShowMessageBox (
            TableManager.GetString("newoffice"),
            TableManager.GetString("welcomenewoffice"),
            TableManager.GetString("ok"),
            (GameObject go) =>
            {
                UIManager.GetInstance().CloseMessageBox(null);
                UIManager.GetInstance().ShowMessageBox(TableManager.GetString("newoffice"), 
                                        TableManager.GetString("hirehint"));
            });
    }
	
	public void ChangeLevelDirect (int newLevel)
	{
		for (int i = 0; i < mGoLevels.Length; i++) {
			if (i == newLevel) {
				mGoLevels [i].transform.parent.gameObject.SetActive (true);
			} else {
				mGoLevels [i].transform.parent.gameObject.SetActive (false);
			}
		}
		
		PlayerData.Instance.level = newLevel;
		
		PlayerController.Instance.RefreshStaffPosition ();
		
		PlayerController.Instance.SetGamePlayerName ();
	}
	
}
