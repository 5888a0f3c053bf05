/*
 * Which axes a text field grows on: none, width, height, or all.
 */
using UnityEngine;

namespace com.branevia.ui.core
{
    public enum TextFieldAutoSize
    {
        NONE = 0,
        WIDTH ,
        HEIGHT ,
        ALL
    }
}
