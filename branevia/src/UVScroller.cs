/*
 * Scrolls texture offsets on this object's material. Start adds each property's current material
 * offset to its configured offset, and Update then advances that offset by direction units per
 * second and writes it back.
 */
using UnityEngine;

public class UVScroller : MonoBehaviour {

	public UVScrollerUVData[] uv;
	
	private Material _thisMaterial;
	
	
	void Start () {
		_thisMaterial = this.transform.renderer.material;
		for(int i=0;i<uv.Length;i++){
			uv[i].currentOffset += _thisMaterial.GetTextureOffset(uv[i].propertyName);
		}
	}
	
	void Update () {		

		for(int i=0;i<uv.Length;i++){			
			this.uv[i].currentOffset += this.uv[i].direction * Time.deltaTime;
			_thisMaterial.SetTextureOffset(uv[i].propertyName,uv[i].currentOffset);			
		}
	}
}
