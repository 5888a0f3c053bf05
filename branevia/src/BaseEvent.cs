using UnityEngine;
using System;
using Object = UnityEngine.Object;

/// <summary>
/// Single callback shape shared by all BaseEvent dispatchers.
/// </summary>
public delegate void EventListener(BaseEvent p_event);

/// <summary>
/// Event raised by an EventDispatcher: its type, the object that raised it, the object whose
/// listeners are running and the arguments it carries.
/// </summary>
public class BaseEvent
{
	public object type;
	public object target;
	public object currentTarget;
	public object args;
	public bool stopPropagation;

	public BaseEvent(object p_type, params object[] p_args)
	{
		type = p_type;
		args = p_args;
	}
}
