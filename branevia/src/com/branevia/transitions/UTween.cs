using UnityEngine;

namespace com.branevia.transitions
{
	/// <summary>
	/// Tween engine entry points that the system controller calls. No caller starts a tween, so
	/// there is nothing to set up or to advance.
	/// </summary>
	public class UTween
	{
		public static void Init()
		{
		}

		public static void UpdateAll()
		{
		}
	}
}
