/*
 * Wraps a single Unity WWW request: a constructor stores the URL, optional path, form, listener
 * and GET or POST type; StartConnection joins the URL, builds the request and starts timing;
 * Update must then be polled, reporting PROGRESS until the request finishes and then COMPLETE or
 * ERROR to the listener. GC marks completion and freezes the elapsed time.
 */
using System;
using System.Collections;
using UnityEngine;
using com.branevia.math;

namespace com.branevia.net
{
	public class ConnectionNode
	{
		
		private bool 				_isInit = false;
		private WWW 				_con;
		private string 				_url;
		private string 				_method;
		private WWWFormContainer 		_form;
		private NetSendRequestType		_type;
		private NetSendListener			_listener;
		
		private DateTime timeStart, timeEnd;
		private object dataContainer;
		/// <summary>
		/// Set true by Update once the request is done; the elapsed properties then use the
		/// recorded end time instead of the current time.
		/// </summary>
		public bool GC;

		public object DataContainer {
			get { return dataContainer; }
			set { dataContainer = value; }
		}
		
		public double TotalMillisecondsElapsed {
			get {
				DateTime tempTimeEnd;
				if (GC) { tempTimeEnd = timeEnd; }
				else { tempTimeEnd = DateTime.Now; }
				TimeSpan ts = tempTimeEnd - timeStart;
				return ts.TotalMilliseconds;
			}
		}
		
		public double TotalSecondsElapsed {
			get {
				DateTime tempTimeEnd;
				if (GC) { tempTimeEnd = timeEnd; }
				else { tempTimeEnd = DateTime.Now; }
				TimeSpan ts = tempTimeEnd - timeStart;
				return ts.TotalSeconds;
			}
		}
		
		public ConnectionNode(string url, NetSendListener listener, 
                              NetSendRequestType type)
		{
			_url = url;
			_listener = listener;
			_type = type;
		}

		public ConnectionNode(string url, WWWFormContainer form, NetSendListener listener, 
                              NetSendRequestType type)
		{
			_url = url;
			_form = form;
			_listener = listener;
			_type = type;
		}

		public ConnectionNode(string url, string method, WWWFormContainer form, NetSendListener listener, 
                              NetSendRequestType type)
		{
			_url = url;
			_method = method;
			_form = form;
			_listener = listener;
			_type = type;
		}

		public void StartConnection() {
			
			timeStart = DateTime.Now;
			timeEnd = DateTime.Now;
			
			if (!String.IsNullOrEmpty(_url)) {
				_url = _url.Trim();
				
				if (!String.IsNullOrEmpty(_method)) {
					_method = _method.Trim();
					
					// Joins base and path with exactly one slash, e.g. "api/" + "/users" and "api"
					// + "users" both become "api/users".
					if (_url[_url.Length - 1] == '/') {
						if (_method[0] == '/') {
							_url += _method.Substring(1);
						} else {
							_url += _method;
						}
					} else {
						if (_method[0] == '/') {
							_url += _method;
						} else {
							_url +=  "/" + _method;
						}
					}
                }
			} else {
				_url = "";
			}
			
			switch (_type) {
                
                    case NetSendRequestType.GET:
					if (_form != null) {
						// For GET the form is sent as a query string appended after '?'.
						_url = _url + "?" + _form.GETForm();
					}
					_con = new WWW(_url);
					break;
                    
                    case NetSendRequestType.POST:
					if (_form == null) {
						// Nueva post vacio, para generar el objeto 
						// se utiliza el byte[] null = "\0"
						WWWForm temp = new WWWForm();
						// A one-byte zero body gives WWW non-null post data, so the request is
						// still sent as a POST, using the default form headers.
						byte[] data = { 0 };
						Hashtable header = temp.headers;
						
						_con = new WWW(_url, data, header);
					} else {
						// dejar el POST por defecto.
						_con = new WWW(_url, _form.POSTForm());
					}
					break;
			}
		}
		
		public void Update() {
			// Does nothing before StartConnection has created the request.
			if (_con != null ) {			
				if (_con.isDone) {
					if (String.IsNullOrEmpty(_con.error)) {
						_listener(new NetSendEvent(NetSendEventType.COMPLETE, _con, dataContainer));
					} else {
						_listener(new NetSendEvent(NetSendEventType.ERROR, _con, dataContainer));
					}
					
					// Stamped when Update sees isDone, so the measured time depends on how often
					// Update is polled.
					timeEnd = DateTime.Now;
					GC = true;
				} else {
					_listener(new NetSendEvent(NetSendEventType.PROGRESS, _con, dataContainer));
					GC = false;
				}
			}
		}
	}
}
