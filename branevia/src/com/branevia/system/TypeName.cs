/*
 * String constants for short type names as System.Type.Name reports them, so int appears as Int32
 * and float as Single.
 */
using System;
namespace com.branevia.system
{
	public class TypeName
	{
		public const string INT = "Int32",
							UINT = "UInt32",
							CHAR = "Char",
							FLOAT = "Single",
							DOUBLE = "Double",
							VECTOR2 = "Vector2",
							VECTOR3 = "Vector3",
							VECTOR4 = "Vector4",
							QUATERNION = "Quaternion",
							COLOR = "Color",
							XCOLOR = "XColor",
							RECT = "Rect",
							TEXTURE = "Texture",
							GUICONTENT = "GUIContent",
							TRANSFORM = "Transform",
							STRING = "String",
							KEYCODE = "KeyCode"
							;
	}


}
