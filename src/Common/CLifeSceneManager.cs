using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Common
{
	/// <summary>
	/// Scene changes. Keeps the way from the last top scene (Title, Home, Room, Garden) so that a
	/// screen can go back one step or back to the top.
	/// </summary>
	public static class CLifeSceneManager
	{
		private static readonly string[] TOP_SCENES = { "Title", "Home", "Room", "Garden" };

		private static readonly List<string> _history = new List<string>();

		public static string RootSceneName
		{
			get { return _history.Count > 0 ? _history[0] : string.Empty; }
		}

		public static string PrevSceneName
		{
			get { return _history.Count > 1 ? _history[_history.Count - 2] : string.Empty; }
		}

		public static void LoadScene(string sceneName)
		{
			int index = _history.IndexOf(sceneName);
			if (Array.IndexOf(TOP_SCENES, sceneName) >= 0)
			{
				_history.Clear();
			}
			else if (index >= 0)
			{
				_history.RemoveRange(index, _history.Count - index);
			}
			_history.Add(sceneName);
			SceneManager.LoadScene(sceneName);
		}

		public static void LoadPrevScene()
		{
			LoadScene(_history.Count > 1 ? PrevSceneName : TopSceneName);
		}

		public static void LoadTopScene()
		{
			LoadScene(TopSceneName);
		}

		private static string TopSceneName
		{
			get { return _history.Count > 0 ? _history[0] : "Home"; }
		}
	}
}
