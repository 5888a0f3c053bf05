/*
 * Outlines text by drawing it four times in the stroke color at diagonal offsets of plus or minus
 * thickness, then restores the style's text color.
 */
using UnityEngine;

namespace com.branevia.ui.core
{
	public class TextStrokeEffect : TextFieldEffect
	{
		public float thickness;
		public Color color;
		
		public TextStrokeEffect()
		{
			thickness = 1;
			color = Color.black;
		}
		
		public TextStrokeEffect(float p_thickness, Color p_color)
		{
			thickness = p_thickness;
			color = p_color;
		}




		public override void OnDraw(GUIStyle p_style, Rect p_rect, string p_text)
		{
			Color lastColor = p_style.normal.textColor;
			p_style.normal.textColor = color;
			
			// With thickness 1, the copies land at (-1,-1), (1,-1), (-1,1) and (1,1) around the
			// main text drawn at the origin.
			p_rect.x = -thickness;
			p_rect.y = -thickness;
			GUI.Label(p_rect, p_text, p_style);
			
			p_rect.x = thickness;
			p_rect.y = -thickness;
			GUI.Label(p_rect, p_text, p_style);
			
			p_rect.x = -thickness;
			p_rect.y = thickness;
			GUI.Label(p_rect, p_text, p_style);
			
			p_rect.x = thickness;
			p_rect.y = thickness;
			GUI.Label(p_rect, p_text, p_style);
			
			p_style.normal.textColor = lastColor;
		}
	}
}
