using UnityEngine;

namespace com.branevia.transitions.events
{
	/// <summary>
	/// Event handed to a UTweenEventDelegate.
	/// </summary>
	public class UTweenEvent
	{
	}
}
