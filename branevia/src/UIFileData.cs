/*
 * Serializable data blocks held by the UI asset files: transform settings, a sliced graphic, label
 * settings and per-state lists. Each constructor sets non-null defaults. AddState stores each enum
 * value together with an int id and a type name, and GetState and stateType turn those back into a
 * typed value and a Type. All UIGraphicData instances share one static slice-grid cache.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using com.branevia.ui.core;
using com.branevia.math;

[System.Serializable]
public class UIFileData
{
    #region fields

    public bool showEditor;

    #endregion
    #region methods

    public UIFileData()
    {
        showEditor = false;
    }
    #endregion
}
[System.Serializable]
public class UITransformData : UIFileData
{
    #region properties

    /// <summary>
    /// ORs the three flag fields together; for example, PIVOT_XY (0x3) with POSITION_X (0x4) and no
    /// size flag gives 0x7.
    /// </summary>
    public ReferenceFlag reference
    {
        get { return pivotFlag | positionFlag | sizeFlag; }
    }
    #endregion
    #region fields

    public Vector2 position;
    public Vector2 pivot;
    public Vector2 size;
    public Vector2 scale;

    public float rotation;
    public bool  showReference;

    public ReferenceFlag pivotFlag;
    public ReferenceFlag positionFlag;
    public ReferenceFlag sizeFlag;

    #endregion
    #region methods

    public UITransformData()
    {
        position            = Vector2.zero;
        pivot               = Vector2.zero;
        size                = Vector2.zero;
        scale               = Vector2.one;
        rotation            = 0;
        pivotFlag           = ReferenceFlag.NONE;
        positionFlag        = ReferenceFlag.NONE;
        sizeFlag            = ReferenceFlag.NONE;
        showReference       = false;
    }
    #endregion
}
[System.Serializable]
public class UIGraphicData : UIFileData
{
    #region properties
    /// <summary>
    /// Each get builds a new RectGuide from the current scaleGrid edges, so changing the result
    /// leaves scaleGrid untouched.
    /// </summary>
    public RectGuide guide
    {
        get
        {
            RectGuide lGuide    = RectGuide.zero;
            lGuide.left         = scaleGrid.left;
            lGuide.right        = scaleGrid.right;
            lGuide.top          = scaleGrid.top;
            lGuide.bottom       = scaleGrid.bottom;
            return lGuide;
        }
    }
    #endregion
    #region fields

    /// <summary>
    /// Static and keyed by texture, so every instance reads and writes the same map. Entries are
    /// added but never removed here.
    /// </summary>
    private static Dictionary<Texture2D , RectOffset> _sliceGridCache;

    public RectOffset scaleGrid;
    public Texture2D texture;
    #endregion
    #region methods

    public UIGraphicData()
    {
        if( _sliceGridCache == null )
        {
            _sliceGridCache = new Dictionary<Texture2D,RectOffset>( );
        }
        scaleGrid       = new RectOffset();
    }
    /// <summary>
    /// For a set texture, the first caller stores its scaleGrid (or a new RectOffset if scaleGrid
    /// is null), and every caller then takes the cached object. Graphics that share a texture
    /// therefore share one RectOffset, so an edit through one shows in all of them. With no
    /// texture, nothing changes.
    /// </summary>
    public void UpdateCache()
    {
        if( texture != null )
        {
            if( ! _sliceGridCache.ContainsKey( texture ))
            {
                _sliceGridCache[ texture ] = scaleGrid == null ? new RectOffset() : scaleGrid;
            }
            scaleGrid = _sliceGridCache[ texture ];

        }
    }
    #endregion
}
[System.Serializable]
public class UILabelData : UIFileData
{
    #region fields
    public string font;
    public int size;
    public FontStyleType style;
    public TextFieldAutoSize autosize;
    public TextFieldAligment aligment;
    public TextFieldType type;
    public Color color;
    #endregion
    #region methods

    public UILabelData()
    {
        font                    = "";
        size                    = 10;
        style                   = FontStyleType.REGULAR;
        autosize                = TextFieldAutoSize.ALL;
        aligment                = TextFieldAligment.LEFT;
        type                    = TextFieldType.DYNAMIC;
        color                   = Color.white;
    }
    #endregion
}
[System.Serializable]
public class UIStateData : UIFileData
{
    #region properties
    /// <summary>
    /// Type.GetType returns null when the name can't be resolved. A full name without an assembly
    /// is looked up only in the calling assembly and mscorlib.
    /// </summary>
    public Type stateType
    {
        get { return Type.GetType( stateTypeName ); }
    }
    /// <summary>
    /// Each read creates a new ShapeFile that points at this state's transform and data objects
    /// rather than copies, so edits through the shape reach this state.
    /// </summary>
    public ShapeFile shape
    {
        get {
            ShapeFile lShape   = ScriptableObject.CreateInstance<ShapeFile>();
            lShape.transform     = this.transform;
            lShape.data          = this.data;
            return lShape;
        }
    }
    #endregion
    #region fields
    
    public System.Enum state;
    public int stateId;
    public string stateTypeName;
    public UITransformData transform;
    public UIGraphicData data;
    #endregion
    #region methods

    public UIStateData()
    {
        transform       = new UITransformData();
        data            = new UIGraphicData();
        stateId         = 0;
    }
    /// <summary>
    /// Unboxes the stored int as T. For example, stateId 6 read as InputState gives DOWN; a T such
    /// as long or string throws InvalidCastException.
    /// </summary>
    public T GetState<T>()
    {
        return (T)(object)stateId;
    }
    #endregion

}
[System.Serializable]
public class UIComponentData : UIFileData
{
    #region methods
    public UIComponentData()
    {
    }
    #endregion
}
[System.Serializable]
public class UIStateComponentData : UIComponentData
{
    #region methods
    public UIStateComponentData()
    {
        state = new List<UIStateData>();
    }
    /// <summary>
    /// For an int-based enum, GetHashCode gives its numeric value, so OVER gives id 2. Duplicates
    /// are not checked, so adding the same state twice gives two entries.
    /// </summary>
    public void AddState( System.Enum p_state )
    {
        UIStateData lState = new UIStateData();
        lState.state = p_state;
        lState.stateId = p_state.GetHashCode();
        lState.stateTypeName = p_state.GetType().FullName;
        state.Add( lState );
    }
    #endregion
    #region fields

    public List<UIStateData> state;
    #endregion
}
