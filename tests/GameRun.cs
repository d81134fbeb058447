using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// One run of the game as the Player starts it: the engine stand-in, the server stand-in and
	/// the scene table, in a fresh data folder; driven by the Player's commands.
	/// </summary>
	public sealed class GameRun : IDisposable
	{
		public readonly StringWriter Output = new StringWriter();
		public readonly Player.Player Player;
		public readonly string Data;

		readonly TextWriter _console = Console.Out;

		public GameRun(string serverMode = "")
		{
			Console.SetOut(Output);
			Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Player = new Player.Player(Data, serverMode, Output);
			Player.Boot();
		}

		/// <summary>
		/// Logs in as the seed account from Title, as a player who took it over would.
		/// </summary>
		public void LogIn()
		{
			Encryption.ClearKey();
			PlayerPrefs.SetString("PASSWORD", "seedpass0001");
			PlayerPrefs.SetString("OWNERID", Encryption.EncryptString("seedowner0001"));
			Do("wait 3", "call Title OnTouchScreen", "wait 3");
		}

		/// <summary>
		/// Moves this process to the time zone where the clock shows the hour (callers restore TZ).
		/// </summary>
		public static void AtLocalHour(int hour)
		{
			int offset = ((hour - DateTime.UtcNow.Hour) % 24 + 36) % 24 - 12;
			Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
			TimeZoneInfo.ClearCachedData();
		}

		public void Do(params string[] lines)
		{
			foreach (string line in lines) Player.Execute(line);
		}

		public string Screen(string path = null)
		{
			return Player.Show(path);
		}

		public string Scene
		{
			get { return SceneManager.GetActiveScene().name; }
		}

		public int Count(string rootName)
		{
			return Engine.RootObjects().Count(go => go.name == rootName && go.activeInHierarchy);
		}

		public void Dispose()
		{
			Engine.Reset();
			Console.SetOut(_console);
			Directory.Delete(Data, true);
		}
	}
}
