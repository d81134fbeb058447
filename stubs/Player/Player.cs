/*
 * The Player: the host's part of the game, the program a user starts. It boots the engine
 * stand-in with the game-server stand-in, loads the first scene (TitleCaution), runs frames, and
 * takes commands one a line (see README.md). Scenes are not part of the source: the scene table
 * below names each scene's root controllers, which the engine makes as placeholders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
	public class Player
	{
		/// <summary>
		/// Scene name -> root controllers. LoadingManager, StepCountManager, AssetBundleLoader and ShareSpriteSNS live in the first scene and stay.
		/// </summary>
		public static readonly Dictionary<string, Type[]> Scenes = new Dictionary<string, Type[]>
		{
			{ "TitleCaution", new[] { typeof(TitleCaution.TitleCaution), typeof(Common.LoadingManager), typeof(Valralix.StepCount.StepCountManager), typeof(Common.AssetBundleLoader), typeof(Common.ShareSpriteSNS) } },
			{ "Title", new[] { typeof(Title.Title) } },
			{ "Home", new[] { typeof(Home.HomeBootController) } },
			{ "Error", new[] { typeof(Error.Error) } },
			{ "EventDig", new[] { typeof(EventDig.EventDig), typeof(EventDigSceneData) } },
			{ "Regist", new[] { typeof(Regist.RegistControlScript), typeof(RegistSceneData) } },
			{ "Notice", new[] { typeof(Notice.NoticeControlScript) } },
			{ "Option", new[] { typeof(Option.OptionMenuHelper) } },
			{ "ShopPortal", new[] { typeof(ShopPortal.ShopPortal), typeof(Common.MovieRewardButton), typeof(AdfurikunMovieRewardUtility) } },
			{ "CoinShop", new[] { typeof(CoinShop.SceneCoinShop) } },
			{ "Shop", new[] { typeof(Shop.Shop), typeof(ShopSceneData) } },
			{ "Closet", new[] { typeof(Closet.Closet), typeof(ClosetSceneData) } },
			{ "FriendList", new[] { typeof(FriendList.FriendList), typeof(FriendListSceneData) } },
			{ "InviteFriend", new[] { typeof(InviteFriend.InviteFriendControlScript) } },
			{ "Talk", new[] { typeof(Talk.TalkControlScript), typeof(TalkSceneData) } },
			{ "NoteSquare", new[] { typeof(NoteSquare.NoteSQControlScript), typeof(NoteSquareSceneData) } },
			{ "Note", new[] { typeof(Note.Note_Panel_Object), typeof(Note.Note_RequestHelper), typeof(Note.Screen_Note) } },
			{ "Omikuji", new[] { typeof(Omikuji.Screen_Omikuji), typeof(OmikujiSceneData) } },
			{ "Diet", new[] { typeof(Diet.DietBootController) } },
			{ "StepCount", new[] { typeof(StepCount.Screen_StepCount), typeof(StepCountSceneData) } },
			{ "Gacha", new[] { typeof(Gacha.Gacha), typeof(GachaSceneData) } },
			{ "Quest", new[] { typeof(Quest.Quest), typeof(QuestSceneData) } },
			{ "Room", new[] { typeof(Room.SceneRoom), typeof(RoomSceneData) } },
			{ "RoomLayout", new[] { typeof(RoomLayout.SceneRoomLayout), typeof(RoomLayoutSceneData) } },
			{ "SystemTrade", new[] { typeof(SystemTrade.SceneSystemTrade), typeof(SystemTradeSceneData) } },
			{ "Garden", new[] { typeof(Garden.GardenBootController) } },
			{ "WaterHistory", new[] { typeof(WaterHistory.WaterHistory) } },
		};

		/// <summary>
		/// Components a placeholder holds that the code can't name (path inside the placeholder ->
		/// types).
		/// </summary>
		public static readonly Dictionary<string, Type[]> PrefabComponents = new Dictionary<string, Type[]>
		{
			{ "ProfileAvatar", new[] { typeof(ProfilePrefabData) } },
			{ "PanelEdit", new[] { typeof(ProfilePrefabData) } },
			{ "ProfileRobo", new[] { typeof(ProfilePrefabData) } },
			{ "Report", new[] { typeof(ProfilePrefabData) } },
			{ "MovieRewardButton", new[] { typeof(UIRoot) } },
			{ "ListItem_Note_Normal_Self", new[] { typeof(NoteItemPrefabData), typeof(Note.ListItem_Note_Normal) } },
			{ "ListItem_Note_Normal_Other", new[] { typeof(NoteItemPrefabData), typeof(Note.ListItem_Note_Normal) } },
			{ "ListItem_Note_Birthday_Self", new[] { typeof(Note.ListItem_Note_Birthday) } },
			{ "ListItem_Note_Birthday_Other", new[] { typeof(Note.ListItem_Note_Birthday) } },
			{ "ListItem_Note_Birthday_New", new[] { typeof(Note.ListItem_Note_Birthday) } },
			{ "ListItem_Note_Greeting_Self", new[] { typeof(Note.ListItem_Note_Greeting) } },
			{ "ListItem_Note_Greeting_Other", new[] { typeof(Note.ListItem_Note_Greeting) } },
			{ "ListItem_Note_Notice", new[] { typeof(Note.ListItem_Note_Notice) } },
			{ "View_Note_Option", new[] { typeof(Note.View_Note_Option) } },
			{ "View_Note_Popup_Timeline", new[] { typeof(Note.View_Note_Popup_Timeline) } },
			{ "View_Note_Popup_Report", new[] { typeof(Note.View_Note_Popup_Report) } },
			{ "Note_ContentCapture", new[] { typeof(NotePrefabData), typeof(UIRoot), typeof(Note.Note_ContentCapture) } },
			{ "Screen_Home", new[] { typeof(UIRoot) } },
			{ "Screen_Garden", new[] { typeof(UIRoot) } },
			{ "Screen_Garden/SmileAvatar/View", new[] { typeof(SmileAvatarBones) } },
			{ "SmileAvatar", new[] { typeof(SmileAvatarPrefabData) } },
			{ "SmileAvatar/Avatar", new[] { typeof(SmileAvatarBones) } },
			{ "AvatarController/container", new[] { typeof(AvatarTouchCollider) } },
			{ "DancePopup", new[] { typeof(DancePopupPrefabData) } },
			{ "ListItem_SlideScroll", new[] { typeof(BoxCollider) } },
			{ "SceneSystemTrade", new[] { typeof(SystemTrade.TradeCoinManager) } },
			{ "ItemFilterView", new[] { typeof(SystemTradePrefabData) } },
			{ "TradeItemToStarPiecePopup", new[] { typeof(SystemTradePrefabData) } },
			{ "BuyItemPopup", new[] { typeof(SystemTradePrefabData) } },
			{ "View_Option_Push", new[] { typeof(OptionPrefabData) } },
			{ "View_Option_RandomVisit", new[] { typeof(OptionPrefabData) } },
			{ "View_Option_PassbookGem", new[] { typeof(OptionPrefabData) } },
			{ "View_Option_PassbookTicket", new[] { typeof(OptionPrefabData) } },
		};

		public readonly GameServer.Server Server;
		readonly TextWriter _out;

		public Player(string dataFolder, string serverMode, TextWriter output)
		{
			_out = output;
			Directory.CreateDirectory(dataFolder);
			string here = Path.GetDirectoryName(typeof(Player).Assembly.Location);
			Engine.DataFolder = dataFolder;
			Engine.ResourceFolders = new List<string> { Path.Combine(here, "Resources") };
			Engine.Scenes = Scenes;
			Engine.PrefabComponents = PrefabComponents;
			Engine.Reset();
			Plugins.AndroidStep.Register();
			Server = new GameServer.Server(dataFolder) { Mode = serverMode ?? "" };
			Engine.Web = Answer;
			// the phone's clipboard (the Java side of UniClipboard) is the engine's copy buffer
			Engine.JavaClasses["jp.ne.donuts.uniclipboard.Clipboard"] = (method, args) =>
				method == "setText" ? GUIUtility.systemCopyBuffer = (string)args[0] : GUIUtility.systemCopyBuffer;
		}

		Engine.WebResponse Answer(Engine.WebRequest request)
		{
			if (!Server.Serves(request.Url))
			{
				return new Engine.WebResponse { Error = "Cannot resolve destination host" };
			}
			GameServer.Reply reply = Server.Handle(request.Url, request.Fields, request.Binaries, request.Headers);
			return new Engine.WebResponse { Text = reply.Text, Bytes = reply.Bytes, Error = reply.Error, Headers = reply.Headers };
		}

		public void Boot()
		{
			Engine.LoadScene("TitleCaution");
			Engine.Frame();
			// The loading overlay's prefab was wired in the editor by LoadingManager.Reset, by its
			// children's names (LoadingPanel with LabelTipsText, the two colliders).
			UnityEngine.Object.FindObjectOfType<Common.LoadingManager>().SendMessage("Reset");
		}

		/// <summary>
		/// Runs one command line; false when it was quit.
		/// </summary>
		public bool Execute(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return true;
			try
			{
				switch (words[0])
				{
					case "quit": return false;
					case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); return true;
					case "show": _out.Write(Show(words.Length > 1 ? line.Trim().Substring(5).Trim() : null)); return true;
					case "scene":
						if (words.Length == 1) _out.WriteLine(SceneManager.GetActiveScene().name);
						else Common.CLifeSceneManager.LoadScene(words[1]);
						break;
					case "tap": Tap(Find(line.Trim().Substring(4).Trim())); break;
					case "touch": Engine.Touch(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)); break;
					case "type": Type(Find(words[1]), words.Length > 2 ? words[2] : ""); break;
					case "call":
						System.Type type = Engine.FindPath(words[1]) == null ? typeof(Common.StaticManager).Assembly.GetType(words[1]) : null;
						if (type != null) CallStatic(type, words[2]);
						else Call(Find(words[1]), words[2]);
						break;
					default: _out.WriteLine("unknown command: " + words[0]); return true;
				}
			}
			catch (PlayerException e)
			{
				_out.WriteLine(e.Message);
				return true;
			}
			Engine.Frame();
			return true;
		}

		class PlayerException : Exception
		{
			public PlayerException(string message) : base(message) { }
		}

		static GameObject Find(string path)
		{
			GameObject go = Engine.FindPath(path);
			if (go == null) throw new PlayerException("no object " + path);
			return go;
		}

		void Tap(GameObject go)
		{
			if (LockInputManager.SharedInstance.IsLock) throw new PlayerException("input is locked");
			if (!go.activeInHierarchy) throw new PlayerException(go.name + " is not active");
			if (!UITap.Click(go)) _out.WriteLine(go.name + " is disabled");
		}

		static void Type(GameObject go, string text)
		{
			UIInput input = go.GetComponents<UIInput>().FirstOrDefault();
			UIPopupList list = go.GetComponents<UIPopupList>().FirstOrDefault();
			if (input == null && list != null)
			{
				list.value = text;
				return;
			}
			if (input == null) throw new PlayerException(go.name + " has no UIInput");
			input.value = text;
			input.Submit();
		}

		/// <summary>
		/// call TYPE METHOD [ARGS]: a public static method of a game class (a popup's Show, for the
		/// popups whose callers are not in the build), when no object has that path.
		/// </summary>
		void CallStatic(System.Type type, string rest)
		{
			string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			MethodInfo method = type.GetMethods(BindingFlags.Static | BindingFlags.Public).FirstOrDefault(m => m.Name == words[0]
				&& m.GetParameters().Length >= words.Length - 1 && m.GetParameters().Skip(words.Length - 1).All(p => p.IsOptional));
			if (method == null) throw new PlayerException(type.Name + " has no static method " + words[0]);
			Invoke(method, null, words);
		}

		/// <summary>
		/// call PATH METHOD [ARGS]: the first component on the object with that method gets it,
		/// with the arguments (split on spaces) converted to its parameter types ("null" is null).
		/// </summary>
		void Call(GameObject go, string rest)
		{
			string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (Component component in go.GetComponents<Component>())
			{
				MethodInfo method = null;
				for (System.Type t = component.GetType(); t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethods(flags | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == words[0] && m.GetParameters().Length >= words.Length - 1
							&& m.GetParameters().Skip(words.Length - 1).All(p => p.IsOptional));
				}
				if (method == null) continue;
				Invoke(method, component, words);
				return;
			}
			throw new PlayerException(go.name + " has no method " + words[0]);
		}

		/// <summary>
		/// A Vector2 argument written "x,y" (a drag's delta).
		/// </summary>
		static object Vector(string word)
		{
			float[] xy = word.Split(',').Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
			return new Vector2(xy[0], xy[1]);
		}

		void Invoke(MethodInfo method, object target, string[] words)
		{
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = parameters.Select((p, i) => i + 1 < words.Length
				? (words[i + 1] == "null" ? null : p.ParameterType.IsEnum ? System.Enum.Parse(p.ParameterType, words[i + 1]) : p.ParameterType == typeof(Vector2) ? Vector(words[i + 1]) : p.ParameterType == typeof(GameObject) ? Find(words[i + 1]) : typeof(Component).IsAssignableFrom(p.ParameterType) ? Find(words[i + 1]).GetComponent(p.ParameterType) : Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)) : p.DefaultValue).ToArray();
			try
			{
				method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				_out.WriteLine(e.InnerException);
			}
		}

		/// <summary>
		/// The screen: the active hierarchy with components, label texts, sprite names and input
		/// values, from the roots or from PATH down.
		/// </summary>
		public string Show(string path = null)
		{
			var text = new StringBuilder();
			if (path != null) Describe(Find(path), 0, text);
			else foreach (GameObject root in Engine.RootObjects()) Describe(root, 0, text);
			return text.ToString();
		}

		static void Describe(GameObject go, int depth, StringBuilder text)
		{
			if (!go.activeInHierarchy) return;
			text.Append(' ', depth * 2).Append(go.name);
			Component[] components = go.GetComponents<Component>().Where(c => !(c is Transform)).ToArray();
			if (components.Length > 0) text.Append(" [").Append(string.Join(", ", components.Select(c => c.GetType().Name))).Append(']');
			foreach (Component c in components)
			{
				if (c is UILabel && !string.IsNullOrEmpty(((UILabel)c).text)) text.Append(" \"").Append(((UILabel)c).text.Replace("\n", "\\n")).Append('"');
				if (c is UISprite && !string.IsNullOrEmpty(((UISprite)c).spriteName)) text.Append(" sprite=").Append(((UISprite)c).spriteName);
				Sprite drawn = c is UI2DSprite ? ((UI2DSprite)c).sprite2D : null;
				if (drawn != null) text.Append(" sprite=").Append(drawn.name != "" ? drawn.name : "(" + drawn.rect.width + "x" + drawn.rect.height + ")");
				if (c is UIInput) text.Append(" value=\"").Append(((UIInput)c).value).Append('"');
				if (c is UIToggle) text.Append(((UIToggle)c).value ? " (on)" : " (off)");
				if (c is UISlider && !(c is UIScrollBar)) text.Append(" value=").Append(((UISlider)c).value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
				if (c is UIButton && !((UIButton)c).isEnabled) text.Append(" (disabled)");
				if (c is RoomLayout.GridFill && ((RoomLayout.GridFill)c).Color != Color.clear) text.Append(((RoomLayout.GridFill)c).Color == Color.red ? " (red)" : " (green)");
			}
			text.Append('\n');
			foreach (Transform child in go.transform) Describe(child.gameObject, depth + 1, text);
		}
	}

	public static class Program
	{
		/// <summary>
		/// mono Player.exe [--data DIR] [--server-mode MODE] [--steps N]
		/// </summary>
		public static int Main(string[] args)
		{
			string data = "player-data";
			string mode = "";
			int steps = 0;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--data") data = args[i + 1];
				else if (args[i] == "--server-mode") mode = args[i + 1];
				else if (args[i] == "--steps") steps = int.Parse(args[i + 1]);
			}
			var player = new Player(Path.GetFullPath(data), mode, Console.Out);
			Plugins.AndroidStep.StepsPerDay = steps;
			player.Boot();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				if (!player.Execute(line)) break;
			}
			return 0;
		}
	}
}
