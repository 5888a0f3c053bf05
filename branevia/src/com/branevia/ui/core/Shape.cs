/*
 * Draws one texture through a GUIStyle and hit-tests the mouse against it. The ShapeFile
 * constructor copies placement and nine-slice data, and falls back to the library's error asset.
 * The texture constructor sizes the shape from the texture's pixels. OnMouseInside checks the quad
 * bounds and, when precise, the texture's alpha under the cursor.
 */
using UnityEngine;
using com.branevia.math;
using com.branevia.system;

namespace com.branevia.ui.core
{	
	public class Shape : InteractiveObject
	{

		private GUIStyle _style;
		public Texture2D texture
		{
			get{ return _style.normal.background; }
			set{ _style.normal.background = value; }
		}

		public bool precise;




		public Shape(string p_asset) : this(UILibrary.GetAsset<ShapeFile>(p_asset))
		{
		}

		protected Color _lastpixelhit = Color.white;

		public Shape(ShapeFile p_data)
		{
			
			// The style has to exist before scale9Grid is assigned below, because that setter
			// writes into the style's border.
			_style = new GUIStyle();
			if(p_data == null) p_data = UILibrary.ERROR;
			if(p_data.data.texture == null) p_data = UILibrary.ERROR;

			name = p_data.data.texture.name;
			px = p_data.transform.pivot.x;
			py = p_data.transform.pivot.y;
			x = p_data.transform.position.x;
			y = p_data.transform.position.y;
			rotation = p_data.transform.rotation;
			sx = p_data.transform.scale.x;
			sy = p_data.transform.scale.y;
			width = p_data.transform.size.x;
			height = p_data.transform.size.y;
			_style.normal.background = p_data.data.texture;
			reference = p_data.transform.reference;
			scale9Grid = p_data.data.guide;
			precise = true;
		}

		public Shape(Texture2D p_data)
		{
			_style = new GUIStyle();
			// A null texture leaves an empty shape that neither draws nor reports hits.
			if(p_data == null) return;
			_style.normal.background = p_data;
			width = p_data.width;
			height = p_data.height;
			precise = true;
		}

		protected override void OnMouseInside()
		{
			_mouseOver = false;
			if(_style.normal.background == null) return;
			if(mouseX < 0) return;
			if(mouseY < 0) return;
			if(mouseX > _quad.width) return;
			if(mouseY > _quad.height) return;
			_mouseOver = true;
			if(precise) {
				// Texture v runs upward while GUI y runs down, so the sample is flipped:
				// relativeMouseY 0.25 reads v 0.75. A pixel whose alpha is at or below
				// PIXEL_MOUSE_HIT_BIAS does not count as a hit.
				Color pixel = texture.GetPixelBilinear(relativeMouseX, 1f - relativeMouseY);
				_mouseOver = pixel.a > PIXEL_MOUSE_HIT_BIAS;
			}
		}

		public override RectGuide scale9Grid
		{
			
			set
			{
				base.scale9Grid = value;


				// Mirroring the guide into the style border makes GUIStyle.Draw stretch only the
				// middle and keep the edges fixed.
				_style.border.left = value.left;
				_style.border.right = value.right;
				_style.border.top = value.top;
				_style.border.bottom = value.bottom;
			}
		}

		protected override void OnDraw()
		{
			if(_style.normal.background == null) return;
			if(Event.current.type != EventType.Repaint) return;
			Rect rect = _quad;
			rect.x = rect.y = 0;
			_style.Draw(rect, false, true, true, false);
		}
	}
}
