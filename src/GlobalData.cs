/*
 * Holds the simulated company ranking as a lazily created singleton persisted as JSON. Instance
 * first tries to restore it from the GlobalData player pref and builds a new one only when that
 * yields nothing. The constructor then seeds the companies from mRankConfig in the current
 * language, and SaveGameData writes the instance back under the same key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class GlobalData
{
    public List<Company> mRankCompany = new List<Company>(); //记录模拟排行榜上的公司数据
	public int mLastRefreshRankHour = -3;
	public int mLastRefreshRankDay  = -3;
    public GlobalData()
    {
        if (mRankCompany.Count == 0)
        {
            // Each row of mRankConfig becomes one company, named from cn_name or en_name by the
            // saved or system language. Its cash is parsed as a long, which throws on a
            // non-numeric cell.
            List<string> keys = Helpers.GetRowKeys(TableManager.Instance.mRankConfig);
            for (int i = 0; i < keys.Count; i++)
            {
                string name = null;
                if (GameLogic.isChineseLanguage())
                {
                    name = TableManager.Instance.mRankConfig[keys[i]]["cn_name"];
                }
                else
                {
                    name = TableManager.Instance.mRankConfig[keys[i]]["en_name"];
                }
                Company c = new Company()
                {
                    name = name,
                    cash = long.Parse(TableManager.Instance.mRankConfig[keys[i]]["cash"])
                };
                mRankCompany.Add(c);
            }
        }
    }
    private static GlobalData _instance = null;
    public static GlobalData Instance
    {
        get {
            if (_instance == null)
            {
                LoadGameData();
                if (_instance==null) {
                    _instance = new GlobalData();
                }
                                
            }
            return _instance;
        }
       
    }

    public static void SaveGameData()
    {
        GlobalData p = _instance;
        string jsonString = JsonUtility.ToJson(p);
        PlayerPrefs.SetString("GlobalData", jsonString);
    }
    public static void LoadGameData()
    {
        string jsonString = PlayerPrefs.GetString("GlobalData", null);
        if (jsonString != null)
        {
           GlobalData p = JsonUtility.FromJson<GlobalData>(jsonString);
            // A null result leaves _instance unset, so Instance falls back to a freshly seeded
            // ranking.
            if (p!=null) {
                _instance = p;
            }
            
        }
    }

}
