// The player: stand-in for the engine's program that loads scenes and runs frames.
// SceneFactory builds a scene from its name, as the engine would load it from the scene's data: a camera object
// holding Camera, tk2dCamera, SceneInitializer and the scene's controller, and a blank placeholder for every field
// the scene would have filled (no art: sprites, texts and sounds are empty). Placeholders are built by reflection
// from the fields' declared types; the tables below hold what the declared types do not tell, read from the code
// that uses each field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class SceneFactory
{
	// Scene names as GameUtils.LoadScene gives them (the eScenes member without its leading 'e') -> controller.
	public static readonly Dictionary<string, string> Controllers = new Dictionary<string, string>
	{
		{ "SceneSplashscreen", "Splashscreen" },
		{ "SceneTitleMenu", "TitleMenu" },
		{ "SceneCredits", "Credits" },
		{ "SceneTavern", "Tavern" },
		{ "SceneTown", "Town" },
		{ "SceneTemple", "Temple" },
		{ "SceneLibrary", "Library" },
		{ "SceneInventory", "Inventory" },
		{ "SceneRoomTreasure", "RoomTreasure" },
		{ "SceneOverland", "Overland" },
		{ "SceneBattle", "BattleLogic" },
		{ "SceneGraveyard", "Graveyard" },
		{ "SceneProgress", "Progress" },
	};

	public const string CameraName = "Main Camera";
	const int MaxDepth = 4;
	const int DefaultArraySize = 8;

	// Entries of array fields ("DeclaringClass.field"), from the indices the code uses.
	static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>
	{
		{ "TitleMenu.v_Campaigns", 3 }, { "TitleMenu.v_Buttons", 7 },
		{ "Tavern.v_Textmeshs_ClassNames", 3 }, { "Tavern.v_Popup_Textmeshs", 4 },
		{ "Tavern.v_Popup_Textmeshs_Attributes", 5 }, { "Tavern.v_Popup_Gauges_Attributes", 5 },
		{ "Tavern.v_HeroDisplays", 3 }, { "Tavern.v_Buttons_Unhire", 3 }, { "Tavern.v_HeroSkillsPopupPositions", 2 },
		{ "Tavern.v_TextmeshHeroSkillNames", 2 }, { "Tavern.v_Effects", 3 },
		{ "Temple.v_ButtonsRevive", 2 }, { "Temple.v_HeroDisplays", 2 }, { "Temple.v_ReviveCosts", 2 },
		{ "Inventory.v_LevelUpMarkers", 5 }, { "Inventory.v_LevelUpOverlays", 5 },
		{ "Inventory.v_LevelUpPointsPerAttribute", 5 }, { "Inventory.v_DragAndDropItemSprites", 3 },
		{ "Inventory.v_HeroTexts", 10 }, { "Inventory.v_HeroAttributes", 5 }, { "Inventory.v_HeroSkills", 6 },
		{ "Inventory.v_RoomOverviewMarkers", 8 }, { "Inventory.v_TextmeshHeroSkillNames", 2 },
		{ "RoomTreasure.v_HeroXBeforeIntro", 3 }, { "RoomTreasure.v_HeroX", 3 }, { "RoomTreasure.v_HeroXAfterLeaving", 3 },
		{ "RoomTreasure.v_HeroDisplays", 3 }, { "RoomTreasure.v_HeroAttributes", 3 }, { "RoomTreasure.v_HeroButtons", 3 },
		{ "BattleLogic.v_HeroDisplays", 3 }, { "BattleLogic.v_HeroPositions", 3 }, { "BattleLogic.v_EnemyPositions", 3 },
		{ "BattleLogic.v_ItemSlots", 12 },
		{ "LootScreen.v_Textmeshs_Potions", 2 }, { "LootScreen.v_TextImages", 2 },
		{ "ItemDisplay.v_ItemTexts", 8 },
		{ "PopupPause.v_Tabs", 2 },
		{ "TabView.v_Tabs", 3 }, { "TabView.v_Buttons", 3 },
		{ "Talkbox.v_ButtonsToHideAtStart", 4 }, { "Talkbox.v_ButtonsOptions", 4 },
		{ "Graveyard.v_HeroStatisticsDisplays", 3 },
	};

	// What a placeholder object holds beyond its declared type: its components joined by '+' ("-" for none),
	// then its children as Name:components. A listed component that fits the field stands for the declared type.
	static readonly Dictionary<string, string> Contents = new Dictionary<string, string>
	{
		{ "ScreenBase.v_Popup_QuestLog", "PopupQuestLog+TabView" },
		{ "ItemArrayBox.v_ArrowUp", "tk2dButton" }, { "ItemArrayBox.v_ArrowDown", "tk2dButton" },
		{ "Scrollbar.v_Handle", "tk2dSprite+tk2dButton" },
		{ "PopupPause.v_CheckboxResolution1", "Container+tk2dButton" }, { "PopupPause.v_CheckboxResolution2", "Container+tk2dButton" },
		{ "Inventory.v_ButtonTrash", "tk2dSprite" }, // the bin's size: Inventory._DragAndDropItemPositions
		{ "Town.v_Container_Quest", "- v_ButtonQuestAccept:tk2dButton v_ButtonQuestRefuse:tk2dButton" },
		// prefabs: the components their users take from the spawned copy
		{ "PrefabManager.v_Prefab_AudioControl", "AudioControl" },
		{ "PrefabManager.v_Prefab_Hero", "CharacterHero+tk2dSprite+Renderer+DamageAnimation+Animation2DSync+BehaviorAnimation+BehaviorMove+BehaviorTavernHero Selector:tk2dButton" },
		{ "PrefabManager.v_Prefab_Enemy", "CharacterEnemy+tk2dSprite+Renderer+DamageAnimation+Animation2DSync+BehaviorAnimation+BehaviorMove Selector:tk2dButton" }, // Selector: BattleLogic (target choice)
		{ "PrefabManager.v_Prefab_NPC", "NPC+tk2dSprite+Animation2D" },
		{ "PrefabManager.v_Prefab_ItemActive", "- Sprite1:tk2dSprite Sprite2:tk2dSprite Sprite3:tk2dSprite IndicatorMagical:tk2dSprite IndicatorIcons:tk2dTextMesh Button:tk2dButton" },
		{ "PrefabManager.v_Prefab_ItemActiveSkill", "- Sprite1:tk2dSprite Sprite2:tk2dSprite Sprite3:tk2dSprite Selector:tk2dButton" }, // Item.InstantiateItemActive adds its ItemActiveSkill
		{ "PrefabManager.v_Prefab_ItemPassive", "ItemPassive Sprite:tk2dSprite IndicatorIcons:tk2dTextMesh Button:tk2dButton" },
		{ "PrefabManager.v_Prefab_ItemPotion", "ItemPotion Sprite:tk2dSprite IndicatorCount:tk2dTextMesh Button:tk2dButton" },
		{ "PrefabManager.v_Prefab_Fading", "Fading+tk2dSprite" },
		{ "PrefabManager.v_Prefab_Effect", "PixelEffect+tk2dSprite" },
		{ "PrefabManager.v_Prefab_Shadow", "tk2dSprite" },
		{ "PrefabManager.v_Prefab_Achievement", "PopupAchievement" },
		{ "PrefabManager.v_Prefab_TextMesh", "tk2dTextMesh" },
		{ "SceneInitializer.v_Prefab_BackgroundBlackness", "tk2dSprite" },
	};

	// What a component takes from its own object (GetComponent on itself, FindChild), by its class or a base class;
	// written as in Contents.
	static readonly Dictionary<string, string> Companions = new Dictionary<string, string>
	{
		{ "tk2dButton", "tk2dSprite TextMesh:tk2dTextMesh" },
		{ "Popup", "Container" },
		{ "TextAnimation", "tk2dTextMesh" },
		// views of the town scenes (HeroDisplay, Door, Flash, NPC, Animation2D, SpeechBubble, GaugeSegmented)
		{ "HeroDisplay", "tk2dTextMesh" }, { "Door", "tk2dSprite" }, { "Flash", "tk2dSprite" }, { "NPC", "tk2dSprite" },
		{ "Animation2D", "tk2dSprite" }, { "SpeechBubble", "- Text:tk2dTextMesh" }, { "GaugeSegmented", "- Segment:tk2dSprite" },
		{ "HeroStatisticsDisplay", "tk2dTextMesh" },
		{ "DamageAnimation", "tk2dTextMesh" }, { "Flicker", "tk2dTextMesh" }, { "Fading", "tk2dSprite" },
		{ "BehaviorAnimation", "tk2dSprite" }, { "BehaviorTavernHero", "tk2dSprite" },
	};

	// The entries of a Container's v_Objects, keyed by the field holding the container (or the popup it sits on):
	// one entry per comma, each entry's components joined by '+'. A Container entry takes its own entries from
	// the key "<key>/<index>".
	static readonly Dictionary<string, string> Slots = new Dictionary<string, string>
	{
		{ "Splashscreen.v_OptionsLanguage", "tk2dButton,tk2dSprite,tk2dSprite" },
		{ "Splashscreen.v_OptionsResolutionENG", "tk2dButton,tk2dSprite,tk2dSprite" },
		{ "Splashscreen.v_OptionsResolutionGER", "tk2dButton,tk2dSprite,tk2dSprite" },
		{ "TitleMenu.v_Campaigns", "tk2dTextMesh,tk2dTextMesh,tk2dButton,tk2dSprite" },
		{ "TitleMenu.v_Popup_SaveFailed", "tk2dTextMesh" },
		{ "Tavern.v_Popup_Welcome", "tk2dTextMesh" },
		{ "Overland.v_Popup_Inventory", "tk2dTextMesh,tk2dButton" },
		{ "Town.v_Popup_Leave", "tk2dTextMesh,tk2dButton,tk2dButton,tk2dButton" },
		{ "Tavern.v_Popup_HeroRename", "tk2dSprite,tk2dTextMesh,tk2dTextMesh,tk2dTextMesh" },
		{ "Tavern.v_Container_InterfaceDecision", "tk2dButton,tk2dButton,tk2dButton,tk2dButton" },
		{ "Tavern.v_Container_Reroll", "tk2dTextMesh,tk2dButton" },
		{ "PopupAchievement.v_Container_Achievement", "tk2dSprite,tk2dTextMesh,tk2dTextMesh" },
		{ "PopupAchievement.v_Container_Hero", "tk2dSprite+Animation2D,tk2dTextMesh,tk2dTextMesh" },
		{ "PopupPause.v_CheckboxEnglish", "tk2dSprite,tk2dButton,tk2dTextMesh,tk2dTextMesh" },
		{ "PopupPause.v_CheckboxGerman", "tk2dSprite,tk2dButton,tk2dTextMesh,tk2dTextMesh" },
		{ "PopupPause.v_CheckboxResolution1", "tk2dSprite,tk2dTextMesh" },
		{ "PopupPause.v_CheckboxResolution2", "tk2dSprite,tk2dTextMesh" },
		{ "PopupQuestLog.v_Container_QuestLog", "tk2dTextMesh,Container" },
		{ "PopupQuestLog.v_Container_QuestLog/1", "tk2dTextMesh,tk2dTextMesh,tk2dTextMesh" },
		{ "PopupQuestLog.v_Container_Heroes", "HeroStatisticsDisplay,HeroStatisticsDisplay,HeroStatisticsDisplay" },
	};

	// Objects that sit inside a popup of the scene (hidden while it is closed): field -> the field holding the popup.
	static readonly Dictionary<string, string> Parents = new Dictionary<string, string>
	{
		{ "TitleMenu.v_Button_Popup_NewGameStart", "v_Popup_AbandonGame" }, { "TitleMenu.v_Campaigns", "v_Popup_CampaignSelect" },
		{ "Tavern.v_Popup_Textmeshs", "v_Popup_HeroInfo" }, { "Tavern.v_Popup_Textmeshs_Attributes", "v_Popup_HeroInfo" },
		{ "Tavern.v_Popup_Gauges_Attributes", "v_Popup_HeroInfo" }, { "Tavern.v_HeroPortraitOnPopup", "v_Popup_HeroInfo" },
		{ "Tavern.v_Button_Popup_Hire", "v_Popup_HeroInfo" }, { "Tavern.v_Button_ChangeHeroName", "v_Popup_HeroInfo" },
		{ "Tavern.v_TextmeshHeroSkillNames", "v_Popup_HeroInfo" }, { "Tavern.v_DisplaySkill", "v_Popup_HeroInfo" },
		{ "Tavern.v_SelectedSkillMarker", "v_Popup_HeroInfo" },
	};

	// Where the scene puts an object (its local position) when code finds it by position: the bin of the inventory's
	// drag and drop (Inventory._DragAndDropItemPositions) lies outside the backpack's area (ItemArrayBox.GetItemIndexAt).
	static readonly Dictionary<string, Vector3> Positions = new Dictionary<string, Vector3>
	{
		{ "Inventory.v_ButtonTrash", new Vector3(290f, 16f, 0f) },
	};

	// Fields the scene leaves empty: the code fills them itself, or copes with null (a scene without a tiled sky).
	static readonly HashSet<string> Skipped = new HashSet<string>
	{
		"ScreenBase.heroes", "ScreenBase.items", "ScreenBase.v_SkyTiled", "Popup.SlotContainer",
		"StandardObject.spriteAnimation", "StandardObject.sprite", "StandardObject.move",
		"Character.HitAnimation", "Character.AnimationSync", "CharacterHero.ActiveItems", "CharacterHero.PassiveItems",
		"CharacterHero.ActiveSkills", "CharacterHero.BreakStunItem", "CharacterHero.AnimationBehavior",
		"CharacterHero.MoveBehavior", "ItemActive.magicalIndicator",
	};

	// Builds the scene with that name under the engine (EngineHost.SceneBuilder); false for a scene it does not know.
	public static bool Build(string sceneName)
	{
		string controllerName;
		Type controller;
		if (!Controllers.TryGetValue(sceneName, out controllerName) || (controller = FindType(controllerName)) == null || controller.IsAbstract)
			return false;

		// The engine wakes the scene's components (Awake) once it is built, with their fields filled.
		GameObject camera = new GameObject(CameraName);
		camera.AddComponent<Camera>();
		camera.AddComponent<tk2dCamera>();
		Fill(camera.AddComponent<SceneInitializer>(), 0);
		Fill(camera.AddComponent(controller), 0);
		return true;
	}

	// Gives every empty field of a game component a placeholder, under the component's object.
	static void Fill(Component component, int depth)
	{
		for (Type type = component.GetType(); type != null && type.Assembly == typeof(ScreenBase).Assembly; type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				string key = type.Name + "." + field.Name;
				bool serialized = field.IsPublic || field.GetCustomAttributes(false).Any(a => a.GetType().Name == "SerializeField");
				if (!serialized || field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || Skipped.Contains(key) || field.GetValue(component) != null)
					continue;
				string owner;
				Transform parent = Parents.TryGetValue(key, out owner) ? ((Component)type.GetField(owner).GetValue(component)).transform : component.transform;
				object value = Make(field.FieldType, key, field.Name, parent, depth);
				if (value != null)
					field.SetValue(component, value);
			}
		}
	}

	static object Make(Type type, string key, string name, Transform parent, int depth)
	{
		if (type == typeof(string))
			return string.Empty;
		if (type.IsArray)
		{
			int size;
			if (!ArraySizes.TryGetValue(key, out size))
				size = DefaultArraySize;
			Array array = Array.CreateInstance(type.GetElementType(), size);
			// Talkbox.EventButtonOption reads an option's index from its button's name, after the last '_'
			for (int i = 0; i < size && !type.GetElementType().IsValueType; i++)
				array.SetValue(Make(type.GetElementType(), key, name + (key == "Talkbox.v_ButtonsOptions" ? "_" + i : "[" + i + "]"), parent, depth), i);
			return array;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			IList list = (IList)Activator.CreateInstance(type);
			if (type.GetGenericArguments()[0] == typeof(AudioClip))
				foreach (string clipName in ClipNames(key))
					list.Add(NewAsset(typeof(AudioClip), clipName));
			return list;
		}
		if (type == typeof(GameObject))
			return NewObject(key, name, parent, depth, null);
		if (type == typeof(Transform))
			return NewObject(key, name, parent, depth, null).transform;
		if (typeof(Component).IsAssignableFrom(type))
		{
			GameObject gameObject = NewObject(key, name, parent, depth, type);
			return gameObject == null ? null : ComponentOf(gameObject, type);
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(type))
			return NewAsset(type, name);
		return null;
	}

	// A placeholder object for the field with that key; with the declared component type unless the table names one.
	// A prefab (a field named v_Prefab_*, which the code copies with Instantiate) stays outside the scene.
	static GameObject NewObject(string key, string name, Transform parent, int depth, Type declared)
	{
		string contents;
		if (!Contents.TryGetValue(key, out contents))
			contents = "-";
		if (declared != null && TypesOf(contents.Split(' ')[0]).Any(t => declared.IsAssignableFrom(t)))
			declared = null;
		if (declared != null && (declared.IsAbstract || depth >= MaxDepth))
			return null;
		GameObject gameObject = name.StartsWith("v_Prefab_") ? EngineHost.CreatePrefab(name) : NewChild(name, parent);
		Furnish(gameObject, contents, declared, key, depth + 1);
		Vector3 position;
		if (Positions.TryGetValue(key, out position))
			gameObject.transform.localPosition = position;
		return gameObject;
	}

	static GameObject NewChild(string name, Transform parent)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.parent = parent;
		return gameObject;
	}

	// Puts the components and children of a spec ("A+B Child:C+D") on the object, each component with what it takes
	// from its own object (Companions), fills a container's entries (Slots), then the components' fields.
	static void Furnish(GameObject gameObject, string spec, Type declared, string key, int depth)
	{
		string[] parts = spec.Split(' ');
		List<Type> types = TypesOf(parts[0]);
		if (declared != null)
			types.Insert(0, declared);
		foreach (string child in parts.Skip(1))
		{
			string childName = child.Split(':')[0];
			Transform existing = gameObject.transform.FindChild(childName);
			Furnish(existing != null ? existing.gameObject : NewChild(childName, gameObject.transform), child.Split(':')[1], null, key + "/" + childName, depth + 1);
		}
		foreach (Type type in types)
		{
			string companions;
			for (Type t = type; t != null; t = t.BaseType)
				if (Companions.TryGetValue(t.Name, out companions))
					Furnish(gameObject, companions, null, key, depth);
			Need(gameObject, type);
		}
		Renderer renderer = (Renderer)ComponentOf(gameObject, typeof(Renderer));
		if (renderer != null && renderer.material == null)
			renderer.material = (Material)NewAsset(typeof(Material), gameObject.name);
		Container container = (Container)ComponentOf(gameObject, typeof(Container));
		if (container != null && container.v_Objects == null)
		{
			string slots;
			Slots.TryGetValue(key, out slots);
			string[] entries = string.IsNullOrEmpty(slots) ? new string[0] : slots.Split(',');
			container.v_Objects = new GameObject[entries.Length];
			for (int i = 0; i < entries.Length; i++)
			{
				container.v_Objects[i] = NewChild("v_Objects[" + i + "]", gameObject.transform);
				Furnish(container.v_Objects[i], entries[i], null, key + "/" + i, depth + 1);
			}
		}
		if (depth <= MaxDepth)
			foreach (Component component in gameObject.mComponents.ToArray())
				Fill(component, depth);
	}

	static void Need(GameObject gameObject, Type type)
	{
		if (ComponentOf(gameObject, type) == null)
			gameObject.AddComponent(type);
	}

	public static Component ComponentOf(GameObject gameObject, Type type)
	{
		return gameObject.mComponents.FirstOrDefault(type.IsInstanceOfType);
	}

	static List<Type> TypesOf(string names)
	{
		return names.Split('+').Where(n => n != "-").Select(FindType).Where(t => t != null).ToList();
	}

	// A type of the game or of the stand-ins by its name; null while it is not written.
	public static Type FindType(string name)
	{
		return typeof(ScreenBase).Assembly.GetType(name) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + name)
			?? typeof(tk2dSprite).Assembly.GetType(name);
	}

	// A blank asset (material, texture, clip) named after its field.
	static UnityEngine.Object NewAsset(Type type, string name)
	{
		if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
			return null;
		UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
		asset.name = name;
		return asset;
	}

	// The clips the sound lists were filled with in the editor: one per track and sound name the game asks for.
	static IEnumerable<string> ClipNames(string key)
	{
		if (key == "AudioControl.pClipsMusic")
			return Enum.GetNames(typeof(AudioControl.eMusicTracks)).Where(n => n != "COUNT")
				.Concat(Enum.GetNames(typeof(DungeonRegistry.eDungeons)).Where(n => n != "COUNT")
					.SelectMany(n => new[] { "Dungeon_" + n, "Dungeon_" + n + "_Boss" }));   // AudioControl.PlayDungeonMusic
		if (key == "AudioControl.pClipsSFX")
		{
			Type effectSounds = FindType("EffectTypes+eEffectSounds");
			return Enum.GetNames(typeof(AudioControl.eSoundsMenu))
				.Concat(effectSounds == null ? new string[0] : Enum.GetNames(effectSounds))
				.Concat(new[] { "SpeakMale", "SpeakFemale" }).Where(n => n != "COUNT");
		}
		return new string[0];
	}
}
