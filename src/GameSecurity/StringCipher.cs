using System;
using System.Security.Cryptography;
using System.Text;

namespace GameSecurity {
	/// <summary>
	/// Encodes saved text with AES-GCM under a key fixed in the code. The output is base64 of
	/// nonce, tag and cipher text; Decrypt throws on text that this class did not make.
	/// </summary>
	public static class StringCipher {
		static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("Zalladex save data"));
		const int NonceSize = 12, TagSize = 16;

		public static string Encrypt(string plainText) {
			byte[] plain = Encoding.UTF8.GetBytes(plainText);
			byte[] data = new byte[NonceSize + TagSize + plain.Length];
			RandomNumberGenerator.Fill(data.AsSpan(0, NonceSize));
			using(AesGcm aes = new AesGcm(key, TagSize))
				aes.Encrypt(data.AsSpan(0, NonceSize), plain, data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize));
			return Convert.ToBase64String(data);
		}

		public static string Decrypt(string cipherText) {
			byte[] data = Convert.FromBase64String(cipherText);
			byte[] plain = new byte[data.Length - NonceSize - TagSize];
			using(AesGcm aes = new AesGcm(key, TagSize))
				aes.Decrypt(data.AsSpan(0, NonceSize), data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize), plain);
			return Encoding.UTF8.GetString(plain);
		}
	}
}
