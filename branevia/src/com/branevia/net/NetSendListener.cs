/*
 * Outcome kinds of a network send and the callback that receives them.
 */
using UnityEngine;

namespace com.branevia.net
{
	public enum NetSendEventType
	{
		COMPLETE , PROGRESS , ERROR
	}
	public delegate void NetSendListener(  NetSendEvent ne );
}
