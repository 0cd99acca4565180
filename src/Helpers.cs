/*
 * Extension methods that read a nested string dictionary as a table. The outer keys are row names
 * and the inner keys of a row are column names. Positional lookups turn an index into a key by
 * listing keys in the dictionary's enumeration order, and every call rebuilds these lists.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Helpers
{
	public static List<string> GetRowKeys (this Dictionary<string, Dictionary<string, string>> mDic)
	{
		List<string> keys = new List<string> ();
		Dictionary<string, Dictionary<string, string>>.KeyCollection keyColl = mDic.Keys;
		foreach (string key in keyColl) {
			keys.Add (key);
		}
		return keys;
	}

	/// <summary>
	/// Column names come only from the first row that enumeration yields. An empty table gives
	/// null, so the positional GetValue and GetColumn fail on it.
	/// </summary>
	public static List<string> GetColumnKeys (this Dictionary<string, Dictionary<string, string>> mDic)
	{
		List<string> keys = new List<string> ();
		Dictionary<string, Dictionary<string, string>>.KeyCollection keyColl = mDic.Keys;
		foreach (string key in keyColl) {
			Dictionary<string, string>.KeyCollection keys_row = mDic [key].Keys;
			foreach (string key_row in keys_row) {
				keys.Add (key_row);
			}
			return keys;
		}
		return null;
	}

	/// <summary>
	/// Example: row 0 and column 1 read the first row's value under the second column name.
	/// </summary>
	public static string GetValue (this Dictionary<string, Dictionary<string, string>> mDic, int row, int column)
	{
		List<string> keyRows = GetRowKeys (mDic);
		List<string> keyColumns = GetColumnKeys (mDic);
		return mDic [keyRows [row]] [keyColumns [column]];
	}

	public static string GetValue (this Dictionary<string, Dictionary<string, string>> mDic, string rowKey, int column)
	{
		List<string> keyColumns = GetColumnKeys (mDic);
		return mDic [rowKey] [keyColumns [column]];
	}

	public static string GetRow (this Dictionary<string, Dictionary<string, string>> mDic, int row)
	{
		List<string> keyRows = GetRowKeys (mDic);
		return keyRows [row];
	}

	public static string GetColumn (this Dictionary<string, Dictionary<string, string>> mDic, int col)
	{
		List<string> keyColumns = GetColumnKeys (mDic);
		return keyColumns [col];
	}

	/// <summary>
	/// Returns -1 when the key is not a row name.
	/// </summary>
	public static int GetRowIndex (this Dictionary<string, Dictionary<string, string>> mDic, string key)
	{
		List<string> keyRows = GetRowKeys (mDic);
		for (int i = 0; i < keyRows.Count; i++) {
			if (keyRows [i] == key) {
				return i;
			}
		}
		return -1;
	}
}
