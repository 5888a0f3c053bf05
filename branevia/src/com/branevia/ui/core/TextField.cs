/*
 * Draws text with IMGUI as a label, a selectable area, an editable area or a password field.
 * Styling flows through a static stack of TextFieldState: PushState saves the inherited state,
 * multiplies in this field's colors and applies them to the global GUI skin. PopState restores
 * both, so the two calls must stay paired. Outside a mask the GUI matrix is swapped for the render
 * matrix, while inside one OnDraw builds a GL pixel matrix. The font, size and style setters
 * re-fetch the font, and autosize measurements feed the transform update.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace com.branevia.ui.core
{

	public class TextField : InteractiveObject
	{




		/// <summary>
		/// The current inherited state starts at identity: white colors, flash speed 1 and an
		/// identity matrix, so the first multiplications leave colors unchanged.
		/// </summary>
		protected static TextFieldState _textfieldState = TextFieldState.identity;
		protected static List<TextFieldState> _textfieldStack = new List<TextFieldState>();

		protected static Font _defaultFont = GUIStyle.none.font;

		protected struct TextFieldState
		{
			public Color cursorColor;
			public Color selectionColor;
			public float cursorFlashSpeed;
			public Color textColor;
			public Matrix4x4 guimatrix;

			public static TextFieldState identity
			{
				get{
					return new TextFieldState(){
						cursorColor = Color.white,
						selectionColor = Color.white,
						cursorFlashSpeed = 1f,
						textColor = Color.white,
						guimatrix = Matrix4x4.identity
					};
				}
			}
			public void Reset()
			{
				cursorColor = Color.white;
				selectionColor = Color.white;
				textColor = Color.white;
				cursorFlashSpeed = 1f;
				guimatrix = Matrix4x4.identity;
			}
		}




		protected float _cursorFlashSpeed = 1f;
		protected Color _cursorColor;
		protected Color _selectionColor;
		protected Color _textColor;		
		protected bool _border;
		protected Color _borderColor;
		protected TextFieldEffect _effect;
		protected int _maxChar;
		protected TextFieldType _type;
		protected TextFieldAutoSize _autoSize;
		protected char _passwordChar;
		protected FontStyleType _fontStyle;
		protected string _font;
		protected int _size;
		protected GUIStyle _style = new GUIStyle();
		protected GUIStyle _borderStyle = new GUIStyle();
		protected GUIContent _content = new GUIContent();
		protected string _text;




		protected override void PushState()
		{
			base.PushState();

			// Saved before any change, so PopState can put back exactly this inherited state.
			_textfieldStack.Add(_textfieldState);

			if(!_displayState.mask) {
				// guimatrix keeps the matrix that was in force before the swap, for PopState to
				// restore.
				_textfieldState.guimatrix = GUI.matrix;
				GUI.matrix = _displayState.render;
			}



			// Colors combine by multiplication down nested fields. Inherited white times own red
			// gives red, and inherited red times own blue (0,0,1) gives black.
			_textfieldState.cursorColor *= _cursorColor;
			_textfieldState.cursorFlashSpeed = _cursorFlashSpeed;
			_textfieldState.selectionColor *= _selectionColor;
			_textfieldState.textColor *= _textColor;
			
			// GUI.skin settings are global, which is why PopState writes them again from the
			// restored state.
			GUI.skin.settings.cursorColor = _textfieldState.cursorColor;
			GUI.skin.settings.cursorFlashSpeed = _cursorFlashSpeed;
			GUI.skin.settings.selectionColor = _textfieldState.selectionColor;
			_style.normal.textColor = _textfieldState.textColor;

		}

		protected override void PopState()
		{
			if(!_displayState.mask) {
				// Read from the current state before it is replaced from the stack below. Swapping
				// these steps would restore the wrong matrix.
				GUI.matrix = _textfieldState.guimatrix;
			}

			base.PopState();

			// Takes the state pushed by the matching PushState. A PopState with no matching push
			// finds the stack empty and throws ArgumentOutOfRangeException.
			_textfieldState = _textfieldStack[_textfieldStack.Count - 1];
 			_textfieldStack.RemoveAt(_textfieldStack.Count - 1);

			if(_textfieldStack.Count < 0) {
				_textfieldState.Reset();
			}
			GUI.skin.settings.cursorColor = _textfieldState.cursorColor;
			GUI.skin.settings.cursorFlashSpeed = _textfieldState.cursorFlashSpeed;
			GUI.skin.settings.selectionColor = _textfieldState.selectionColor;
		}

		/// <summary>
		/// textWidth measures the text on one line. textHeight measures it wrapped at _width when
		/// wordWrap is on.
		/// </summary>
		public float textWidth
		{
			get{ return _style.CalcSize(_content).x; }
		}
		
		public float textHeight
		{
			get{ return _style.CalcHeight(_content, _width); }
		}
		
		protected override void OnMouseInside()
		{
			_mouseOver = false;
			if(mouseX < 0) return;
			if(mouseY < 0) return;
			if(mouseX > _quad.width) return;
			if(mouseY > _quad.height) return;
			_mouseOver = true;
		}


		protected override void UpdateTRS()
		{

			// Resizing happens before base.UpdateTRS so the rebuilt transform uses the measured
			// size. Under ALL, the height is measured at the width that was just set.
			switch(_autoSize)
			{
			case TextFieldAutoSize.NONE: break;
			case TextFieldAutoSize.HEIGHT: _height = textHeight; break;
			case TextFieldAutoSize.WIDTH: _width = textWidth; break;
			case TextFieldAutoSize.ALL: _width = textWidth; _height = textHeight; break;
			}

			base.UpdateTRS();
			// Translation is cut to whole pixels. The int cast rounds toward zero, so 10.7 becomes
			// 10 and -3.6 becomes -3.
			_transform.m03 = (int) _transform.m03;
			_transform.m13 = (int) _transform.m13;
		}

		public virtual float cursorFlashSpeed
		{
			get{ return _cursorFlashSpeed; }
			set{ _cursorFlashSpeed = value; }
		}
		
		public virtual Color cursorColor
		{
			get{ return _cursorColor; }
			set{
				_cursorColor = value;
				// Alpha always comes from the field's alpha property, whatever alpha the given
				// color had.
				_cursorColor.a = alpha;
			}
		}
		
		public virtual Color selectionColor
		{
			get{ return _selectionColor; }
			set{
				_selectionColor = value;
				_selectionColor.a = alpha;
			}
		}

		public Color textColor
		{
			get{ return _textColor; }
			set{ _textColor = value; }
		}

		public bool border
		{
			get{ return _border; }
			set{ _border = value; }
		}

		public Color borderColor
		{
			get{ return _borderColor; }
			set{ _borderColor = value; }
		}

		public TextFieldEffect effect
		{
			get{ return _effect; }
			set{ _effect = value; }
		}

		public int maxChar
		{
			get{ return _maxChar; }
			set{ _maxChar = value; }
		}

		public virtual bool singleLine
		{
			get{ return !_style.wordWrap; }
			set{ _style.wordWrap = !value; }
		}

		public virtual TextFieldType type
		{
			get{ return _type; }
			set{ _type = value; }
		}

		public virtual TextFieldAutoSize autoSize
		{
			get{ return _autoSize; }
			set{ _autoSize = value; }
		}

		public virtual char passwordChar
		{
			get{ return _passwordChar; }
			set{ _passwordChar = value; }
		}

		private void UpdateFont(string p_name)
		{
			// Whatever FontLibrary returns for this name, size and style replaces the style's
			// font.
			Font font = FontLibrary.GetFont(p_name, _size, _fontStyle);
			_style.font = font;
		}
		public virtual TextFieldAligment aligment
		{
			// TextFieldAligment values sit 3 above TextAnchor values, so TextAnchor 0 maps to
			// aligment 3 and back again.
			get{ return (TextFieldAligment)_style.alignment + 3; }
			set{ _style.alignment = (TextAnchor) ((int) value - 3); }
		}

		public FontStyleType style
		{
			get{ return _fontStyle; }
			set{
				_fontStyle = value;
				UpdateFont(_font);
			}
		}

		public virtual string font
		{
			get{ return _font; }
			set{ UpdateFont(_font = value); }
		}
		public virtual int size
		{
			get{ return _size; }
			set{
				_size = value;
				UpdateFont(_font);
			}
		}



		/// <summary>
		/// Each overload writes fields directly and then calls one font setter, so the font is
		/// fetched once with the final name, size and style.
		/// </summary>
		public void Format(string p_font, int p_size, FontStyleType p_style, TextFieldAligment p_align, TextFieldAutoSize p_autosize, Color p_color)
		{		
			_font = p_font;
			_size = p_size;
			style = p_style;
			textColor = p_color;
			aligment = p_align;
			autoSize = p_autosize;
		}

		public void Format(string p_font, int p_size, TextFieldAligment p_align, TextFieldAutoSize p_autosize, Color p_color)
		{
			_font = p_font;
			size = p_size;
			textColor = p_color;
			aligment = p_align;
			autoSize = p_autosize;
		}

		public void Format(string p_font, int p_size, TextFieldAligment p_align, Color p_color)
		{
			_font = p_font;
			size = p_size;
			textColor = p_color;
			aligment = p_align;
		}

		public void Format(string p_font, int p_size, Color p_color)
		{
			_font = p_font;
			size = p_size;
			textColor = p_color;
		}

		protected override void OnDraw()
		{	
			Rect rect = _quad;
			GL.PushMatrix();
			GL.LoadIdentity();
			
			// Undoes the mask's viewport squeeze. With a 200x100 viewport on a 1000x500 stage, the
			// ratios are 0.2, so a render scale of 5 becomes 1. A zero offset then gives a pixel
			// matrix from 0 to 200 across and 100 to 0 down, mapping GUI pixels one to one into
			// the viewport.
			if(_displayState.mask)
			{
				// adjusting matrix correction
				Rect viewport = _displayState.viewport;
				Matrix4x4 transform = _displayState.render;	

				float viewRatioW = viewport.width / stage.width;
				float viewRatioH = viewport.height / stage.height;
				float m00 = transform.m00 * viewRatioW;
				float m11 = transform.m11 * viewRatioH;
				float m03 = transform.m03 * viewRatioW;
				float m13 = transform.m13 * viewRatioH;
				
				// GL pixel y grows upward, so the offset is measured down from the viewport's top.
				m13 = viewport.height - m13;
				
				GL.LoadPixelMatrix(
					-m03/m00,
					(-m03 + viewport.width)/m00,
					m13/m11,
					(m13 - viewport.height)/m11);
			}

			// Effects draw before the main text, so they appear beneath it. They receive the quad
			// with its position still set.
			if(_effect != null)
			{
				_effect.OnDraw(_style, rect, text);
			}
			
			rect.x = 0;
			rect.y = 0;

			GUI.SetNextControlName(_focusName);

			// The border is drawn only on Repaint and tinted through GUI.color, which is put back
			// afterwards.
			if(_border) if(Event.current.type == EventType.Repaint) {
				Color lastCol = GUI.color;
				GUI.color = _borderColor;
				_borderStyle.Draw(rect, false, true, true, false);
				GUI.color = lastCol;
			}

			// With the mouse disabled, every type falls back to SELECTABLE. DYNAMIC and SELECTABLE
			// discard any edits. INPUT and PASSWORD write the result back through text, which
			// keeps the measured content current.
			switch((_interactionState.mouseEnabled ? _type : TextFieldType.SELECTABLE))
			{
			case TextFieldType.DYNAMIC: GUI.Label(rect, text, _style); break;
			case TextFieldType.SELECTABLE: GUI.TextArea(rect, text, _maxChar, _style); break;
			case TextFieldType.INPUT: text = GUI.TextArea(rect, text, _maxChar, _style); break;
			case TextFieldType.PASSWORD: text = GUI.PasswordField(rect, text, _passwordChar, _maxChar, _style); break;
			}
			
			GL.PopMatrix();
		}

		public virtual string text
		{
			get{ return _text; }
			// Keeps _content in step, so textWidth and textHeight always measure the current text.
			set{ _text = _content.text = value; }
		}

		public TextField(string p_asset) : this(UILibrary.GetAsset<TextFieldFile>(p_asset))
		{
		}

		/// <summary>
		/// Chains to the parameterless constructor first so that the styles and defaults exist.
		/// Font name and size are written directly, and the style setter then loads the font once.
		/// </summary>
		public TextField(TextFieldFile p_style) : this()
		{
			_font  = p_style.label.font;
			_size = p_style.label.size;
			style = p_style.label.style;

			width  = p_style.transform.size.x;
			height = p_style.transform.size.y;
			x = p_style.transform.position.x;
			y = p_style.transform.position.y;
			px = p_style.transform.pivot.x;
			py = p_style.transform.pivot.y;
			sx = p_style.transform.scale.x;
			sy = p_style.transform.scale.y;
			reference = p_style.transform.reference;

			textColor  = p_style.label.color;
			autoSize = p_style.label.autosize;
			aligment = p_style.label.aligment;
		}

		public TextField()
		{
			// border
			_borderStyle.normal.background = UILibrary.BORDER_TEXTURE;
			_borderStyle.border = new RectOffset(1, 1, 1, 1);

			// A new GUIStyle has fontSize 0, which Unity treats as the font's own default size.
			_size = _style.fontSize;
			_font = "";
			_selectionColor = _cursorColor = Color.white;
			_style.normal.textColor = _textColor = Color.black;
			_border = false; _borderColor = Color.black;
			_type = TextFieldType.DYNAMIC;
			_autoSize = TextFieldAutoSize.ALL;
			_passwordChar = '*';
			_text = "";
			_maxChar = 4096;
			_style.clipping = TextClipping.Clip;
			_style.wordWrap = false;
		}
	}
}
