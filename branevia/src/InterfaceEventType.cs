/*
 * UI event kinds. INITIALIZE is 0xffff, and the rest count up from ADDED at 0x10000, so REMOVED is
 * 0x10001.
 */
using UnityEngine;

public enum InterfaceEventType 
{
    INITIALIZE	= 0xffff ,
    ADDED 		= 0x10000	,
    REMOVED 			,

    UPDATE				,
    DRAW				,
    RESIZE				,
    FULL_SCREEN			,
    
    MOUSE_OVER			,
    MOUSE_OUT			,
    MOUSE_STAY			,
    MOUSE_MOVE			,
    MOUSE_WHEEL			,
    MOUSE_DOWN			,
    MOUSE_UP			,
    MOUSE_HOLD			,
    MOUSE_CLICK			,
    MOUSE_MULTI_CLICK	,
    INPUT_DOWN			,
    INPUT_UP			,
    INPUT_HOLD			,
    INPUT_CLICK			,
    INPUT_MULTI_CLICK	,
    SELECT				,
    UNSELECT			,
    CHANGE				,

    OPEN				,
    CLOSE
}
