/*
 * Static helpers for a Unity scene built with NGUI widgets, plus plain data classes. Most UI
 * helpers first find a child by name with a depth-first walk from a given root, then act on a
 * UILabel or UIButton on that object or, failing that, on one of its children. Prefab helpers load
 * from Resources, clone, and reattach the clone under a parent with its local transform reset.
 * Other helpers map world points into a fixed 1280x800 UI space, format gold amounts with K or M
 * units and NGUI color tags, and draw random numbers.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameCommon : MonoBehaviour
{
	/// <summary>
	/// Unit suffixes indexed by how many times GetGoldString divides by 1000; the last entry is
	/// also the ceiling, so billions still print with "M".
	/// </summary>
	private static string[] goldUnit = new string[]{"K", "M"};
	/// <summary>
	/// Reference UI size that WorldToScreenPoint scales real screen pixels into.
	/// </summary>
	private static Vector2 mViewPort = new Vector2(1280, 800);

	void Start () {
	
	}
	

	void Update () {
	
	}


	/// <summary>
	/// Pre-order depth-first search: each child is compared before its own subtree is searched, so
	/// the first match in hierarchy order wins; parentObj itself is never compared, and a null
	/// parent gives null.
	/// </summary>
	public static GameObject FindObject (GameObject parentObj, string name) {
		if(parentObj == null){
			return null;
		}
		
		foreach (Transform t in parentObj.transform) {
			string objname = t.gameObject.name;
			if(objname == name){
				return t.gameObject;
			}
			GameObject obj = FindObject (t.gameObject, name);
			
			if(obj != null){
				return obj;
			}
		}
		return null;
	}

	/// <summary>
	/// Gives null both when no object has that name and when the found object lacks a T component.
	/// </summary>
	public static T FindComponent<T> (GameObject parentObj, string name) where T : Component {
		GameObject obj = FindObject (parentObj, name);
		
		if(obj != null){
			return obj.GetComponent<T>();
		}
		return null;
    }
	
	public static GameObject FindUI(string windowName){
		// GameObject.Find only returns active objects, so this gives null while the UI root is
		// inactive.
		GameObject goRoot = GameObject.Find ("UI Root");
		
		if(goRoot != null){
			return FindObject(goRoot, windowName);
		}
		return null;
	}

	/// <summary>
	/// Returns true only when a label was found and written; SetDirty is called after the text
	/// change so the label refreshes.
	/// </summary>
	public static bool SetUIText(GameObject windowObj, string targetName, string text) {
		GameObject obj = FindObject (windowObj, targetName);
		if(obj != null){
			UILabel obj_uilab = obj.GetComponent<UILabel> ();
			if(obj_uilab == null){
				obj_uilab = obj.GetComponentInChildren<UILabel> ();
			}
			if(obj_uilab != null){
				obj_uilab.text = text;
                obj_uilab.SetDirty();
                return true;					
			}
				
		}
		return false;
	}

    /// <summary>
    /// Same label fallback as above, but acts on obj directly with no name search.
    /// </summary>
    public static bool SetUIText(GameObject obj, string text)
    {
        if (obj != null)
        {
            UILabel obj_uilab = obj.GetComponent<UILabel>();
            if (obj_uilab == null)
            {
                obj_uilab = obj.GetComponentInChildren<UILabel>();
            }
            if (obj_uilab != null)
            {
                obj_uilab.text = text;
                obj_uilab.SetDirty();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Null means either a null obj or no UILabel on it or its children, so callers cannot tell an
    /// empty label from a missing one by null alone.
    /// </summary>
    public static string GetUIText(GameObject obj)
    {
        if (obj != null)
        {
            UILabel obj_uilab = obj.GetComponent<UILabel>();
            if (obj_uilab == null)
            {
                obj_uilab = obj.GetComponentInChildren<UILabel>();
            }
            if (obj_uilab != null)
            {
                return obj_uilab.text;
            }
        }
        return null;
    }

    /// <summary>
    /// Each name is searched separately from winObj, and names that are not found are skipped
    /// silently.
    /// </summary>
    public static void SetUIVisible(GameObject winObj, bool visible, params string[] uiName)
    {
        for (int i = 0; i < uiName.Length; i++)
        {
            GameObject targetUI = GameCommon.FindObject(winObj, uiName[i]);
            if (targetUI != null)
            {
                targetUI.SetActive(visible);
            }
        }
    }
    

    /// <summary>
    /// Finds the button the same way as the label helpers; returns false when obj is null or has no
    /// UIButton.
    /// </summary>
    public static bool SetButtonEnable(GameObject obj, bool enable)
    {
        if (obj != null)
        {
            UIButton btn = obj.GetComponent<UIButton>();
            if (btn == null)
            {
                btn = obj.GetComponentInChildren<UIButton>();
            }
            if (btn != null)
            {
                btn.isEnabled = enable;
                return true;
            }
        }
        return false;
    }

    public static bool SetButtonColor(GameObject obj, Color color)
    {
        if (obj != null)
        {
            UIButton btn = obj.GetComponent<UIButton>();
            if (btn == null)
            {
                btn = obj.GetComponentInChildren<UIButton>();
            }
            if (btn != null)
            {
                btn.defaultColor = color;
                return true;
            }
        }
        return false;
    }

    public static GameObject LoadPrefabs(string prefabsName)
    {
        // Paths are relative to a Resources folder; the cast yields null if the asset is missing
        // or is not a GameObject.
        return Load("prefabs/" + prefabsName);
    }

    public static GameObject Load(string path)
    {
        return Resources.Load(path) as GameObject;
    }

    public static GameObject LoadAndInstantiatePrefabs(GameObject parent, string prefabsName)
    {
        Object prefabsTmp = LoadPrefabs(prefabsName);
		GameObject resultObj = null;
        if (prefabsTmp != null)
        {
            // A one-argument call, so this is the inherited Object.Instantiate, not the
            // two-argument overload below.
            resultObj = Instantiate(prefabsTmp) as GameObject;
            if (resultObj != null && parent != null)
            {
                // Reparenting keeps the world transform, so the local values are reset afterwards
                // to put the clone at the parent's origin with no rotation and unit scale; with a
                // null parent the clone keeps the prefab's transform.
                resultObj.transform.parent = parent.transform;
                resultObj.transform.position = Vector3.zero;
                resultObj.transform.localPosition = Vector3.zero;
                resultObj.transform.localRotation = Quaternion.identity;
                resultObj.transform.localScale = Vector3.one;
            }
        }
		return resultObj;
    }

    public static GameObject Instantiate(GameObject parent,GameObject obj){
		GameObject resultObj = Object.Instantiate(obj);
        if (resultObj != null && parent != null)
        {
            resultObj.transform.parent = parent.transform;
            resultObj.transform.position = Vector3.zero;
            resultObj.transform.localPosition = Vector3.zero;
            resultObj.transform.localRotation = Quaternion.identity;
            resultObj.transform.localScale = Vector3.one;
        }
		return resultObj;
	}

    public static Vector3 WorldToScreenPoint(Vector3 position)
    {
        // Needs a camera tagged MainCamera; depth is dropped since the result is a flat UI
        // position.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(position);
        screenPos.z = 0;
        // Maps pixels to the 1280-wide space centred on zero, e.g. on a 1920-wide screen x=960
        // gives 960/1920*1280-640 = 0, and x=1920 gives 640.
        screenPos.x = screenPos.x / Screen.width * mViewPort.x - mViewPort.x / 2;
        screenPos.y = screenPos.y / Screen.height * mViewPort.y - mViewPort.y / 2;
        return screenPos;
    }

    /// <summary>
    /// Values between -999 and 999 other than zero print unscaled; everything else, zero included,
    /// gets a unit, so zero becomes "0K".
    /// </summary>
    public static string GetGoldString(long gold, bool ignoreColor = false)
    {
        if (gold < 1000 && gold > 0)
        {
            if (ignoreColor)
            {
                return gold.ToString() + string.Empty;
            }
            // NGUI color markup: the hex tag colors the text and "[-]" closes it; green for gains,
            // red for losses.
            return "[2aa516]" + gold.ToString() + "[-]";
        }
        if (gold < 0 && gold > (-1000))
        {
            if (ignoreColor)
            {
                return gold.ToString() + string.Empty;
            }
            return "[ff0e0e]" + gold.ToString() + "[-]";
        }
        float fK = 1000;
        float turnGold = Mathf.Abs(gold) / fK;
        int unitindex = 0;
        // Divides again only while at least 1000 remains. For 1500, 1.5 stays under 1000, so
        // "1.5K". For 2500000, 2500 is divided once more and the loop stops at the last unit,
        // giving "2.5M".
        for (unitindex = 0; unitindex < goldUnit.Length - 1; unitindex++)
        {
            int units = ((int)turnGold) / ((int)fK);
            if (units <= 0)
            {
                break;
            }
            turnGold /= fK;
        }

        string goldStr = turnGold.ToString();
        int index = goldStr.IndexOf(".");
        if (index > 0)
        {
            // Truncates rather than rounds, keeping the dot plus at most two digits, so 1.2345
            // becomes "1.23".
            goldStr = goldStr.Substring(0, Mathf.Min(goldStr.Length, index + 3));
        }

        if (ignoreColor)
        {
            if (gold >= 0)
            {
                return goldStr + goldUnit[unitindex];
            }
            else
            {
                return "-" + goldStr + goldUnit[unitindex];
            }
        }
        if (gold >= 0)
        {
            return "[2aa516]" + goldStr + goldUnit[unitindex] + "[-]";
        }
        else
        {
            return "[ff0e0e]-" + goldStr + goldUnit[unitindex] + "[-]";
        }
    }

    /// <summary>
    /// bit counts the dot as well, so bit 3 keeps two decimals: 3.14159 becomes "3.14". This
    /// truncates, like GetGoldString.
    /// </summary>
    public static string Float2string(float value, int bit){
        string goldStr = value.ToString();
        int index = goldStr.IndexOf(".");
        if (index > 0)
        {
            goldStr = goldStr.Substring(0, Mathf.Min(goldStr.Length, index + bit));
        }
        return goldStr;
    }

    /// <summary>
    /// Picks up to cnt distinct values from start up to end, with end excluded, by removing each
    /// pick from the pool; if cnt exceeds the range size, all values are returned. The result is
    /// sorted ascending.
    /// </summary>
    public static List<int> RandomList(int cnt, int start, int end)
    {
        List<int> result = new List<int>();
        List<int> list = new List<int>();
        for (int i = start; i < end; i++)
        {
            list.Add(i);
        }
        for (int i = 0; i < cnt; i++)
        {
            if (list.Count <= 0)
            {
                break;
            }
            int index = Random.Range(0, list.Count);
            int num = list[index];
            list.RemoveAt(index);
            result.Add(num);
        }
        result.Sort();
        return result;
    }

    /// <summary>
    /// The int form of Random.Range excludes its max, so the extra jitter is -4 to 3. With origin
    /// 100, low -0.1 and up 0.2, the result is 100 plus -10 to 19 plus that jitter, never below 1.
    /// </summary>
    public static int CreateRandom(int origin, float low, float up)
    {
        int low_num = (int)(origin * low);
        int up_num = (int)(origin * up);
        return Mathf.Max(1, origin + Random.Range(low_num, up_num) + Random.Range(-4, 4));
    }

    public static int CreateRandom(float origin, float low, float up)
    {
        // The cast truncates origin toward zero before it is scaled.
        return CreateRandom((int)origin, low, up);
    }
}

/// <summary>
/// Serializable so Unity can save and show these public fields; the array initializers fix each
/// array's length when an instance is made.
/// </summary>
[System.Serializable]
public class GameInfo
{
    public int mGameIdex;
    public string mGameName;
    public string mGameTheme;
    public string mGameType;
    public string mGamePlatform;
    public long devcost;
    /// <summary>
    /// Defaults to the same count as the length of devDayEvents, but nothing in this class keeps
    /// the two in step.
    /// </summary>
    public int allDay = 28;
    public int nowDay;
    public float fitThemeAndType;
    public float fitPlatform;
    public float fitDevSetting;
    public bool isCombo;
    public float rate;
    public bool devFinish;
    public bool sellFinish;
    /// <summary>
    /// Only the seven slots are allocated; each element starts as null until assigned.
    /// </summary>
    public SellData[] selldata = new SellData[7];
    public long allSellCnt;
    public long allSellGold;
    public int allFans;
    public int bestRank;
    /// <summary>
    /// Starts at -1 rather than 0, so zero can be told apart from the default.
    /// </summary>
    public int sellday = -1;
    public int[] bubble = new int[4];
    public DayEvent[] devDayEvents = new DayEvent[28];
    public float[] pFits = new float[9];
    public int dualcnt;
    public int[] rateArrays = new int[4];
    public string sellTime = string.Empty;
    public string report = string.Empty;
}

[System.Serializable]
public class DayEvent
{
    public bool think;
    public int setting;
    public int[] state = new int[4];
}

[System.Serializable]
public class SellData
{
    public long sellcnt;
    public long sellGold;
    public int fans;
    public long gold;
    public int rank;
}

[System.Serializable]
public class Staff
{
    public int id;
    public string name;
    public int level;
    public int design;
    public int skill;
    public int research;
    public int exp;
    public int speed;
    public long salary;
    public int loyal;
    public int index;
    public int trainCnt;
}

[System.Serializable]
public class Company
{
    public string name;
    public long cash;
}

public class FunctionMsg
{
    public int time;
    public string method;
    public Object obj;
}
