using System;
using System.Collections.Generic;
using System.Reflection;
using PbemExamples;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What each scene holds and each prefab carries, wired as the engine's inspector did. The art and
/// sound are not in the repository: every texture, sprite, clip, skin, style, font and material the
/// inspector held is a blank placeholder, of a real size where the code reads the size.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Length of an inspector array the code indexes without reading its Length: it covers the
	/// highest index used (odds sprites 14, combat sounds 13, damage sprites 10).
	/// </summary>
	const int ArraySize = 16;

	/// <summary>
	/// Map sheets: 16 x 16 cells of 90 x 76 pixels, a cell for each entry of the scan tables (256).
	/// </summary>
	static readonly Texture2D mapSheet = new Texture2D(16 * MapManager.TileWidth, 16 * MapManager.TileHeight);

	/// <summary>
	/// Counter sheets: a column for each unit image (kind + 1, up to 21) and a row for each country.
	/// </summary>
	static readonly Texture2D unitSheet = new Texture2D(21 * 90, 64 * 76);

	/// <summary>
	/// Layer number of each map layer prefab, in MapManager's order (layerNames, mapZ); 0 is the hex
	/// grid.
	/// </summary>
	static readonly int[] layerNumbers = { 1, 2, 3, 4, 5, 6, 7, 9, 8, 10, 12, 11, 0 };

	/// <summary>
	/// The red sample points of the 9 x 8 hex mask read by the image import, row by row from the
	/// bottom (3, 2, 3, 2 and 3 a row): the order ImageScanner.OrderBits turns into a signature.
	/// </summary>
	static readonly int[] maskPoints = { 2, 0, 4, 0, 6, 0, 1, 2, 7, 2, 0, 4, 4, 4, 8, 4, 1, 5, 7, 5, 2, 7, 4, 7, 6, 7 };

	static readonly List<Component> made = new List<Component>();

	public static void Register()
	{
		Host.RegisterScene("menu", () => Build(Menu));
		Host.RegisterScene("game", () => Build(GameScene));
		Host.RegisterScene("editor", () => Build(EditorScene));
		Host.RegisterScene("pbem-examples", () => Build(PbemExamplesScene));
	}

	static void Build(Action scene)
	{
		made.Clear();
		scene();
		foreach (Component c in made)
		{
			Fill(c);
		}
		made.Clear();
	}

	static void Menu()
	{
		Common(false);
		Add<MenuMain>("MenuMain");
		Multiplayer();
		Add<LoadScreen>("LoadScreen");
		Add<MusicManagerMain>("MusicManagerMain", typeof(AudioSource));
	}

	static void GameScene()
	{
		Common(true);
		Transform ai = Prefab<AI>("AI").transform;
		GameMenu menu = Add<GameMenu>("GameMenu");
		menu.maps = Maps();
		// An icon for each of the five file menu items.
		menu.menuFileIcon = new Texture2D[5];
		menu.AIModule = ai;
		menu.VictoryObj = Prefab<VictoryIcon>("VictoryIcon", typeof(SpriteRenderer)).transform;
		menu.convoyObject = Prefab<ConvoyView>("ConvoyView", typeof(LineRenderer)).transform;
		menu.convoyObject.GetComponent<Renderer>().material = Sheet(new Texture2D(64, 64));
		menu.airRangeDisplayObject = Prefab<AirRangeDisplay>("AirRangeDisplay", typeof(LineRenderer)).transform;

		ObjectManager objects = Add<ObjectManager>("ObjectManager");
		ReplayManager replay = Prefab<ReplayManager>("ReplayManager");
		replay.moveItem = Prefab<ReplayMove>("ReplayMove", typeof(LineRenderer)).transform;
		replay.moveItem.GetComponent<Renderer>().material = Sheet(new Texture2D(64, 64));
		replay.attackItem = Prefab<ReplayAttack>("ReplayAttack", typeof(SpriteRenderer)).transform;
		objects.replayManager = replay.transform;
		objects.aiManager = ai;
		objects.landUnitPrefab = Unit<LandObj>(null);
		objects.airUnitPrefab = Unit<AirObj>(null);
		objects.navalUnitPrefab = Unit<NavalObj>(null);
		DamagePopup damage = Prefab<DamagePopup>("DamagePopup", typeof(TextMesh));
		Child(damage, typeof(SpriteRenderer), 1);
		objects.DamagePopupPrefab = damage.DamagePrefab = damage.transform;
		InvasionPopup invasion = Prefab<InvasionPopup>("InvasionPopup", typeof(SpriteRenderer));
		objects.InvasionPopupPrefab = invasion.loadNextDisembark = invasion.transform;
		DisembarkPopup disembark = Prefab<DisembarkPopup>("DisembarkPopup", typeof(SpriteRenderer));
		objects.DisembarkPopupPrefab = disembark.loadNextDisembark = disembark.transform;
		IconPopup icon = Prefab<IconPopup>("IconPopup");
		Child(icon, typeof(SpriteRenderer), 1);
		objects.iconPrefab = icon.iconPopup = icon.transform;
		objects.mapIconAAPrefab = Prefab<MapIconAA>("MapIconAA", typeof(SpriteRenderer)).transform;
		objects.contestedHexPrefab = Prefab<ContestedHex>("ContestedHex", typeof(SpriteRenderer)).transform;
		objects.interdictionLinePrefab = Prefab<InterdictionLine>("InterdictionLine", typeof(LineRenderer)).transform;
		objects.combatLogPrefab = Prefab<CombatLogPopup>("CombatLogPopup", typeof(SpriteRenderer)).transform;
		// Indexed by label id - 1; the water and river labels are coloured as water.
		objects.mapLabelObject = new Transform[6];
		for (int i = 0; i < objects.mapLabelObject.Length; i++)
		{
			MapLabelObj label = Prefab<MapLabelObj>("MapLabelObj", typeof(TextMesh));
			Child(label, typeof(TextMesh), 1);
			label.waterTile = i >= 3;
			objects.mapLabelObject[i] = label.transform;
		}

		MainCamera();
		Add<MusicManagerGame>("MusicManagerGame", typeof(AudioSource));
		Combat combat = Add<Combat>("Combat", typeof(SpriteRenderer));
		Child(combat, typeof(TextMesh), 1);
		combat.landAttackMarker = Prefab<AttackStackLand>("AttackStackLand", typeof(SpriteRenderer)).transform;
		// The land mode images go up to index 5.
		Add<SpecialOperations>("SpecialOperations").landImage = new Texture2D[6];
		Add<GUIInfoGame>("GUIInfoGame");
		Add<SideInfo>("SideInfo", typeof(SpriteRenderer));
		Add<HQManager>("HQManager").hqHighlighter = Prefab<HQHighlighter>("HQHighlighter", typeof(SpriteRenderer)).transform;
		Child(Add<SelectorIndicator>("SelectorIndicator", typeof(SpriteRenderer)), typeof(TextMesh), 2);
		Add<MovePathLine>("MovePathLine", typeof(LineRenderer));
		Add<Selector>("Selector");
	}

	static void EditorScene()
	{
		Common(true);
		Add<EditorMenu>("EditorMenu").maps = Maps();
		ObjectManager objects = Add<ObjectManager>("ObjectManager");
		objects.landUnitPrefab = Unit<LandObjEditor>("Unit");
		objects.airUnitPrefab = Unit<AirObjEditor>("Unit");
		objects.navalUnitPrefab = Unit<NavalObjEditor>("Unit");
		objects.mapIconAAPrefab = Prefab<MapIconAA>("MapIconAA", typeof(SpriteRenderer)).transform;
		// Indexed by label id (0 to 6, MapLabelEditor's choices).
		objects.mapLabelObject = new Transform[7];
		for (int i = 0; i < objects.mapLabelObject.Length; i++)
		{
			MapLabelObjEditor label = Prefab<MapLabelObjEditor>("MapLabelObjEditor", typeof(TextMesh));
			label.tag = "MapLabel";
			objects.mapLabelObject[i] = label.transform;
		}
		MainCamera();
		Add<EditorCursor>("EditorCursor", typeof(SpriteRenderer));
		Add<CountryCreator>("CountryCreator");
		Add<MapLabelEditor>("MapLabelEditor").mapLabelObject = objects.mapLabelObject;
		// One palette for each paintable layer (the editor's map menu: Control to TileFill).
		for (int n = 1; n <= MapManager.MapCount; n++)
		{
			Add<TileCreator>("TileCreator " + n).mapNumber = n;
		}
	}

	/// <summary>
	/// The multiplayer API's example panel on the engine's uGUI, a scene of its own: sign-in, then my
	/// games, my challenges and the open challenges (with the password popup), and the in-game panel.
	/// Each button calls the handler it is wired to, as in the scene file.
	/// </summary>
	static void PbemExamplesScene()
	{
		Multiplayer();
		MultiplayerPanel panel = Add<MultiplayerPanel>("MultiplayerPanel");
		GameObject auth = Inspect(panel, "authenticatePanel", Node("AuthenticatePanel", panel.gameObject));
		Inputs(panel, auth, "usernameField", "Username", "passwordField", "Password", "serialField", "Serial", "emailField", "Email");
		OnClick("Login", auth).AddPersistentListener(panel.Login);
		OnClick("Register", auth).AddPersistentListener(panel.Register);

		GameObject games = Inspect(panel, "gamesPanel", Node("GamesPanel", panel.gameObject));
		Inspect(panel, "usernameLabel", Control<Text>("UsernameLabel", games));
		OnClick("Logout", games).AddPersistentListener(panel.Logout);
		MyGamesView mine = Inspect(panel, "myGamesView", Control<MyGamesView>("MyGames", games));
		OnClick("Refresh games", mine.gameObject).AddPersistentListener(mine.OnRefresh);
		Rows(mine, "Download", mine.OnDownload);
		MyChallengesView issued = Inspect(panel, "myChallengesView", Control<MyChallengesView>("MyChallenges", games));
		Inputs(issued, issued.gameObject, "gameNameInput", "Game name", "miscDataInput", "Misc data", "playerCountInput", "Player count", "sideCountInput", "Side count", "mySideInput", "My side");
		Inspect(issued, "pairedToggle", Labelled<Toggle>("Paired", issued.gameObject));
		Inputs(issued, issued.gameObject, "passwordInput", "Challenge password");
		OnClick("New challenge", issued.gameObject).AddPersistentListener(issued.OnNew);
		Rows(issued, "Cancel challenge", issued.OnCancel);
		ChallengesView open = Inspect(panel, "challengesView", Control<ChallengesView>("Challenges", games));
		OnClick("Refresh challenges", open.gameObject).AddPersistentListener(open.OnRefresh);
		Rows(open, "Accept", open.OnAccept);
		ChallengePasswordPopup popup = Inspect(panel, "passwordPopup", Control<ChallengePasswordPopup>("PasswordPopup", games));
		Inputs(popup, popup.gameObject, "passwordField", "Password");
		OnClick("OK", popup.gameObject).AddPersistentListener(popup.OnOkay);
		OnClick("Cancel", popup.gameObject).AddPersistentListener(popup.OnCancel);
		popup.gameObject.SetActive(false);

		IngamePanel ingame = Inspect(panel, "ingamePanel", Control<IngamePanel>("IngamePanel", panel.gameObject));
		Inspect(ingame, "gameNameLabel", Control<Text>("GameName", ingame.gameObject));
		GameObject upload = Inspect(ingame, "uploadDetails", Node("UploadDetails", ingame.gameObject));
		Inputs(ingame, upload, "gameDataInput", "Game data", "nextPlayerInput", "Next player", "nextSideInput", "Next side");
		Inspect(ingame, "resignToggle", Labelled<Toggle>("Resign", upload));
		Inspect(ingame, "gameOverToggle", Labelled<Toggle>("Game over", upload));
		OnClick("Upload", upload).AddPersistentListener(ingame.OnUpload);
		Control<Text>("Text", Inspect(ingame, "gameOverDetails", Node("GameOverDetails", ingame.gameObject))).text = "Game over";
		OnClick("Close", ingame.gameObject).AddPersistentListener(ingame.OnClose);
	}

	/// <summary>
	/// A list's row template, which the view shows as the first row and clones for the others: the
	/// row's text and a button calling the view's handler with the row.
	/// </summary>
	static void Rows<T>(MultiplayerGamesView<T> view, string label, UnityAction<MultiplayerGameEntry> handler)
	{
		MultiplayerGameEntry row = Control<MultiplayerGameEntry>("Row", Node("Rows", view.gameObject));
		Inspect(row, "text", Control<Text>("Text", row.gameObject));
		OnClick(label, row.gameObject).AddPersistentListener(handler, row);
		Inspect(view, "prefab", row);
	}

	/// <summary>
	/// Input fields, each named as the label beside it, set into the owner's fields (pairs of field
	/// and name).
	/// </summary>
	static void Inputs(Component owner, GameObject parent, params string[] fieldsAndNames)
	{
		for (int i = 0; i < fieldsAndNames.Length; i += 2)
		{
			Inspect(owner, fieldsAndNames[i], Control<InputField>(fieldsAndNames[i + 1], parent));
		}
	}

	static UnityEvent OnClick(string label, GameObject parent)
	{
		return Labelled<Button>(label, parent).onClick;
	}

	/// <summary>
	/// A button or toggle with its label text.
	/// </summary>
	static T Labelled<T>(string label, GameObject parent) where T : Component
	{
		T control = Control<T>(label, parent);
		Control<Text>("Label", control.gameObject).text = label;
		return control;
	}

	static T Control<T>(string name, GameObject parent) where T : Component
	{
		return Node(name, parent).AddComponent<T>();
	}

	static GameObject Node(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// Sets an inspector field of the owner, also a private one declared on a base type.
	/// </summary>
	static T Inspect<T>(object owner, string field, T value)
	{
		const BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		FieldInfo f = null;
		for (Type t = owner.GetType(); f == null; t = t.BaseType)
		{
			f = t.GetField(field, fields);
		}
		f.SetValue(owner, value);
		return value;
	}

	/// <summary>
	/// The PBEM client, with the server URL from the setting PBEM_URL.
	/// </summary>
	static void Multiplayer()
	{
		Inspect(Add<PbemMultiplayer>("PbemMultiplayer"), "liveUrl", Environment.GetEnvironmentVariable("PBEM_URL") ?? "http://127.0.0.1:8085/");
	}

	/// <summary>
	/// SuperStyle, ImageManager and SoundManager wake first: the others read their statics.
	/// </summary>
	static void Common(bool images)
	{
		Add<SuperStyle>("SuperStyle");
		if (images)
		{
			Add<ImageManager>("ImageManager");
		}
		SoundManager sound = Add<SoundManager>("SoundManager");
		GameObject go = sound.gameObject;
		sound.audioSourceMove = go.AddComponent<AudioSource>();
		sound.audioSourceCombatLandNaval = go.AddComponent<AudioSource>();
		sound.audioSourceLandNaval = go.AddComponent<AudioSource>();
		sound.audioSourceMouse = go.AddComponent<AudioSource>();
		sound.audioSourceAir = go.AddComponent<AudioSource>();
		sound.audioSourceCombatAir = go.AddComponent<AudioSource>();
		Add<MessageManager>("MessageManager").GUIMessagePrefab = Prefab<MessagePopupGUI>("MessagePopupGUI").transform;
	}

	static void MainCamera()
	{
		Mouse mouse = Add<Mouse>("Main Camera", typeof(Camera));
		mouse.tag = "MainCamera";
		mouse.transform.position = new Vector3(0f, 0f, -20f);
	}

	/// <summary>
	/// The 13 map layer prefabs MapManager.CreateMaps instantiates for every panel.
	/// </summary>
	static Transform[] Maps()
	{
		Transform[] maps = new Transform[layerNumbers.Length];
		for (int m = 0; m < maps.Length; m++)
		{
			GameObject go = GameObject.NewPrefab("Map " + layerNumbers[m]);
			go.tag = "Map";
			if (layerNumbers[m] == 0)
			{
				Record(go.AddComponent<MapCreatorHexAndToggle>());
			}
			else
			{
				Record(go.AddComponent<MapCreator>()).mapNumber = layerNumbers[m];
			}
			go.GetComponent<Renderer>().material = Sheet(mapSheet);
			Type toggle = m == 0 ? typeof(ControlToggle) : m == 4 ? typeof(WeatherToggle) : m == 6 ? typeof(LogisticsToggle) : m == 7 ? typeof(SupplyToggle) : m == 9 ? typeof(MovePathToggle) : null;
			if (toggle != null)
			{
				Record(go.AddComponent(toggle));
			}
			if (m == 0)
			{
				go.GetComponent<ControlToggle>().controlImage = new[] { Sheet(mapSheet), Sheet(mapSheet) };
			}
			maps[m] = go.transform;
		}
		return maps;
	}

	/// <summary>
	/// A counter: a quad showing its cell of the counter sheet, a text and four small icons.
	/// </summary>
	static Transform Unit<T>(string tag) where T : MonoBehaviour
	{
		T unit = Prefab<T>(typeof(T).Name, typeof(MeshFilter), typeof(MeshRenderer));
		unit.GetComponent<MeshFilter>().mesh = Mesh.Quad(1f, 76f / 90f);
		unit.GetComponent<Renderer>().material = Sheet(unitSheet);
		Child(unit, typeof(TextMesh), 1);
		Child(unit, typeof(SpriteRenderer), 4);
		if (tag != null)
		{
			unit.tag = tag;
		}
		return unit.transform;
	}

	static Material Sheet(Texture2D sheet)
	{
		Material material = new Material();
		material.mainTexture = sheet;
		return material;
	}

	static T Add<T>(string name, params Type[] with) where T : MonoBehaviour
	{
		return Carrying<T>(new GameObject(name), with);
	}

	static T Prefab<T>(string name, params Type[] with) where T : MonoBehaviour
	{
		return Carrying<T>(GameObject.NewPrefab(name), with);
	}

	/// <summary>
	/// The given components, then the behaviour (recorded for Fill).
	/// </summary>
	static T Carrying<T>(GameObject go, Type[] with) where T : MonoBehaviour
	{
		foreach (Type t in with)
		{
			go.AddComponent(t);
		}
		return Record(go.AddComponent<T>());
	}

	static T Record<T>(T c) where T : Component
	{
		made.Add(c);
		return c;
	}

	static T Child<T>(T parent, Type type, int count) where T : Component
	{
		for (int i = 0; i < count; i++)
		{
			GameObject go = new GameObject(type.Name + " " + i);
			go.AddComponent(type);
			go.transform.SetParent(parent.transform, false);
		}
		return parent;
	}

	/// <summary>
	/// What the inspector held for the art: every empty field of an art type (public or
	/// [SerializeField]) gets a placeholder, every empty array ArraySize of them, and the empty
	/// entries of a sized array one each.
	/// </summary>
	static void Fill(Component c)
	{
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || Array.IndexOf(artTypes, e) < 0)
				{
					continue;
				}
				if (!f.FieldType.IsArray)
				{
					if (f.GetValue(c) == null)
					{
						f.SetValue(c, Art(e, f.Name));
					}
					continue;
				}
				Array a = (Array)f.GetValue(c);
				if (a == null || a.Length == 0)
				{
					a = Array.CreateInstance(e, ArraySize);
				}
				for (int i = 0; i < a.Length; i++)
				{
					if (a.GetValue(i) == null)
					{
						a.SetValue(Art(e, f.Name), i);
					}
				}
				f.SetValue(c, a);
			}
		}
	}

	static readonly Type[] artTypes = { typeof(Texture2D), typeof(Texture), typeof(Sprite), typeof(AudioClip), typeof(GUISkin), typeof(GUIStyle), typeof(Font), typeof(Material) };

	static object Art(Type type, string name)
	{
		if (type == typeof(Sprite))
		{
			return Sprite.Create(new Texture2D(64, 64), new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f), 100f);
		}
		if (type == typeof(AudioClip))
		{
			return new AudioClip();
		}
		if (type == typeof(GUISkin))
		{
			GUISkin skin = new GUISkin();
			skin.font = new Font();
			return skin;
		}
		if (type == typeof(GUIStyle))
		{
			return new GUIStyle();
		}
		if (type == typeof(Font))
		{
			return new Font();
		}
		if (type == typeof(Material))
		{
			return Sheet(new Texture2D(64, 64));
		}
		switch (name)
		{
			case "images":
				return unitSheet;
			case "mapImage":
				return mapSheet;
			case "flagTile":
				// Flags are 25 x 17 cells, one for each country.
				return new Texture2D(16 * 25, 4 * 17);
			case "tileMask9x8":
				Texture2D mask = new Texture2D(9, 8);
				for (int i = 0; i < maskPoints.Length; i += 2)
				{
					mask.SetPixel(maskPoints[i], maskPoints[i + 1], Color.red);
				}
				return mask;
			case "borderImages":
				return new Texture2D(8 * 30, 30);
			case "background":
				return new Texture2D(400, 200);
			case "backgroundBanner":
				return new Texture2D(1300, 750);
			case "backgroundLeftSide":
				return new Texture2D(420, 750);
			case "menuBackground":
			case "menuBackgroundPBEM":
			case "fileManagerBkgd":
				return new Texture2D(600, 600);
			default:
				return new Texture2D(64, 64);
		}
	}
}
