using UnityEngine;

/// <summary>
/// One scrolled texture of a UVScroller: the material property, its offset and its speed.
/// </summary>
[System.Serializable]
public class UVScrollerUVData {
	public string propertyName = "_MainTex";
	public Vector2 currentOffset;
	public Vector2 direction;
}
