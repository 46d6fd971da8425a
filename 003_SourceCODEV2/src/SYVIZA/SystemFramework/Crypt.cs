/*
 * Encrypts text with Rijndael under a key and IV that MD5 derives from one key string, and writes
 * the result as URL-safe Base64; DecryptStr reverses this and returns a fallback on failure.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SYVIZA.SystemFramework
{
	/// <summary>
	/// 加密页面参数：密文只含可以放在网址中的字符
	/// </summary>
	public class Crypt
	{
		private static SymmetricAlgorithm Algorithm(string key)
		{
			SymmetricAlgorithm algorithm = Rijndael.Create();
			using (MD5 md5 = MD5.Create())
			{
				// MD5's 16 bytes make a 128-bit key and fill the 16-byte IV.
				algorithm.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
				algorithm.IV = md5.ComputeHash(Encoding.UTF8.GetBytes("SYVIZA" + key));
			}
			return algorithm;
		}

		public static string EncryptStr(string text, string key)
		{
			using (SymmetricAlgorithm algorithm = Algorithm(key))
			using (ICryptoTransform transform = algorithm.CreateEncryptor())
			{
				byte[] data = Encoding.UTF8.GetBytes(text);
				data = transform.TransformFinalBlock(data, 0, data.Length);
				// '+', '/' and '=' become '-', '_' and '.', so the text can sit in a URL
				// unescaped.
				return Convert.ToBase64String(data).Replace('+', '-').Replace('/', '_').Replace('=', '.');
			}
		}

		//放在网址参数 (GET) 中的密文
		public static string Get_EncryptStr(string text, string key)
		{
			return EncryptStr(text, key);
		}

		//解密失败时返回 errorValue
		public static string DecryptStr(string text, string key, string errorValue)
		{
			try
			{
				using (SymmetricAlgorithm algorithm = Algorithm(key))
				using (ICryptoTransform transform = algorithm.CreateDecryptor())
				{
					// Bad Base64 throws FormatException, and a wrong key or damaged data usually
					// throws CryptographicException; both give errorValue.
					byte[] data = Convert.FromBase64String(text.Replace('-', '+').Replace('_', '/').Replace('.', '='));
					return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, 0, data.Length));
				}
			}
			catch (CryptographicException)
			{
				return errorValue;
			}
			catch (FormatException)
			{
				return errorValue;
			}
		}
	}
}
