/*
 * Hands a request's result to listeners. Each read-only property reads straight through to the
 * wrapped WWW, while type and dataContainer carry whatever the creator supplied. DisposeConnection
 * disposes that single WWW, which every property shares, so read what is needed before calling it.
 */
using UnityEngine;

namespace com.branevia.net {
	public class NetSendEvent {
		private WWW con;
		public AssetBundle assetBundle { get{ return con.assetBundle; } }
		public AudioClip audioClip { get{return con.audioClip; } }
		public string error { get { return con.error; } }
		public MovieTexture movieTexture { get {return con.movie; } }
		public AudioClip oggVorbis { get { return con.oggVorbis; } }
		public float progress { get { return con.progress; } }
		public System.Collections.Generic.Dictionary<string, string> responseHeaders { get { return con.responseHeaders; } }
		public int size { get { return con.size; } }
		public string text { get { return con.text; } }
		public Texture2D texture { get { return con.texture; } }
		/// <summary>
		/// The raw response bytes, exposed under the name file.
		/// </summary>
		public byte[] file { get { return con.bytes; } }
		public ThreadPriority threadPriority { get { return con.threadPriority; } }
		public float uploadProgress{ get { return con.uploadProgress; } }
		public string url { get { return  con.url; } }
		
		public NetSendEventType type;
		public object dataContainer;
		
		public NetSendEvent (NetSendEventType p_type, WWW p_con, object p_dataContainer) {
			type = p_type;
			con = p_con;
			dataContainer = p_dataContainer;
		}
		
		public void DisposeConnection() {
			con.Dispose();
		}
	}
}
