/*
 * Text alignment choices: left, center, right, or centered at the bottom.
 */
using UnityEngine;

namespace com.branevia.ui.core
{
    public enum TextFieldAligment
    {
        LEFT = 6  ,
        CENTER = 7 ,
        RIGHT = 8 ,
        CENTER_BOTTOM = 10
    }
}
