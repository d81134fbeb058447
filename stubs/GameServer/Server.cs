/*
 * The game-server stand-in. It answers the two hosts the game names (StaticManager.appServerURL
 * and dlServerURL) inside the Player's process. The real server's RSA private key is not here, so
 * instead of decrypting "ssk" it takes the session key from WWWEncryption.SSSK; "crypt" is
 * decrypted with the game's own layout, unpacked into the game's Data.*Send class, and the
 * answer is the game's Data.*Receive, packed and encrypted with WWWEncryption.EncryptWWW. Every
 * answer is computed from the request and the store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Common;

namespace GameServer
{
	public class Reply
	{
		public string Text;
		public byte[] Bytes;
		public string Error;
		public Dictionary<string, string> Headers = new Dictionary<string, string>();
	}

	public class Session
	{
		public string Id;
		public string Login;
		public User User;
	}

	public class Context
	{
		public Server Server;
		public Store Store;
		public Session Session;
		public User User { get { return Session != null ? Session.User : null; } }
		public IDictionary<string, string> Fields;
		public IDictionary<string, byte[]> Binaries;
		public Reply Reply;

		/// <summary>
		/// Starts a session for the user and hands it to the client as cookies.
		/// </summary>
		public void StartSession(User user)
		{
			Session = new Session { Id = WWWEncryption.GenerateKey(), Login = WWWEncryption.GenerateKey(), User = user };
			Server.Sessions[Session.Id] = Session;
			Reply.Headers["SET-COOKIE"] = "clESID=" + Session.Id + "; path=/\nclLOGIN=" + Session.Login + "; path=/";
		}
	}

	public partial class Server
	{
		/// <summary>
		/// "" answers normally; "maintenance" (91), "version" (31), "tempban" (106) and "ban"
		/// (107) answer every call with that status; "broken" answers what no client can read;
		/// "fail:PATH" answers that path alone with a failure status (1).
		/// </summary>
		public string Mode = "";

		public readonly Store Store;
		public readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();

		readonly Dictionary<string, Func<Context, byte[], object>> _routes = new Dictionary<string, Func<Context, byte[], object>>();
		readonly MsgPack.ObjectPacker _packer = new MsgPack.ObjectPacker();
		readonly string _dataFolder;

		public Server(string dataFolder)
		{
			_dataFolder = dataFolder;
			string here = Path.GetDirectoryName(typeof(Server).Assembly.Location);
			Store = Store.Open(dataFolder == null ? null : Path.Combine(dataFolder, "server-store.json"), Path.Combine(here, "seed.json"));
			// Each area of the server (a partial file) adds its routes in a method named Add...Routes.
			foreach (var method in typeof(Server).GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
			{
				if (method.Name.StartsWith("Add") && method.Name.EndsWith("Routes")) method.Invoke(this, null);
			}
		}

		void On<TSend>(string path, Func<Context, TSend, object> handler)
		{
			_routes[path] = (context, plain) => handler(context, _packer.Unpack<TSend>(plain));
		}

		public bool Serves(string url)
		{
			return url.StartsWith(StaticManager.appServerURL) || url.StartsWith(StaticManager.dlServerURL);
		}

		public Reply Handle(string url, IDictionary<string, string> fields, IDictionary<string, byte[]> binaries, IDictionary<string, string> headers)
		{
			var reply = new Reply();
			if (url.StartsWith(StaticManager.dlServerURL))
			{
				return Download(url.Substring(StaticManager.dlServerURL.Length), reply);
			}
			// appServerURL + path + "/" + platform + "/" + version
			string[] parts = url.Substring(StaticManager.appServerURL.Length).Split('/');
			string path = string.Join("/", parts, 0, Math.Max(0, parts.Length - 2));
			Func<Context, byte[], object> route;
			if (!_routes.TryGetValue(path, out route))
			{
				reply.Error = "404 Not Found";
				return reply;
			}
			if (Mode == "broken")
			{
				reply.Text = "<html>Service Unavailable</html>";
				return reply;
			}
			var context = new Context { Server = this, Store = Store, Fields = fields, Binaries = binaries, Reply = reply, Session = FindSession(headers) };
			object answer = StatusOfMode() ?? (Mode == "fail:" + path ? Fail(1, "エラーが発生しました。") : null) ?? route(context, fields.ContainsKey("crypt") ? Decrypt(fields["crypt"]) : null);
			reply.Text = WWWEncryption.EncryptWWW(answer);
			return reply;
		}

		object StatusOfMode()
		{
			switch (Mode)
			{
				case "maintenance": return Fail(StaticManager.WWW_STATUS_MAINTENANCE, "ただいまメンテナンス中です。\n終了までしばらくお待ちください。");
				case "version": return Fail(StaticManager.WWW_STATUS_ERR_VERSION, "新しいバージョンがあります。");
				case "tempban": return Fail(StaticManager.WWW_STATUS_TEMPORARY_BAN, "このアカウントは一時停止されています。");
				case "ban": return Fail(StaticManager.WWW_STATUS_BAN, "このアカウントは停止されています。");
			}
			return null;
		}

		/// <summary>
		/// An answer with only a status and a message; every reply class has both fields.
		/// </summary>
		public static Dictionary<string, object> Fail(int result, string message)
		{
			return new Dictionary<string, object> { { "result", (uint)result }, { "message", message } };
		}

		Session FindSession(IDictionary<string, string> headers)
		{
			string cookie;
			if (headers == null || !headers.TryGetValue("Cookie", out cookie)) return null;
			foreach (string part in cookie.Split(';'))
			{
				string[] pair = part.Trim().Split(new[] { '=' }, 2);
				Session session;
				if (pair.Length == 2 && pair[0] == "clESID" && Sessions.TryGetValue(pair[1], out session)) return session;
			}
			return null;
		}

		/// <summary>
		/// The layout of WWWEncryption: Base64(IV[32] + Rijndael-256 CBC ciphertext) under the
		/// session key.
		/// </summary>
		static byte[] Decrypt(string crypt)
		{
			byte[] all = Convert.FromBase64String(crypt);
			using (var rijndael = new RijndaelManaged { Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7, KeySize = 256, BlockSize = 256 })
			{
				rijndael.Key = Encoding.UTF8.GetBytes(WWWEncryption.SSSK);
				rijndael.IV = Sub(all, 0, 32);
				byte[] content = Sub(all, 32, all.Length - 32);
				using (ICryptoTransform decryptor = rijndael.CreateDecryptor())
				{
					return decryptor.TransformFinalBlock(content, 0, content.Length);
				}
			}
		}

		static byte[] Sub(byte[] bytes, int start, int length)
		{
			var part = new byte[length];
			Array.Copy(bytes, start, part, 0, length);
			return part;
		}

		/// <summary>
		/// The picture an upload sent in a binary field of its form; null when the form has none.
		/// </summary>
		static byte[] Picture(Context context, string field)
		{
			byte[] bytes;
			return context.Binaries != null && context.Binaries.TryGetValue(field, out bytes) && bytes.Length > 0 ? bytes : null;
		}

		/// <summary>
		/// Keeps an uploaded picture in the data folder under the name its route records, for the
		/// download server.
		/// </summary>
		void Keep(string name, byte[] picture)
		{
			if (_dataFolder != null) File.WriteAllBytes(Path.Combine(_dataFolder, name), picture);
		}

		/// <summary>
		/// The download server: an image is the kept upload of its name, or else a blank PNG; anything
		/// else a placeholder bundle listing its assets (where BundleAssets names them, or an interior
		/// bundle's sprites).
		/// </summary>
		Reply Download(string path, Reply reply)
		{
			string[] names;
			string kept = _dataFolder == null ? null : Path.Combine(_dataFolder, Path.GetFileName(path));
			reply.Bytes = path.EndsWith(".png") ? (File.Exists(kept) ? File.ReadAllBytes(kept) : new UnityEngine.Texture2D(8, 8).EncodeToPNG())
				: Encoding.UTF8.GetBytes(BundleAssets.TryGetValue(path, out names) ? string.Join("\n", names) : InteriorBundleNames(path));
			return reply;
		}
	}
}
