/*
 * Converts text to and from a Base64 cipher string. Both methods build the same TripleDES key from
 * an MD5 hash of one fixed passphrase, use ECB mode with PKCS7 padding, and mirror each other's
 * UTF-8 and Base64 steps, so Decrypt(Encrypt(s)) returns s.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class Crypto
{
	/// <summary>
	/// Both methods hash this to make the key, so changing it leaves earlier output undecryptable.
	/// </summary>
	private const string hashPass = "CRYPTO_PASSPHRASE_PLACEHOLDER";

	/// <summary>
	/// Encrypt the specified toEncrypt into a Base64String.
	/// </summary>
	/// <returns>
	/// Encrypted string
	/// </returns>
	/// <param name='toEncrypt'>
	/// String to be encrypted.
	/// </param>
	public static string Encrypt(string toEncrypt)
	{
		// Null or empty input is returned as is, not encrypted.
		if(string.IsNullOrEmpty(toEncrypt)) return toEncrypt;

		byte[] l_entry = UTF8Encoding.UTF8.GetBytes(toEncrypt);

		MD5CryptoServiceProvider l_encrypt = new MD5CryptoServiceProvider();
		// MD5 gives 16 bytes, which TripleDES accepts as a key; Decrypt must derive it exactly the
		// same way.
		byte[] l_key = l_encrypt.ComputeHash(UTF8Encoding.UTF8.GetBytes(hashPass));
		l_encrypt.Clear();

		TripleDESCryptoServiceProvider l_encryptProvider = new TripleDESCryptoServiceProvider();
		l_encryptProvider.Key = l_key;
		l_encryptProvider.Mode = CipherMode.ECB;
		l_encryptProvider.Padding = PaddingMode.PKCS7;
		ICryptoTransform l_toEncrypt  = l_encryptProvider.CreateEncryptor();
		byte[] l_cipher = l_toEncrypt.TransformFinalBlock(l_entry,0,l_entry.Length);
		l_encryptProvider.Clear();

		return Convert.ToBase64String(l_cipher, 0, l_cipher.Length);
	}

	public static string Decrypt(string cipherString)
	{
		// Unlike Encrypt, null comes back here as an empty string.
		if(string.IsNullOrEmpty(cipherString)) return string.Empty;
		
		// Text that is not valid Base64 makes this throw.
		byte[] l_entry = Convert.FromBase64String(cipherString);

		MD5CryptoServiceProvider l_encrypt = new MD5CryptoServiceProvider();
		byte[] l_key = l_encrypt.ComputeHash(UTF8Encoding.UTF8.GetBytes(hashPass));
		l_encrypt.Clear();

		TripleDESCryptoServiceProvider l_encryptProvider = new TripleDESCryptoServiceProvider();
		l_encryptProvider.Key = l_key;
		l_encryptProvider.Mode = CipherMode.ECB;
		l_encryptProvider.Padding = PaddingMode.PKCS7;
		ICryptoTransform l_toEncrypt  = l_encryptProvider.CreateDecryptor();
		byte[] l_cipher = l_toEncrypt.TransformFinalBlock(l_entry,0,l_entry.Length);
		l_encryptProvider.Clear();
		
		return UTF8Encoding.UTF8.GetString(l_cipher);
	}
}
