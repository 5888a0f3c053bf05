/*
 * Text field behaviour: dynamic, selectable, input, or password input.
 */
using UnityEngine;

namespace com.branevia.ui.core
{
    public enum TextFieldType
    {
        DYNAMIC = 10 ,
        SELECTABLE = 11 ,
        INPUT = 12 ,
        PASSWORD = 13
    }
}
