/*
 * Draws the text once more in the shadow color at x, y, replacing the rect's position, then
 * restores the style's color. The main text sits at the origin, so the default (1,1) in black
 * reads as an offset shadow.
 */
using UnityEngine;

namespace com.branevia.ui.core
{
	public class TextShadowEffect : TextFieldEffect
	{
		public float x, y;
		public Color color;
		
		public TextShadowEffect()
		{
			x = 1;
			y = 1;
			color = Color.black;
		}
		
		public TextShadowEffect(float p_x, float p_y, Color p_color)
		{
			x = p_x;
			y = p_y;
			color = p_color;
		}

		public override void OnDraw(GUIStyle p_style, Rect p_rect, string p_text)
		{
			Color lastColor = p_style.normal.textColor;
			
			p_style.normal.textColor = color;
			p_rect.x = x;
			p_rect.y = y;
			GUI.Label(p_rect, p_text, p_style);
			
			p_style.normal.textColor = lastColor;
		}
	}
}
