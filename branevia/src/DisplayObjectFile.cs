/*
 * Serializable asset types that describe UI elements, each built on UIFile's alias and adding a
 * UITransformData. Each constructor fills its fields with fresh data objects, so a new asset never
 * holds null sub-data. Shapes add graphic data and text fields add a label. Interactive, slider
 * and toggle assets add UIStateComponentData seeded with input states, and buttons put a label on
 * top of those states.
 */
using UnityEngine;
using System;
using com.branevia.ui.core;

[System.Serializable]
public class DisplayObjectFile : UIFile
{
    #region methods

    public DisplayObjectFile()
    {
        transform = new UITransformData();
    }
    #endregion
    #region fields
    public UITransformData transform;
    #endregion
}
[System.Serializable]
public class ShapeFile : DisplayObjectFile
{
    #region methods
    public ShapeFile()
    {
        data = new UIGraphicData();
    }
    #endregion
    #region fields
    public UIGraphicData data;
    #endregion
}
[System.Serializable]
public class TextFieldFile : DisplayObjectFile
{
    #region methods
    public TextFieldFile()
    {
        label = new UILabelData();
    }
    #endregion
    #region fields
    public UILabelData label;
    #endregion
}
[System.Serializable]
public class InteractiveFile : DisplayObjectFile
{
    #region methods

    /// <summary>
    /// The base constructors run first, so transform already exists here. The states are added in
    /// the order NONE, OVER, DOWN, which gives them list indexes 0 to 2.
    /// </summary>
    public InteractiveFile()
    {
        data    = new UIStateComponentData();
        data.AddState( InputState.NONE );
        data.AddState( InputState.OVER );
        data.AddState( InputState.DOWN );
    }
    #endregion
    #region fields

    public UIStateComponentData data;
    #endregion

}
[System.Serializable]
public class ButtonFile : InteractiveFile
{
    #region fields
    public UILabelData label;
    #endregion
    #region methods

    public ButtonFile()
    {
        label = new UILabelData();
    }
    #endregion
}
[System.Serializable]
public class SliderFile : DisplayObjectFile
{
    #region fields
    public UIStateComponentData track;
    public UIStateComponentData  drag;
    #endregion
    #region methods
    /// <summary>
    /// Track and drag get separate lists with the same three states, so each part keeps its own
    /// state entries.
    /// </summary>
    public SliderFile()
    {
        track   = new UIStateComponentData();
        track.AddState( InputState.NONE );
        track.AddState( InputState.OVER );
        track.AddState( InputState.DOWN );

        drag    = new UIStateComponentData();
        drag.AddState( InputState.NONE );
        drag.AddState( InputState.OVER );
        drag.AddState( InputState.DOWN );
    }
    #endregion
}
[System.Serializable]
public class ToggleFile : DisplayObjectFile
{
    #region methods

    /// <summary>
    /// There are six states: the three plain ones, then the toggled ones. Each toggled value is the
    /// plain value plus 0x20; for example, TOGGLE_OVER (0x22) is OVER (2) plus 0x20.
    /// </summary>
    public ToggleFile()
    {
        data    = new UIStateComponentData();
        data.AddState( InputState.NONE );
        data.AddState( InputState.OVER );
        data.AddState( InputState.DOWN );
        data.AddState( InputState.TOGGLE );
        data.AddState( InputState.TOGGLE_OVER );
        data.AddState( InputState.TOGGLE_DOWN );
    }
    #endregion
    #region fields

    public UIStateComponentData data;
    #endregion

}
[System.Serializable]
public class ToggleButtonFile : ToggleFile
{
    #region fields
    public UILabelData label;
    #endregion
    #region methods

    /// <summary>
    /// ToggleFile's constructor has already added all six states before the label is created.
    /// </summary>
    public ToggleButtonFile()
    {
        label = new UILabelData();
    }
    #endregion

}
