using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Decrypts what the client ships or downloads encrypted (patch lists, the patch tips): AES-CBC
/// with PKCS7 padding, the key being SHA-256 of the settings' crypto_key, and the data the 16-byte
/// IV followed by the ciphertext.
/// </summary>
public class Crypto
{
	const int IV_SIZE = 16;

	byte[] key;

	/// <summary>
	/// Takes the key from App.conf, so it runs after Conf.Load.
	/// </summary>
	public void Init()
	{
		using (SHA256 sha = SHA256.Create())
		{
			key = sha.ComputeHash(Encoding.UTF8.GetBytes(App.conf.crypto_key ?? string.Empty));
		}
	}

	public string ClientDecrypt(byte[] data)
	{
		if (key == null)
			Init();

		if (data == null || data.Length < IV_SIZE * 2)
			throw new CryptographicException("Encrypted data too short: " + (data == null ? 0 : data.Length) + " bytes");

		byte[] iv = new byte[IV_SIZE];
		Buffer.BlockCopy(data, 0, iv, 0, IV_SIZE);

		using (Aes aes = Aes.Create())
		{
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = key;
			aes.IV = iv;

			using (ICryptoTransform decryptor = aes.CreateDecryptor())
			using (MemoryStream ms = new MemoryStream(data, IV_SIZE, data.Length - IV_SIZE))
			using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
			using (StreamReader reader = new StreamReader(cs, Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
