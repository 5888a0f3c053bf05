/*
 * Contract for objects that are driven by a parameterless Update call.
 */
using UnityEngine;

namespace com.branevia.system {
	public interface IUpdateable {
		
		void Update ();

	}

}
