using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class HashTools
{
	/// <summary>
	/// Encrypt a string into a Hashed MD5 string
	/// </summary>
	/// <param name="input">
	/// Text to be encrypted.
	/// </param>
	public static string CalculateMD5Hash(string input)
	{
		MD5 l_md5 = System.Security.Cryptography.MD5.Create();
		// ASCII encoding turns non-ASCII characters into '?', so such inputs can hash alike.
		byte[] l_inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
		byte[] l_hash = l_md5.ComputeHash(l_inputBytes);
		
		StringBuilder l_str = new StringBuilder();
		
		for(int i=0; i<l_hash.Length; i++)
		{
			l_str.Append(l_hash[i].ToString("X2"));
		}
		
		// Gives 32 lowercase hex characters, two per hash byte.
		return l_str.ToString().ToLower();
	}
}
