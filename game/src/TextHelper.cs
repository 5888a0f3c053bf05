/*
 * Looks up text by key and formats times. Each TextHelper's Start copies its inspector entries
 * into one static dictionary shared by all instances. GetText reads that dictionary and returns an
 * empty string before any Start has run or for an unknown key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable()]
public class TextEntry
{
	public string key;
	public string text;
}

/// <summary>
/// Text Entries and Utility functions.
/// </summary>
public class TextHelper : MonoBehaviour 
{
	public TextEntry[] entries;

	private static Dictionary<string, string> _entries;
	
	private void Start()
	{
		if(_entries == null) _entries = new Dictionary<string, string>();
		if(entries == null) return;

		for(int i=0; i<entries.Length; i++)
		{
			if(entries[i] == null) continue;
			// The first entry seen for a key wins, including across instances; entries with an
			// empty key or empty text are dropped.
			if(_entries.ContainsKey(entries[i].key)) continue;
			if(string.IsNullOrEmpty(entries[i].key) || string.IsNullOrEmpty(entries[i].text)) continue;
			_entries.Add(entries[i].key, entries[i].text);
		}
	}
	
	public static string GetText(string p_key)
	{
		if(_entries == null || _entries.Count <= 0) return string.Empty;
		if(!_entries.ContainsKey(p_key)) return string.Empty;
		
		return _entries[p_key];
	}
	
	/// <summary>
	/// Takes milliseconds. For example, 125340 gives minutes 125/60 = 2, seconds 125 % 60 = 5 and
	/// fraction .34 × 1000 = 340, so the result is 2' 5" 340; milliseconds are not zero-padded.
	/// </summary>
	public static string FormatTime(float p_time)
	{
		float l_timeDec = p_time/1000f;
		l_timeDec = l_timeDec - (int)l_timeDec;
		l_timeDec *= 1000;

		return ((int)(p_time/1000)/60)+"\' "+((int)((p_time/1000) % 60))+"\" "+Mathf.RoundToInt(l_timeDec);
	}
}
