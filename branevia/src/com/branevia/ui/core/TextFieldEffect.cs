/*
 * Base for extra text passes that TextField draws before its main text. By default it draws
 * nothing and reports valid as false.
 */
using UnityEngine;

namespace com.branevia.ui.core
{
	public abstract class TextFieldEffect
	{
		public virtual bool valid
		{
			get{ return false; }
		}
		
		public virtual void OnDraw(GUIStyle p_style, Rect p_rect, string p_text)
		{
		}
	}
}
