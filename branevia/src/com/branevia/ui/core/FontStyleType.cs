/*
 * Font weights with italic variants. Each italic value is its plain weight plus one, for example
 * BOLD 16 and BOLD_ITALIC 17.
 */
using UnityEngine;

namespace com.branevia.ui.core
{
    public enum FontStyleType
    {
        REGULAR       = 0 ,
        ITALIC        = 1 ,
        THIN          = 2 ,
        THIN_ITALIC   = 3 ,
        LIGHT         = 4 ,
        LIGHT_ITALIC  = 5 ,
        MEDIUM        = 8 ,
        MEDIUM_ITALIC = 9 ,
        BOLD          = 16,
        BOLD_ITALIC   = 17
    }
}
