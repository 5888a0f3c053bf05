/*
 * A container drawn as a textured GUIStyle quad, with the same ShapeFile setup, error-asset
 * fallback and nine-slice mirroring as Shape. Mouse hits always test the texture's alpha under the
 * cursor. Drawing first names the control with the sprite's focus name so that focus can target
 * it.
 */
using UnityEngine;
using com.branevia.math;
using com.branevia.system;

namespace com.branevia.ui.core
{	
	public class Sprite : ContainerObject
	{

		protected GUIStyle _style;
		
		public Texture2D texture
		{
			get{ return _style.normal.background; }
			set{ _style.normal.background = value;	}
		}
		
		protected override void OnMouseInside()
		{
			_mouseOver = false;
			if(texture == null) return;
			if(mouseX < 0) return;
			if(mouseY < 0) return;
			if(mouseX > _quad.width) return;
			if(mouseY > _quad.height) return;

			// Flipped vertically because texture v grows upward while GUI y grows down. For
			// example, relativeMouseY 0.1 samples v 0.9.
			Color pixel = texture.GetPixelBilinear(relativeMouseX, 1f - relativeMouseY);

			_mouseOver = pixel.a > PIXEL_MOUSE_HIT_BIAS;
		}
		
		protected override void OnDraw()
		{
			if(texture == null) return;
			if(Event.current.type != EventType.Repaint) return;

			GUI.SetNextControlName(_focusName);
			Rect rect = _quad;
			rect.x = rect.y = 0;
			_style.Draw(rect, false, true, true, false);
		}

		public override RectGuide scale9Grid
		{
			
			set
			{
				base.scale9Grid = value;


				_style.border.left = value.left;
				_style.border.right = value.right;
				_style.border.top = value.top;
				_style.border.bottom = value.bottom;
			}
		}

		public Sprite(string p_asset) : this(UILibrary.GetAsset<ShapeFile>(p_asset))
		{
		}

		public Sprite(ShapeFile p_data)
		{
			
			// Created before scale9Grid is set at the end, because that setter writes the style's
			// border.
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
		}

		/// <summary>
		/// Leaves texture null, so the sprite neither draws nor takes hits until a texture is
		/// assigned.
		/// </summary>
		public Sprite()
		{
			_style = new GUIStyle();
		}

	}
}
