using UnityEngine;

namespace com.branevia.transitions
{
	/// <summary>
	/// Tween engine entry points that the system controller calls.
	/// </summary>
	public class UTween
	{
		protected static bool _initialized;

		public static void Init()
		{
			_initialized = true;
		}

		public static void UpdateAll()
		{
			if(!_initialized) return;
		}
	}
}
