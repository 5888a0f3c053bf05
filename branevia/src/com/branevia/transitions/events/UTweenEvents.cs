/*
 * Tween lifecycle event kinds, numbered from zero, and their listener delegate.
 */
using UnityEngine;

namespace com.branevia.transitions.events
{
    public enum UTweenEventType 
	{
		START = 0 , UPDATE , COMPLETE
	}
	public delegate void UTweenEventDelegate( UTweenEvent e );
}
