using System.Collections.Generic;

/// <summary>
/// Keeps the listeners of each event type and calls them, in the order they were added, when an
/// event of that type is dispatched.
/// </summary>
public class EventDispatcher<T>
{
	protected Dictionary<T, List<EventListener>> _listeners = new Dictionary<T, List<EventListener>>();

	public void AddListener(T p_type, EventListener p_listener)
	{
		List<EventListener> list;
		if(!_listeners.TryGetValue(p_type, out list)) _listeners[p_type] = list = new List<EventListener>();
		if(!list.Contains(p_listener)) list.Add(p_listener);
	}

	public void RemoveListener(T p_type, EventListener p_listener)
	{
		List<EventListener> list;
		if(_listeners.TryGetValue(p_type, out list)) list.Remove(p_listener);
	}

	public virtual void Dispatch(BaseEvent p_event)
	{
		List<EventListener> list;
		if(p_event.type is T && _listeners.TryGetValue((T)p_event.type, out list))
		{
			// A copy, so a listener may add or remove listeners while the event runs.
			foreach(EventListener listener in list.ToArray()) listener(p_event);
		}
	}

	/// <summary>
	/// Raises a plain BaseEvent on this object only; it does not bubble.
	/// </summary>
	public void Dispatch(T p_type, params object[] p_args)
	{
		BaseEvent e = new BaseEvent(p_type, p_args);
		e.target = e.currentTarget = this;
		Dispatch(e);
	}
}
