/*
 * Static entry point for HTTP requests. Each GET and POST overload builds a ConnectionNode from a
 * URL or the stored default, plus an optional form and an optional method string, starts it at
 * once and adds it to a shared list. Update, which SystemController calls every frame, advances
 * each listed node and then drops the ones whose GC flag is set. Init empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.branevia.net {
	public class NetSend  {
		public static string Version = "2.0";
		private static string strConnection;
		/// <summary>
		/// Every overload without a url argument uses this as its URL; it is null until assigned.
		/// </summary>
		public static string ConnectionDefault { get { return strConnection; } set { strConnection = value; } }
		
		private static List<ConnectionNode> cons = new List<ConnectionNode>();
		
		public NetSend () {
			// All members are static, and constructing an instance throws.
			throw new System.InvalidOperationException("Don't have a constructor");
		}
		public static void Init() {
			cons.Clear();
		}
		
		//------------------------------------------- GET -----------------------------------------------
		public static void GET(string url, NetSendListener listener) {
			ConnectionNode n = new ConnectionNode (url, listener, NetSendRequestType.GET);
			// The connection is started here, before the node joins the list that Update advances.
			n.StartConnection();
			Add(n);
		}
		public static void GET(string url, WWWFormContainer form, NetSendListener listener) {
			ConnectionNode n = new ConnectionNode (url, form, listener, NetSendRequestType.GET);
			n.StartConnection();
			Add(n);
		}
		
		public static void GET( NetSendListener listener) {
			ConnectionNode n = new ConnectionNode (ConnectionDefault, listener, NetSendRequestType.GET);
			n.StartConnection();
			Add(n);
		}
		public static void GET( NetSendListener listener, WWWFormContainer form) {
			ConnectionNode n = new ConnectionNode (ConnectionDefault, form, listener, NetSendRequestType.GET);
			n.StartConnection();
			Add(n);
		}
		public static void GET( NetSendListener listener, string method) {
			// The method string goes to a separate ConnectionNode constructor, with a null form.
			ConnectionNode n = new ConnectionNode (ConnectionDefault, method, null, listener, NetSendRequestType.GET);
			n.StartConnection();
			Add(n);
		}
		public static void GET( NetSendListener listener, string method, WWWFormContainer form ) {
			ConnectionNode n = new ConnectionNode (ConnectionDefault,method, form, listener, NetSendRequestType.GET);
			n.StartConnection();
			Add(n);
		}
		//-------------------------------- POST ----------------
		public static void POST(string url, NetSendListener listener) {
			ConnectionNode n = new ConnectionNode (url, listener, NetSendRequestType.POST);
			n.StartConnection();
			Add(n);
		}
		public static void POST(string url, WWWFormContainer form, NetSendListener listener) {
			ConnectionNode n = new ConnectionNode (url, form, listener, NetSendRequestType.POST);
			n.StartConnection();
			Add(n);
		}
		
		public static void POST(NetSendListener listener) {
			ConnectionNode n = new ConnectionNode (ConnectionDefault, listener, NetSendRequestType.POST);
			n.StartConnection();
			Add(n);
		}
	
		public static void POST(NetSendListener listener, string method) {
			ConnectionNode n = new ConnectionNode (ConnectionDefault,method, null, listener, NetSendRequestType.POST);
			n.StartConnection();
			Add(n);
		}
		public static void POST( NetSendListener listener, WWWFormContainer form) {
			ConnectionNode n = new ConnectionNode (ConnectionDefault, form, listener, NetSendRequestType.POST);
			n.StartConnection();
			Add(n);
		}
		public static void POST( NetSendListener listener, WWWFormContainer form, string method) {
			ConnectionNode n = new ConnectionNode (ConnectionDefault,method, form, listener, NetSendRequestType.POST);
			n.StartConnection();
			Add(n);
		}
		
		/// <summary>
		/// Add is public, so a node built elsewhere can also be listed; Add itself does not start
		/// the node.
		/// </summary>
		public static void Add(ConnectionNode node) {
			cons.Add(node);
		}
		public static void Update() {
			if(cons != null && cons.Count > 0) {
				// Finished nodes are collected first and removed after the loop, so removals never
				// shift the indices the loop is still walking.
				List<ConnectionNode> GC = new List<ConnectionNode>();
				for(int i = 0; i < cons.Count; i++) {
					ConnectionNode tConNode = cons[i];
					
					tConNode.Update();
					
					// GC is read right after the node's own Update, so a node that finishes this
					// frame is dropped in the same frame.
					if(tConNode.GC) GC.Add(tConNode);
				}
				foreach(ConnectionNode n in GC) {
					cons.Remove(n);
				}
				GC = null;
			}
		}
   
	
	}
}
