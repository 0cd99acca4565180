/*
 * Loads pipe-separated text tables from Resources into nested dictionaries and serves localized
 * strings from them. InitTable reads all six tables once. It picks the English variants of three
 * tables unless the game runs in Chinese. GetString then reads the cn or en column of the string
 * table.
 */
using UnityEngine ;
using System.Collections.Generic ;
using System ;

public class TableManager
{
	private static TableManager _instance;
	
	public static TableManager Instance {
		get {
			if (_instance == null) {
				_instance = new TableManager ();
			}
			return _instance;
		}
	}

	public Dictionary<string, Dictionary<string, string>> mGameConfig = new Dictionary<string, Dictionary<string, string>> ();
	
	public Dictionary<string, Dictionary<string, string>> mStringConfig = new Dictionary<string, Dictionary<string, string>> ();

	public Dictionary<string, Dictionary<string, string>> mPlatformConfig = new Dictionary<string, Dictionary<string, string>> ();

	public Dictionary<string, Dictionary<string, string>> mDevSettingConfig = new Dictionary<string, Dictionary<string, string>> ();

	public Dictionary<string, Dictionary<string, string>> mStaffConfig = new Dictionary<string, Dictionary<string, string>> ();

	public Dictionary<string, Dictionary<string, string>> mRankConfig = new Dictionary<string, Dictionary<string, string>> ();
	
	private bool isLoad = false;
	
	public void InitTable ()
	{
		if (!isLoad) {
			string language = "_en";
			if (GameLogic.isChineseLanguage ()) {
				language = string.Empty;
			}
			isLoad = true;
			ReadTableConfig (mGameConfig, "text/gameconfig" + language);
			ReadTableConfig (mStringConfig, "text/string");
			ReadTableConfig (mPlatformConfig, "text/platform" + language);
			ReadTableConfig (mDevSettingConfig, "text/devsetting" + language);
			ReadTableConfig (mStaffConfig, "text/staff");
			ReadTableConfig (mRankConfig, "text/rank");
		}
	}

	private void ReadTableConfig (Dictionary<string, Dictionary<string, string>> mDic, string name)
	{
		TextAsset text = Resources.Load (name, typeof(TextAsset)) as TextAsset;
		// The first line holds column names. Each later line is a row whose first cell is its key
		// and whose other cells pair by position with the header. Example: header "key|cn|en" with
		// line "ok|A|B" stores row "ok" as cn→A and en→B. Trim removes a trailing carriage return,
		// and a repeated row key makes Add throw.
		string[] lines = text.text.Split ('\n');//按行分割
		
		string[] columns = lines [0].Split ("|" [0]);//得到首行
		
		for (int index = 1; index < lines.Length; index++) {
			Dictionary<string, string> row = new Dictionary<string, string> ();
			string[] cells = lines [index].Split ("|" [0]);
			for (int i = 1; i < cells.Length; i++) {
				row.Add (columns [i].Trim (), cells [i].Trim ());
			}
			mDic.Add (cells [0].Trim (), row);
		}
	}
	
	public static string GetString (string key)
	{
		
		string language = "en";
		if (GameLogic.isChineseLanguage ()) {
			language = "cn";	
		}
		
		// Returns null for an unknown key. InitTable must have run first, otherwise every key is
		// unknown.
		if (Instance.mStringConfig.ContainsKey (key)) {
			return Instance.mStringConfig [key] [language].ToString ();
		}
		return null;
	}

}
