/*
 * Keeps asset libraries in a static registry and resolves dotted aliases against it. Create must
 * run once before anything reads the registry: it builds the registry and a library holding three
 * generated textures, a white pixel, a hollow border and a translucent red error swatch. A library
 * enters the registry only when its Build runs, which also indexes its assets by alias. GetAsset
 * then finds the library by the alias prefix and the asset by the last segment.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class UILibrary : MonoBehaviour
{
	public static Texture2D BORDER_TEXTURE;
	public static Texture2D PIXEL_TEXTURE;
	public static Texture2D ERROR_TEXTURE;

	protected static Dictionary<string, UILibrary> _global;

	public static ShapeFile BORDER
	{
		get{ return GetAsset<ShapeFile>("ui.gizmo.border"); }
	}

	public static ShapeFile PIXEL
	{
		get{ return GetAsset<ShapeFile>("ui.gizmo.pixel"); }
	}

	public static ShapeFile ERROR
	{
		get{ return GetAsset<ShapeFile>("ui.gizmo.error"); }
	}





	protected Dictionary<string, UIFile> _hash;

	public List<UIFile> asset = new List<UIFile>();




	/// <summary>
	/// Everything before the last dot names the library, and the last segment names the asset:
	/// "ui.gizmo.border" looks up library "ui.gizmo" and asset "border". An unknown library yields
	/// default(T).
	/// </summary>
	public static T GetAsset<T>(string p_alias)
	{
		string[] file = p_alias.Split(new char[]{'.'});
		string libraryName = string.Join(".", file, 0, file.Length - 1);
		string assetName = file[file.Length-1];
		if(!_global.ContainsKey(libraryName)) 
			return default(T);
		
		UILibrary library = _global[libraryName];			
		return library.Get<T>(assetName);
	}

	public static void Create()
	{
		if(_global == null) {
			_global = new Dictionary<string, UILibrary>();

			// Needs a GameObject named @Interface in the scene. The new object's name, ui.gizmo,
			// becomes this library's registry key once its Build runs, which matches the aliases
			// used by BORDER, PIXEL and ERROR.
			GameObject o = new GameObject("ui.gizmo");
			o.transform.parent = GameObject.Find("@Interface").transform;
			UILibrary library = o.AddComponent<UILibrary>();
			ShapeFile sh = ScriptableObject.CreateInstance<ShapeFile>();
			Texture2D tex = new Texture2D(1, 1);
			tex.name = "pixel";
			tex.SetPixel(0, 0, Color.white);
			tex.Apply();
			PIXEL_TEXTURE = tex;
			sh.alias = "pixel";
			sh.name = "pixel";
			sh.data.texture = tex;
			library.asset.Add(sh);

			sh = ScriptableObject.CreateInstance<ShapeFile>();
			// A 3x3 white frame with a transparent center. With point filtering and a one-pixel
			// scale grid, stretching it keeps a thin outline.
			tex = new Texture2D(3, 3);
			tex.filterMode = FilterMode.Point;
			tex.SetPixel(0, 0, Color.white);
			tex.SetPixel(1, 0, Color.white);
			tex.SetPixel(2, 0, Color.white);
				
			tex.SetPixel(0, 1, Color.white);
			tex.SetPixel(1, 1, new Color(0, 0, 0, 0));
			tex.SetPixel(2, 1, Color.white);
				
			tex.SetPixel(0, 2, Color.white);
			tex.SetPixel(1, 2, Color.white);
			tex.SetPixel(2, 2, Color.white);
			tex.Apply();
			BORDER_TEXTURE = tex;
			sh.name = "border";
			sh.alias = "border";
			sh.data.texture = tex;
			sh.data.scaleGrid = new RectOffset(1, 1, 1, 1);
			library.asset.Add(sh);

			sh = ScriptableObject.CreateInstance<ShapeFile>();
			tex = new Texture2D(1, 1);
			tex.name = "error";
			tex.SetPixel(0, 0, new Color(1, 0, 0, 0.5f));
			tex.Apply();
			ERROR_TEXTURE = tex;
			sh.alias = "error";
			sh.name = "error";
			sh.data.texture = tex;
			library.asset.Add(sh);
		}
	}

	public void Build()
	{
		// Registers under the component's name, which is its GameObject's name. A later library
		// with the same name replaces this one.
		_global[name] = this;
		_hash = new Dictionary<string, UIFile>();
		foreach(UIFile a in asset)
		{
			_hash[a.alias] = a;
		}
	}

	/// <summary>
	/// Build must have run first to create _hash. An unknown alias returns default(T), and a stored
	/// asset whose type is not T makes the cast throw InvalidCastException.
	/// </summary>
	public T Get<T>(string p_alias)
	{
		if(!_hash.ContainsKey(p_alias)) 
			return default(T);

		return (T) (object) _hash[p_alias];
	}

}
