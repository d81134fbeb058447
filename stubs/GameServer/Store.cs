/*
 * Part of the game-server stand-in: the one store of everything the server keeps, in memory and
 * in a file in the Player's data folder, first filled from seed.json.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace GameServer
{
	public class User
	{
		public int user_id;
		public string owner_id;
		public string password;
		public string name;
		public string transfer_code;
		public string transfer_password;
		/// <summary>
		/// The profile user/get answers; user_id, name and the flags that depend on who asks are
		/// filled in when it is sent.
		/// </summary>
		public Data.UserData profile = new Data.UserData();
		public uint last_login;
	}

	/// <summary>
	/// Each area of the server adds its own records in a partial file, and its seed data in a
	/// seed*.json file beside seed.json.
	/// </summary>
	public partial class Store
	{
		public int next_user_id;
		public List<User> users = new List<User>();

		string _path;

		public static Store Open(string path, string seedPath)
		{
			string json = File.Exists(path) ? File.ReadAllText(path) : Seed(Path.GetDirectoryName(seedPath));
			Store store = JsonMapper.ToObject<Store>(json);
			store._path = path;
			return store;
		}

		static string Seed(string folder)
		{
			var all = new JsonData();
			all.SetJsonType(JsonType.Object);
			foreach (string file in Directory.GetFiles(folder, "seed*.json"))
			{
				JsonData part = JsonMapper.ToObject(File.ReadAllText(file));
				foreach (string key in part.Keys)
				{
					// a list that two seed files both name is joined (one file extends another's records)
					if (all.Keys.Contains(key) && all[key].IsArray && part[key].IsArray) foreach (JsonData record in part[key]) all[key].Add(record);
					else all[key] = part[key];
				}
			}
			return all.ToJson();
		}

		public void Save()
		{
			if (_path == null) return;
			var writer = new JsonWriter { PrettyPrint = true };
			JsonMapper.ToJson(this, writer);
			File.WriteAllText(_path, writer.ToString());
		}

		public User FindUser(int userId)
		{
			return users.Find(u => u.user_id == userId);
		}
	}
}
