/*
 * Singleton component that sends the Escape key to the window system and saves player data when
 * the app is paused.
 */
using UnityEngine ;

using TinyFrameWork;

public class InputManger : MonoBehaviour
{

	private static InputManger _instance;

	/// <summary>
	/// Reuses a component already in the scene, and only otherwise attaches a new one to the
	/// container object.
	/// </summary>
	public static InputManger Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(InputManger)) as InputManger;
			}
			// Adds the component to the container object, creating the object when it does not exist.
			if (_instance == null) {
				string name = "DontDestryContainer";
				GameObject obj = GameObject.Find (name);
				if (obj == null) {
					obj = new GameObject (name);
				}
				_instance = obj.AddComponent<InputManger> ();
			}
			return _instance;
		}
	}

	
	void Awake ()
	{
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape closes the showing window if there is one, and otherwise opens the exit
			// window.
			if (UIManager.GetInstance ().HasShowingWindow ()) {
				UIManager.GetInstance ().HideAndDestroyCurrentWindow ();
			} else {
				UIManager.GetInstance ().ShowWindow (WindowID.WindowID_Exit);	
			}
		}
	
	}

	void OnApplicationPause (bool pauseStatus)
	{
		if (pauseStatus) {
			// Saves only on pause, and only when no progress task is pending.
			if (!ProgressTask.Instance.HasTask ()) {
				PlayerData.SaveGameData ();
			}
		}
	}

}
