using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace com.branevia.net {
	/// <summary>
	/// Collects text fields for GET or POST and binary data for POST, in a single WWWForm.
	/// </summary>
	public class WWWFormContainer {
		private Dictionary<string, string> data;
		private WWWForm form;
		private Encoding encode;
		
		public WWWFormContainer() {
			form = new WWWForm();
			data = new Dictionary<string, string>();
		}
		
		public void AddField(string fieldName, int value) {
			// Dictionary.Add throws on a duplicate field name.
			data.Add(fieldName, value.ToString());
		}
		public void AddField(string fieldName, float value) {
			// The invariant culture keeps the decimal separator a point on every device.
			data.Add(fieldName, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		public void AddField(string fieldName, string value) {
			data.Add(fieldName, value);
		}
		public void AddField(string fieldName, string value, Encoding e) {
			data.Add(fieldName, EncodingConvert(e,value));
		}
		public void AddBinaryData (string field, byte[] contents) {
			form.AddBinaryData(field, contents);
		}
		
		/* ======================= */
		/* = Enconding Converter = */
		/* ======================= */
		private string EncodingConvert(Encoding e, string str) {
			// Round-trips the string through the encoding, so characters it cannot represent come
			// back replaced.
			byte[] buffer = e.GetBytes(str);
			char[] chars = new char[e.GetCharCount (buffer, 0, buffer.Length)];
			e.GetChars (buffer, 0, buffer.Length, chars, 0);
			
			return new string (chars);
		}
		/* =============== */
		/* = Retorno WWW = */
		/* =============== */
		public WWWForm POSTForm() {
			foreach(KeyValuePair<string, string> v in data) {
				form.AddField(v.Key, v.Value);
			}
			// The text fields now stand in the form, so a second call does not add them again.
			data.Clear();
			
			return form; 
		}
		
		public string GETForm() {
			string str ="";
			
			foreach(KeyValuePair<string, string> v in data) {
				// Names and values are URL-escaped; for example a=1 and b="x y" produce "a=1&b=x%20y".
				str += System.Uri.EscapeDataString(v.Key) + "=" + System.Uri.EscapeDataString(v.Value) + "&";
			}
			
			// Removes the trailing "&" and leaves an empty string unchanged.
			return str.Length > 0 ? str.Substring(0, str.Length-1) : str;
		}
		
	}
	
}
