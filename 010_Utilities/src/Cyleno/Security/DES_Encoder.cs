using System;
using System.Text;
using System.Security.Cryptography;

namespace Cyleno.Security
{
	/// <summary>
	/// Symmetric encoder for stored user names and passwords; a string only decodes with the same
	/// keyword, salt, IV and encoding that encoded it.
	/// </summary>
	public class DES_Encoder
	{
		private static byte[] m_Salt = new byte[8] {0x00, 0x00, 0x00, 0x00, 
												    0x00, 0x00, 0x00, 0x00 };
		private static byte[] m_IV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		private const string m_sKeyWord = "KEYWORD_PLACEHOLDER";
		private const int KEY_SIZE = 64;
		
		/// <summary>
		/// Использует m_Salt для получения ключа шифрования
		/// </summary>
		/// <param name="iv">64-битный инициализирующий вектор цифрового шифрования</param>
		private static byte[] generateKey(byte[] iv)
		{
			// The same inputs always derive the same key, so EncodeString and DecodeString must
			// both pass m_IV here.
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(m_sKeyWord, m_Salt);
			return (pdb.CryptDeriveKey("DES", "SHA1", KEY_SIZE, iv));
		}

		/// <summary>
		/// Шифрует имя пользователя или пароль
		/// </summary>
		/// <param logString="str">Пароль, который требуется зашифровать</param>
		/// <returns></returns>
		public static string EncodeString(string str)
		{
			// Create a new DES encrypting service provider.
			DESCryptoServiceProvider desCSP = new DESCryptoServiceProvider();
			// Include the key size (64 bits) in our options.
			desCSP.KeySize = KEY_SIZE;
			// Get the derived key.
			desCSP.Key = generateKey(m_IV);
			// Set the Initialization Vector
			desCSP.IV = m_IV;
			// Create a new encryption transform
			ICryptoTransform desEncrypt = desCSP.CreateEncryptor();
			// Convert the string into a Unicode byte array.
			byte[] strB = UnicodeEncoding.Unicode.GetBytes(str);
			// Encrypt the bytes.
			byte[] byRes = desEncrypt.TransformFinalBlock(strB, 0, strB.Length);
			return Convert.ToBase64String(byRes);
		}
		[System.Diagnostics.DebuggerStepThrough()]
		private static byte[] FromBase64(string str) 
		{
			// Malformed Base64 becomes an empty array instead of an exception, and DecodeString
			// turns that into an empty result.
			try
			{
				return (Convert.FromBase64String(str));
			}
			catch (System.FormatException)
			{
				return (new byte[0]);
			}
		}

		/// <summary>
		/// Расшифровывает имя пользователя или пароль
		/// </summary>
		/// <param logString="str">Пароль, который требуется расшифровать</param>
		/// <returns></returns>
		public static string DecodeString(string str)
		{
			if (string.IsNullOrEmpty(str))
				return string.Empty;
			
			// Create a new DES encrypting service provider.
			DESCryptoServiceProvider desCSP = new DESCryptoServiceProvider();
			// Include the key size (64 bits) in our options.
			desCSP.KeySize = KEY_SIZE;
			// Get the derived key.
			desCSP.Key = generateKey(m_IV);
			// Set the Initialization Vector
			desCSP.IV = m_IV;
			// Create a new decryption transform
			ICryptoTransform desDecrypt = desCSP.CreateDecryptor();
			// Convert the Base64 string into a byte array.
			byte[] strB = FromBase64(str);
			// Covers both malformed Base64 and input that decodes to no bytes.
			if (strB.Length == 0)
				return (string.Empty);
			// Build a string from the decrypted bytes.
			byte[] byRes = desDecrypt.TransformFinalBlock(strB, 0, strB.Length);
			return UnicodeEncoding.Unicode.GetString(byRes);
		}

	}
}
