using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace EvneDor
{
	/// <summary>
	/// A netter whose request bodies and replies are AES encrypted with the key the game sets.
	/// On the wire a body is the 16-byte IV followed by the AES-CBC ciphertext of the JSON text.
	/// </summary>
	public class EncryptedSelnoRelter : BasicSelnoRelter
	{
		public EncryptedSelnoRelter(List<string> endPointUrls, Options defaultOptions) : base(endPointUrls, defaultOptions) {
		}

		/// <summary>
		/// The secret shared with the server; its SHA-256 hash is the AES key. Without one, bodies
		/// go out and come back as plain JSON.
		/// </summary>
		public string EncryptionKey;

		private Aes CreateAes()
		{
			Aes aes = Aes.Create();
			aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(EncryptionKey));
			return aes;
		}

		protected override byte[] GenerateRequestBytes(string requestString)
		{
			byte[] plainBytes = base.GenerateRequestBytes(requestString);
			if (string.IsNullOrEmpty(EncryptionKey))
			{
				return plainBytes;
			}
			using (Aes aes = CreateAes())
			{
				byte[] iv = aes.IV;
				byte[] cipherBytes = aes.EncryptCbc(plainBytes, iv);
				byte[] body = new byte[iv.Length + cipherBytes.Length];
				iv.CopyTo(body, 0);
				cipherBytes.CopyTo(body, iv.Length);
				return body;
			}
		}

		/// <summary>
		/// A reply that does not decrypt, such as a plain error page, is handed on as it came.
		/// </summary>
		public override void HandleResponses(UnityEngine.WWW www, SelnoRelRequest[] requests, Options options)
		{
			string responseString = www.text;
			if (!string.IsNullOrEmpty(EncryptionKey))
			{
				try
				{
					using (Aes aes = CreateAes())
					{
						byte[] body = www.bytes;
						responseString = Encoding.UTF8.GetString(aes.DecryptCbc(body.AsSpan(16), body.AsSpan(0, 16)));
					}
				}
				catch (Exception e) when (e is CryptographicException || e is ArgumentException)
				{
				}
			}
			HandleResponses(responseString, requests, options);
		}
	}
}
