/*
 * Fonts are shared by alias through one static map. Each component's Awake registers its embedded
 * packs, and a later pack with the same alias overwrites an earlier one. The static GetFont looks
 * up a pack and asks it for a size and style.
 */
using UnityEngine;
using System.Collections.Generic;
using com.branevia.ui.core;

[System.Serializable]
public class FontLibrary : MonoBehaviour
{
    #region properties

    protected static Dictionary<string, FontPack> _global;
    
    #endregion
    #region fields

    public List<FontPack> embed;
    
    #endregion
    #region methods

    /// <summary>
    /// Returns null for an unknown alias. The map exists only after some Awake has run.
    /// </summary>
    public static UnityEngine.Font GetFont( string p_alias , int p_size , FontStyleType p_style )
    {
        if( ! _global.ContainsKey( p_alias ))
            return null;

        FontPack lPack = _global[ p_alias ];
        return lPack.GetFont( p_size , p_style );
    }

	private void Awake()
    {
        if( _global == null )
            _global = new Dictionary<string,FontPack>();

        foreach( FontPack lPack in embed ) {
            _global[ lPack.alias ] = lPack;
        }
	}
    #endregion
}
