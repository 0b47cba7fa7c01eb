// Plain stand-in for the SelnoRel game server, not the server itself: an HttpListener on
// 127.0.0.1 whose answers come from a JSON file that whoever starts it writes, mapping a
// request's "$classname" to the response object to send back.
//   SelnoRelServer <port> <required client version> <answers.json> [encryption key]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace SelnoRelServer
{
	public class Server : IDisposable
	{
		/// <summary>
		/// One request as the stand-in received it, its body decrypted where it came encrypted.
		/// </summary>
		public class Received
		{
			public string Method;
			public string Path;
			public Dictionary<string, string> Headers;
			public string Body;
			public bool Encrypted;
		}

		private readonly HttpListener m_Listener = new HttpListener();
		private readonly string m_RequiredClientVersion;
		private readonly JsonObject m_Answers;
		private readonly byte[] m_Key;
		private readonly List<Received> m_Log = new List<Received>();

		public Server(int port, string requiredClientVersion, string answersFile, string encryptionKey = null)
		{
			m_RequiredClientVersion = requiredClientVersion;
			m_Answers = JsonNode.Parse(File.ReadAllText(answersFile)).AsObject();
			if (!string.IsNullOrEmpty(encryptionKey))
				m_Key = SHA256.HashData(Encoding.UTF8.GetBytes(encryptionKey));
			m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			m_Listener.Start();
			Task.Run(Listen);
		}

		/// <summary>
		/// Every request received so far, oldest first.
		/// </summary>
		public List<Received> Log
		{
			get { lock (m_Log) return m_Log.ToList(); }
		}

		private async Task Listen()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await m_Listener.GetContextAsync();
				}
				catch (Exception) when (!m_Listener.IsListening)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("[SelnoRelServer] " + e);
					context.Response.StatusCode = 500;
					context.Response.Close();
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			MemoryStream bodyStream = new MemoryStream();
			request.InputStream.CopyTo(bodyStream);
			Received received = new Received
			{
				Method = request.HttpMethod,
				Path = request.Url.AbsolutePath,
				Headers = request.Headers.AllKeys.ToDictionary(key => key.ToLowerInvariant(), key => request.Headers[key]),
			};
			byte[] body = bodyStream.ToArray();
			string reply;
			if (received.Path.StartsWith("/required-client-version/"))
			{
				reply = m_RequiredClientVersion;
			}
			else if (received.Path == "/api")
			{
				JsonNode batch = ParseBody(body, received);
				JsonArray responses = new JsonArray();
				foreach (JsonNode item in batch["r"].AsArray())
				{
					string className = (string)item["$classname"];
					JsonNode answer = m_Answers[className];
					responses.Add(answer != null
						? answer.DeepClone()
						: new JsonObject { ["$classname"] = "EvneDor.SelnoRelError", ["message"] = "The server stand-in has no answer for " + className });
				}
				reply = new JsonObject { ["r"] = responses }.ToJsonString();
			}
			else
			{
				context.Response.StatusCode = 404;
				reply = "";
			}
			lock (m_Log) m_Log.Add(received);
			Console.WriteLine("[SelnoRelServer] " + received.Method + " " + received.Path + (received.Encrypted ? " (encrypted)" : "")
				+ "\n  headers: " + string.Join(", ", received.Headers.Select(header => header.Key + "=" + header.Value))
				+ (received.Body != null ? "\n  body: " + received.Body : ""));

			byte[] replyBytes = Encoding.UTF8.GetBytes(reply);
			if (received.Encrypted)
				replyBytes = Encrypt(replyBytes);
			context.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
			context.Response.Close();
		}

		/// <summary>
		/// A plain JSON body as it is; anything else is decrypted with the key.
		/// </summary>
		private JsonNode ParseBody(byte[] body, Received received)
		{
			try
			{
				received.Body = Encoding.UTF8.GetString(body);
				return JsonNode.Parse(received.Body);
			}
			catch (JsonException) when (m_Key != null)
			{
				using (Aes aes = Aes.Create())
				{
					aes.Key = m_Key;
					received.Body = Encoding.UTF8.GetString(aes.DecryptCbc(body.AsSpan(16), body.AsSpan(0, 16)));
				}
				received.Encrypted = true;
				return JsonNode.Parse(received.Body);
			}
		}

		private byte[] Encrypt(byte[] plain)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = m_Key;
				byte[] iv = aes.IV;
				return iv.Concat(aes.EncryptCbc(plain, iv)).ToArray();
			}
		}

		public void Dispose()
		{
			m_Listener.Close();
		}

		public static void Main(string[] args)
		{
			if (args.Length < 3)
			{
				Console.Error.WriteLine("usage: SelnoRelServer <port> <required client version> <answers.json> [encryption key]");
				Environment.Exit(2);
			}
			using (new Server(int.Parse(args[0]), args[1], args[2], args.Length > 3 ? args[3] : null))
			{
				Console.WriteLine("[SelnoRelServer] listening on http://127.0.0.1:" + args[0] + "/");
				Task.Delay(-1).Wait();
			}
		}
	}
}
