/*
 * HTTP method chosen for a network send: either GET or POST.
 */
using UnityEngine;

namespace com.branevia.net
{
	public enum NetSendRequestType
	{
		GET 	,
		POST
	}
}
