/*
 * Bit flags for reference axes, with pivot in bits 0–1, position in bits 2–3, size in bits 4–5,
 * and ALL as 0x3F. Input states follow, where the toggled states add 0x20 to NONE (0), OVER (2)
 * and DOWN (6).
 */
using UnityEngine;

namespace com.branevia.ui.core
{
    public enum ReferenceFlag 
    {
        NONE = 0 ,
        PIVOT_X   = 0x1,
        PIVOT_Y   = 0x2,
        PIVOT_XY  = 0x3,

        POSITION_X  = 0x4,
        POSITION_Y  = 0x8 ,
        POSITION_XY = 0xC,

        SIZE_X  = 0x10,
        SIZE_Y  = 0x20 ,
        SIZE_XY = 0x30,
        ALL     = 0x3F
    }
    public enum InputState 
    {
        NONE = 0,
		IDLE,
		OVER,
		STAY,
		HOLD,
		OUT,
		DOWN,
        CLICK,
        UP,
        DISABLE,
        TOGGLE = 0x20,
		TOGGLE_OVER = 0x22,
		TOGGLE_DOWN = 0x26
	}
}
