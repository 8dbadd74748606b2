using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

internal static class StringCipher
{
	private static Dictionary<int, object> _table;
	private static int _key;  // key to dictionary
	private static bool _useAesCryptoServiceProvider;

	static StringCipher()
	{
		Startup();
	}

	private static void Startup()
	{
		// The one dictionary is both the lock object and the table of stored objects.
		_table = new Dictionary<int, object>();

		// An unset, blank or unparsable setting leaves the flag false, so RijndaelManaged is the
		// default; only a value that parses as true selects AesCryptoServiceProvider.
		string reservedValue = System.Configuration.ConfigurationManager.AppSettings["Pelriren.ReservedSetting1"];
		if (!string.IsNullOrEmpty(reservedValue?.Trim()))
		{
			bool result;
			if (bool.TryParse(reservedValue, out result))
				_useAesCryptoServiceProvider = result;
		}

		object cryptoObject;

		if (_useAesCryptoServiceProvider)
		{
			AesCryptoServiceProvider x = new AesCryptoServiceProvider();
			// random key value
			x.GenerateKey();
			// random IV value
			x.GenerateIV();
			cryptoObject = x;
		}
		else
		{
			RijndaelManaged x = new RijndaelManaged();
			// random key value
			x.GenerateKey();
			// random IV value
			x.GenerateIV();
			cryptoObject = x;
		}

		// The provider lives in the shared table and only its key is kept here. Encrypt and
		// Decrypt look it up on every call, so unregistering or replacing this entry breaks both.
		_key = Register(cryptoObject);
	}

	//store a object to the random table and return the key value.
	public static int Register(object o)
	{
		Random r = new Random();

		// Keys run from 1 to int.MaxValue - 1, so 0 and negative numbers never name a stored
		// object; Unregister relies on this to ignore them.
		int key = r.Next(1, int.MaxValue);
		lock (_table)
		{
			// Redraw until the key is free, so an existing entry is never overwritten.
			while (_table.ContainsKey(key))
			{
				key = r.Next(1, int.MaxValue);
			}
			_table.Add(key, o);
		}

		return key;
	}

	//get stored object to the random table.
	public static object Get(int key)
	{
		object o;
		lock (_table)
		{
			_table.TryGetValue(key, out o);
		}
		return o;
	}

	//replace stored object in the random table and return the previous one.
	public static object Replace(int key, object value)
	{
		object o;
		lock (_table)
		{
			_table.TryGetValue(key, out o);
			_table[key] = value;
		}

		return o;
	}
	public static void Unregister(int key)
	{
		// Zero and negative keys are never issued by Register, so there is nothing to remove.
		if (key <= 0)
			return;
		lock (_table)
		{
			_table.Remove(key);
		}
	}

	//encrypt: take a string, encrypt using the AES/Rijndael
	public static byte[] Encrypt(string plainText)
	{
		Payload payload;
		payload.Text = plainText;
		byte[] encryptedTextByteArray;

		// Each message gets a random IV of one block, written in front of its bytes, so equal
		// texts never give equal bytes.
		byte[] iv = new byte[16];
		using (RandomNumberGenerator random = RandomNumberGenerator.Create())
		{
			random.GetBytes(iv);
		}

		// The flag is read on every call and must match the type stored under _key, or the cast
		// throws InvalidCastException.
		if (_useAesCryptoServiceProvider)
		{
			AesCryptoServiceProvider provider = (AesCryptoServiceProvider)Get(_key);
			using (ICryptoTransform crypto = provider.CreateEncryptor(provider.Key, iv))
			{
				encryptedTextByteArray = EncryptHelper(crypto, ref payload);
			}
		}
		else
		{
			RijndaelManaged provider = (RijndaelManaged)Get(_key);
			using (ICryptoTransform crypto = provider.CreateEncryptor(provider.Key, iv))
			{
				encryptedTextByteArray = EncryptHelper(crypto, ref payload);
			}
		}
		byte[] message = new byte[iv.Length + encryptedTextByteArray.Length];
		iv.CopyTo(message, 0);
		encryptedTextByteArray.CopyTo(message, iv.Length);
		return message;
	}

	//Decrypt: Will take Encrypted bytes and will decrypt them to 
	//a plain sting
	public static string Decrypt(byte[] cipherText)
	{
		ICryptoTransform crypto = null;
		// The first block is the message's IV, as Encrypt writes it.
		byte[] iv = new byte[16];
		Array.Copy(cipherText, iv, iv.Length);
		try
		{
			if (_useAesCryptoServiceProvider)
			{
				AesCryptoServiceProvider provider = (AesCryptoServiceProvider)Get(_key);
				crypto = provider.CreateDecryptor(provider.Key, iv);
			}
			else
			{
				RijndaelManaged provider = (RijndaelManaged)Get(_key);
				crypto = provider.CreateDecryptor(provider.Key, iv);
			}
			// The key is generated once per run, so bytes from an earlier run cannot be
			// decrypted.
			using (MemoryStream memoryStreamCipherText = new MemoryStream(cipherText, iv.Length, cipherText.Length - iv.Length))
			{
				using (CryptoStream cryptoStream = new CryptoStream(memoryStreamCipherText, crypto, CryptoStreamMode.Read))
				{
					using (StreamReader streamReader = new StreamReader(cryptoStream, Encoding.UTF8))
					{
						return streamReader.ReadToEnd();
					}
				}
			}
		}
		finally
		{
			// The transform is disposed here rather than by a using block, because it is made
			// inside the branch that picks the provider.
			crypto?.Dispose();
		}
	}
	private static byte[] EncryptHelper(ICryptoTransform transform, ref Payload payload)
	{
		using (MemoryStream strm = new MemoryStream())
		{
			using (CryptoStream cryptoStream = new CryptoStream(strm, transform, CryptoStreamMode.Write))
			{
				using (StreamWriter streamWriter = new StreamWriter(cryptoStream, Encoding.UTF8))
				{
					streamWriter.Write(payload.Text);
				}
				// The StreamWriter is already disposed, which flushed the final padded block into
				// strm. Reading the array any earlier would lose that block.
				return strm.ToArray();
			}
		}
	}

	[StructLayout(LayoutKind.Auto)]
	private struct Payload
	{
		public string Text;
	}
}
