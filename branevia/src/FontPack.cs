/*
 * Holds fonts in a serialized list keyed by point size and style. Build must run first, since it
 * creates the list that length, Add and GetFont all read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.ui.core;



[Serializable]
public class FontPack : ScriptableObject
{
	[Serializable]
	public class Item
	{
		public string name;
		public int size;
		public FontStyleType style;
		public Font font;
	}



	[SerializeField] protected List<Item> table;

	public string alias;

	public int length
	{
		get{ return table.Count; }
	}



	public void Build()
	{
		table = new List<Item>();
		alias = "default_pack";
	}

	/// <summary>
	/// A second font for a size and style pair that is already stored is ignored, so the first one
	/// wins. The item name is copied from the font, so p_font must not be null.
	/// </summary>
	public void Add(int p_size, FontStyleType p_style, Font p_font)
	{
		foreach(Item q in table)
			if(q.size == p_size)
				if(q.style == p_style)
					return;
		
		Item p = new Item();
		p.size = p_size;
		p.style = p_style;
		p.font = p_font;
		p.name = p.font.name;
		table.Add(p);
	}

	/// <summary>
	/// Scans the list in order and returns null when no item matches both size and style.
	/// </summary>
	public Font GetFont(int p_size, FontStyleType p_style)
	{
		foreach(Item p in table)
		{
			if(p.size == p_size)
				if(p.style == p_style)
					return p.font;
		}
		
		return null;
	}

}
