// The levels: the project holds no Unity scenes, so each level is the list of the screen scripts
// that the level's code looks for, each on a root object named after it (or after the name or
// tag the code finds it by). What else a script refers to is filled by the Unity stand-in, and
// the few prefabs whose scripts must be there when they are made are listed here too.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static class SceneLoader
	{
		private class Root
		{
			public string name;
			public string tag;
			public Type[] components;
			/// <summary>
			/// The lists of scene objects a script holds, by field name, with how many it holds.
			/// </summary>
			public Dictionary<string, int> lists = new Dictionary<string, int>();

			public Root(Type component)
				: this(component.Name, null, component)
			{
			}

			public Root(string name, string tag, params Type[] components)
			{
				this.name = name;
				this.tag = tag;
				this.components = components;
			}
		}

		private static readonly Dictionary<string, Root[]> levels = new Dictionary<string, Root[]>
		{
			{ "Splash", new Root[0] },
			{ "LoadingScreen", new Root[0] },
			{ "LoginScreen", new[] { new Root(typeof(LoginHandler)), new Root(typeof(LoginMenu)) } },
			{ "RegisterScreen", new[] { new Root(typeof(LoginHandler)), new Root(typeof(RegisterMenu)) } },
			{ "MainMenu", new[] { new Root(typeof(MainMenuManager)), new Root(typeof(NewsManager)), new Root(typeof(NewsView)) } },
			{ "PlayMenu", new Root[0] },
			{ "OptionsScreen", new[] { new Root(typeof(LanguageButton_Options)) } },
			{ "LanguageMenu", new[] { new Root(typeof(LanguageMenuHandler)) } },
			{ "HelpMenu", new Root[0] },
			{ "LinksMenu", new[] { new Root(typeof(LinksMenuManager)) } },
			{ "AccountManagement", new[] { new Root(typeof(AccountMenu)) } },
			{ "Leaderboard", new Root[0] },
			{ "QuestsMenu", new[] { new Root(typeof(DailyQuestContainer)) { lists = { { "_dailyPos", 3 } } }, new Root("_QuestManager", null) } },
			{ "SinglePlayerLobby", new[] { new Root(typeof(SinglePlayerLobbyMenu)) } },
			{ "DeckSelection", new[] { new Root(typeof(DeckSelection)) } },
			{ "DeckManagement", new[] { new Root(typeof(DeckEditor)) } },
			{ "ShopScreen", new[] { new Root(typeof(Shop)), new Root(typeof(ShopScrollList)) } },
			{ "FriendMatch", new Root[0] },
			{ "Tutorial", new[] { new Root(typeof(TutorialScreen)) } },
			{ "MainGame", new[] {
				// The game-over screen hears the end of a match before the controller shows it.
				new Root("GameOverScreen", null, typeof(IfGameOverScreen)),
				new Root("MainGameUIController", "MainGameUIController", typeof(MainGameUIController)),
				new Root(typeof(GridTest)),
				new Root("HandTouchManager", null, typeof(HandTouchManager), typeof(BoxCollider)),
				new Root("DiscardTouchManager", null, typeof(DiscardTouchManager), typeof(BoxCollider)),
				new Root(typeof(CreatureInspector)),
				new Root(typeof(ZoomedCardView)),
				new Root("MenuHandler", null, typeof(MenuHandler)),
				new Root("MainGameNotifier", "MainGameNotifier", typeof(MessageBar), typeof(PackedSprite)),
				new Root("MainGameBarNotifier", "MainGameBarNotifier", typeof(MessageBar)) } },
		};

		/// <summary>
		/// The prefabs whose scripts the code needs at once when it instantiates them; any other
		/// prefab is a blank object.
		/// </summary>
		private static readonly Dictionary<string, Type[]> prefabs = new Dictionary<string, Type[]>
		{
			{ "LanguageMenuHandler.buttonPrefab", new[] { typeof(UIButton), typeof(LanguageButton) } },
		};

		public static Type[] PrefabContents(string name)
		{
			Type[] contents;
			prefabs.TryGetValue(name, out contents);
			return contents;
		}

		/// <summary>
		/// Fills a script's list of scene transforms with that many objects under its own.
		/// </summary>
		private static void FillList(Component script, string field, int count)
		{
			FieldInfo info = script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			List<Transform> list = (List<Transform>)info.GetValue(script);
			for (int i = 0; i < count; i++)
			{
				GameObject place = new GameObject(field + i);
				place.transform.parent = script.transform;
				list.Add(place.transform);
			}
		}

		/// <summary>
		/// Builds the root objects of the level; the stand-in wakes them once all exist.
		/// </summary>
		public static void Load(string level)
		{
			Root[] roots;
			if (!levels.TryGetValue(level, out roots))
			{
				Debug.LogError("No such level: " + level);
				return;
			}
			foreach (Root root in roots)
			{
				GameObject go = new GameObject(root.name, root.components);
				if (root.tag != null)
					go.tag = root.tag;
				foreach (KeyValuePair<string, int> list in root.lists)
					FillList(go.GetComponent(root.components[0]), list.Key, list.Value);
			}
		}
	}
}
