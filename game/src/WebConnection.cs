/*
 * Wraps one WWW request: a GET when there is no form, a POST when there is one. The request is
 * started once, polled with IsDone until it finishes, then disposed. The listener fires a single
 * time, on the first poll that sees the request done, whether it succeeded or failed. It receives
 * this object, so it can read connection and data.
 */
using UnityEngine;

public delegate void WebConnectionListener(WebConnection p_connection);

public class WebConnection
{
	public WWW connection;
	
	private bool _running;
	/// <summary>
	/// Cleared after its one call, so later IsDone polls do not notify again.
	/// </summary>
	private event WebConnectionListener _listener;
	private string _address;
	private WWWForm _form;
	
	/// <summary>
	/// Set by the caller before Start. When it is non-empty and a form exists, it is hashed into
	/// the key field.
	/// </summary>
	public string data;
	
	public WebConnection()
	{
		_running = false;
	}
	public WebConnection(string p_address, WWWForm p_form) : this()
	{
		_address = p_address;
		_form = p_form;
	}
	public WebConnection(string p_address) : this()
	{
		_address = p_address;
	}
	public WebConnection(string p_address, WWWForm p_form, WebConnectionListener p_listener) : this(p_address, p_form)
	{
		_listener = p_listener;
	}
	public WebConnection(string p_address, WebConnectionListener p_listener) : this (p_address)
	{
		_listener = p_listener;
	}
	
	public void Start()
	{
		// Repeated Start calls do nothing until Dispose resets _running.
		if(_running)
			return;
			
		_running = true;
		
		Debug.Log("CONNECTION START[" + _address + "]");
		if(_form != null)
		{
			if(!string.IsNullOrEmpty(data))
			{
				// The key is the MD5 of data, the current WebserviceController token and a fixed
				// suffix. The token is read when the request starts, not when it was queued.
				string key = HashTools.CalculateMD5Hash(data + WebserviceController._token + "SALT_PLACEHOLDER");
				_form.AddField("key", key);
			}
			
			connection = new WWW(_address, _form);
		}
		else
		{
			connection = new WWW(_address);
		}
	}
	
	public bool IsDone()
	{
		// Returns false before Start and after Dispose, because connection is null by then.
		if(!_running) return false;
		if(connection == null) return false;
		
		if(connection.isDone)
		{
			if(string.IsNullOrEmpty(connection.error))
			{
				Debug.Log("CONNECTION DONE[" + _address + "]");
			}
			else
			{
				Debug.Log("CONNECTION ERROR[" + _address + "]: " + connection.error);
			}
			
			// A null listener skips notification, but polling still reports completion.
			if(_listener != null)
			{
				_listener(this);
				_listener = null;
			}
		}
		
		return connection.isDone;
	}
	
	public void Dispose()
	{
		// If no request was ever made, this returns early and leaves _running as it was.
		if(connection == null) return;
		
		connection.Dispose();
		connection = null;
		
		_running = false;
	}
}
