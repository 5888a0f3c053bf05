/*
 * Base asset for UI files; each new one starts with the alias "new_asset".
 */
using UnityEngine;
using com.branevia.ui.core;

[System.Serializable]
public class UIFile : ScriptableObject
{
    #region methods

    public UIFile()
    {
        alias = "new_asset";
    }
    public string alias;
    #endregion

}
