/*
 * Turns strings into Base64 text with DES and back, using a key made from a password. Encrypt puts
 * random filler in front of the UTF-8 text and its 4-byte length; Decrypt reads the length from
 * the end to cut the text back out.
 */
namespace Security
{
	using System;
	using System.Collections.Generic;
	using System.Security.Cryptography;
	using System.Text;

	public class StringEncryptor
	{
		private static Encoding shiftJis;

		private static RandomNumberGenerator random;

		/// <summary>
		/// A single static instance is shared by all encryptors, so Key and IV are set again before
		/// each transform.
		/// </summary>
		private static DESCryptoServiceProvider des;

		private byte[] key;

		static StringEncryptor()
		{
			shiftJis = Encoding.GetEncoding("sjis");
			random = RandomNumberGenerator.Create();
			des = new DESCryptoServiceProvider();
		}

		public StringEncryptor(string password)
		{
			this.key = this.DeriveKey(password);
		}

		public string Encrypt(string plainText)
		{
			byte[] lengthBytes = BitConverter.GetBytes(System.Text.Encoding.UTF8.GetByteCount(plainText));
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(plainText);
			// The buffer is rounded up by multiples of 10 and has 4 bytes for the length: 25 bytes
			// give (2+1)*10+4 = 34.
			int size = (bytes.Length / 10 + 1) * 10 + 4;
			byte[] buffer = new byte[size];
			// The whole buffer is filled with random bytes first, and the text and length then
			// overwrite its tail.
			random.GetBytes(buffer);
			lengthBytes.CopyTo(buffer, size - 4);
			// The text ends right where the length starts; with 25 bytes it begins at offset
			// 34-4-25 = 5, behind 1 to 10 filler bytes.
			bytes.CopyTo(buffer, size - 4 - bytes.Length);
			return Convert.ToBase64String(this.EncryptBytes(buffer));
		}

		public string Decrypt(string cipherText)
		{
			try
			{
				byte[] cipher = Convert.FromBase64String(cipherText);
				byte[] plain = this.DecryptBytes(cipher);
				// Anything shorter than the length field decrypts to an empty string.
				if (plain.Length < 4)
				{
					return string.Empty;
				}
				int length = BitConverter.ToInt32(plain, plain.Length - 4);
				return System.Text.Encoding.UTF8.GetString(plain, plain.Length - 4 - length, length);
			}
			catch (FormatException)
			{
				// Invalid Base64 or a failed decryption also gives an empty string instead of an
				// exception.
				return string.Empty;
			}
			catch (CryptographicException)
			{
				return string.Empty;
			}
		}

		private byte[] EncryptBytes(byte[] data)
		{
			des.Key = this.key;
			// The key also serves as the IV.
			des.IV = this.key;
			ICryptoTransform cryptoTransform = des.CreateEncryptor();
			byte[] result = cryptoTransform.TransformFinalBlock(data, 0, data.Length);
			cryptoTransform.Dispose();
			return result;
		}

		private byte[] DecryptBytes(byte[] data)
		{
			des.Key = this.key;
			des.IV = this.key;
			ICryptoTransform cryptoTransform = des.CreateDecryptor();
			byte[] result = cryptoTransform.TransformFinalBlock(data, 0, data.Length);
			cryptoTransform.Dispose();
			return result;
		}

		private byte[] DeriveKey(string password)
		{
			// The 16-byte MD5 hash of the password's Shift-JIS bytes is folded to the 8-byte DES
			// key by XORing byte i with byte i+8.
			byte[] array = new MD5CryptoServiceProvider().ComputeHash(shiftJis.GetBytes(password));
			byte[] array2 = new byte[8];
			for (int i = 0; i < 8; i++)
			{
				array2[i] = (byte)(array[i] ^ array[i + 8]);
			}
			return array2;
		}

		private byte[] CopyKeyBytes(byte[] source, int size)
		{
			byte[] array = new byte[size];
			for (int i = 0; i < source.Length; i++)
			{
				array[i] = source[i];
				if (i == 8 - 1)
				{
					break;
				}
			}
			return array;
		}
	}
}
