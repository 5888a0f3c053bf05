using UnityEngine;
using System;
using Object = UnityEngine.Object;

/// <summary>
/// Single callback shape shared by all BaseEvent dispatchers.
/// </summary>
public delegate void EventListener(BaseEvent p_event);
