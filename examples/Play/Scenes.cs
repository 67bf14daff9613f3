/*
 * Builds every scene in code: start clears the engine, registers one builder per scene name,
 * creates the shared prefabs and loads a menu. The menu builders create a camera, sound, loading
 * screen and menu components that point at one another. buildLevel lays out the bases, players,
 * GUI, a grid of polygons with shared corners, a wall and the level's managers. registerPrefabs
 * fills unitPrefabs and selectionPrefab, which buildLevel reads, so it must run before a level is
 * built; debugging and cheating are also read only when a level is built.
 */
using System.Collections.Generic;
using UnityEngine;
using Map;
using Monetization;
using SoundSystem;

namespace Play
{
	/// <summary>
	/// Puts the game's scenes together in code, as Unity's editor would have saved them: the
	/// game's own components with their inspector fields set, and blank placeholder art.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// modernLevel also appears in levelScenes; its builder is the only one that passes true to
		/// buildLevel, and buildModernMenu's single level loads it.
		/// </summary>
		public const string menu = "MenuScene", modernMenu = "ModernMenuScene", modernLevel = "ModernLevel";
		/// <summary>
		/// Each name gets a buildLevel builder in start, and the Level objects made in buildMenu
		/// and buildModernMenu use these same names as their sceneName.
		/// </summary>
		public static readonly string[] levelScenes = { "Level1", "Level2", "Level3", "Bonus1", "Bonus2", modernLevel };

		// Map: two rows of four polygons; a wall splits the lower row on the right, so the two
		// polygons beside it share no corner and paths go round the wall's upper end (off the
		// line between the bases).
		static readonly float[] columns = { -9, -4.5f, 0, 4.5f, 9 };
		/// <summary>
		/// With the five column bounds these give two rows of four cells: row 0 spans y -2.5 to 2.5
		/// and row 1 spans 2.5 to 7.5; for example, column 1 spans x -4.5 to 0, so its row-0
		/// polygon is centred at (-2.25, 0).
		/// </summary>
		static readonly float[] rows = { -2.5f, 2.5f, 7.5f };
		/// <summary>
		/// The wall is 0.8 wide on x = 4.5. The polygon to its left ends at 4.1 and the one to its
		/// right starts at 4.9, so corner() gives them separate corner objects.
		/// </summary>
		const float wallHalfWidth = 0.4f;
		/// <summary>
		/// With orthographic size 6.5 the camera sees 13 units of height centred on y = 2.2, from
		/// -4.3 to 8.7, which holds both rows (-2.5 to 7.5).
		/// </summary>
		static readonly Vector3 cameraPosition = new Vector3(0, 2.2f, 5);
		/// <summary>
		/// localBase lies inside polygon 0 (x -9 to -4.5, y -2.5 to 2.5), which buildLevel gives to
		/// the local player; aiBase lies inside polygon 7 (x 4.5 to 9, y 2.5 to 7.5).
		/// </summary>
		static readonly Vector3 localBase = new Vector3(-8.2f, -1.3f, 0), aiBase = new Vector3(8.2f, 6.3f, 0);

		/// <summary>What the level scenes' CheatMode says: the debug overlay on; the local player cheating.</summary>
		public static bool debugging, cheating;

		/// <summary>
		/// Indexed by (int)UnitType; registerPrefabs fills it and buildLevel hands the same array
		/// to each level's UnitFactory.
		/// </summary>
		static Unit[] unitPrefabs;
		static UnitSelection selectionPrefab;

		public static void start(bool modern = false)
		{
			Engine.reset();
			Engine.registerScene(menu, buildMenu);
			Engine.registerScene(modernMenu, buildModernMenu);
			foreach (string scene in levelScenes) {
				// C# gives each foreach iteration its own scene variable, so each lambda compares
				// its own scene name with modernLevel.
				Engine.registerScene(scene, () => buildLevel(scene == modernLevel));
			}
			// Runs before loadScene, so the static prefab fields are set before any builder that
			// reads them can run.
			registerPrefabs();
			Engine.loadScene(modern ? modernMenu : menu);
		}

		// ---- placeholders

		static Texture2D tex(string name)
		{
			// Every placeholder is a blank 64x64 texture told apart only by its name, which is the
			// name of the field it fills.
			Texture2D t = new Texture2D(64, 64);
			t.name = name;
			return t;
		}

		static GUIStyle style(string name)
		{
			GUIStyle s = new GUIStyle();
			s.name = name;
			return s;
		}

		/// <summary>
		/// The index is appended to the name: styles("packButtonStyle", 4) gives packButtonStyle0
		/// to packButtonStyle3.
		/// </summary>
		static GUIStyle[] styles(string name, int count)
		{
			GUIStyle[] all = new GUIStyle[count];
			for (int i = 0; i < count; i++)
				all[i] = style(name + i);
			return all;
		}

		static GameObject obj(string name, Vector3 position)
		{
			GameObject go = new GameObject(name);
			go.transform.position = position;
			return go;
		}

		/// <summary>
		/// Each call makes a new, separate GameObject at the origin that holds only this component
		/// besides its transform.
		/// </summary>
		static T add<T>(string name) where T : Component
		{
			return new GameObject(name).AddComponent<T>();
		}

		/// <summary>
		/// The material is named after the texture, and Program.describe prints that name and the
		/// colour, so a renderer on screen can be identified by what it was built for.
		/// </summary>
		static Renderer render(GameObject go, string texture, Color color)
		{
			Renderer r = go.AddComponent<Renderer>();
			r.material = new Material(Shader.Find("Diffuse"));
			r.material.name = texture;
			r.material.mainTexture = tex(texture);
			r.material.color = color;
			return r;
		}

		static void camera(Vector3 position, float size)
		{
			GameObject go = obj("Main Camera", position);
			// Camera.main finds the camera tagged MainCamera; Program.describe uses it to turn
			// world positions into GUI pixels.
			go.tag = "MainCamera";
			Camera c = go.AddComponent<Camera>();
			c.orthographic = true;
			c.orthographicSize = size;
		}

		static void sound()
		{
			// One entry per TrackName in enum order, so the three lists stay parallel: index i of
			// names, clips and volumes describe the same track.
			SoundManager sounds = add<SoundManager>("SoundManager");
			List<TrackName> names = new List<TrackName>();
			List<AudioClip> clips = new List<AudioClip>();
			List<float> volumes = new List<float>();
			foreach (TrackName track in System.Enum.GetValues(typeof(TrackName))) {
				names.Add(track);
				// 3 * 44100 samples of one channel at 44100 Hz make a clip three seconds long.
				clips.Add(AudioClip.Create(track.ToString(), 3 * 44100, 1, 44100, false));
				volumes.Add(1);
			}
			set(sounds, "trackNames", names);
			set(sounds, "trackClips", clips);
			set(sounds, "trackVolumes", volumes);
			set(sounds, "usableLevelMusic", new List<TrackName> { TrackName.levelMusicSound1, TrackName.levelMusicSound2 });
		}

		// SoundManager's lists are private [SerializeField]s: the inspector sets them, so does this.
		static void set(object component, string field, object value)
		{
			// GetField with NonPublic | Instance finds fields declared on the component's own
			// runtime type; if the name matches no field it returns null and SetValue throws a
			// NullReferenceException.
			component.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(component, value);
		}

		static LoadingScreen loading()
		{
			LoadingScreen screen = add<LoadingScreen>("LoadingScreen");
			screen.backgroundImage = tex("loadingBackgroundImage");
			screen.loaderImage = tex("loaderImage");
			return screen;
		}

		/// <summary>
		/// Both screens sit on the main menu's own GameObject and start disabled. Their mainMenu
		/// field links them back to the menu that owns them.
		/// </summary>
		static void screens(MonoBehaviour mainMenu, out InstructionsScreen instructions, out CreditsScreen credits)
		{
			instructions = mainMenu.gameObject.AddComponent<InstructionsScreen>();
			instructions.instructionsTexture = tex("instructionsTexture");
			instructions.backBtnRect = new Rect(20, 20, 120, 60);
			instructions.mainMenu = mainMenu;
			instructions.enabled = false;
			credits = mainMenu.gameObject.AddComponent<CreditsScreen>();
			credits.creditsTexture = tex("creditsTexture");
			credits.mainMenu = mainMenu;
			credits.enabled = false;
		}

		/// <summary>
		/// scene must be one of the names registered in start; Level.OnLevelWasLoaded compares the
		/// loaded scene with it and destroys the retained level on any other scene.
		/// </summary>
		static Level level(string name, string scene, int tokenCost, AI.Plan[] strategies, float actionsPerSecond, params UnitType[] units)
		{
			Level level = add<Level>(name);
			level.sceneName = scene;
			level.icon = tex(name + " icon");
			level.tokenCost = tokenCost;
			level.strategies = strategies;
			level.actionsPerSecond = actionsPerSecond;
			level.availableUnits = units;
			return level;
		}

		// ---- the menus

		static void buildMenu()
		{
			camera(new Vector3(0, 0, 5), 5);
			sound();
			loading();
			add<NetworkHandler>("Network").gameObject.AddComponent<PhotonView>();

			Campaign tutorial = add<Campaign>("Tutorial");
			// The tutorial keeps its progress under "savedLevel". Bonus is not default, so its key
			// is "savedLevel Bonus", and Campaign.beginGame opens the unlock popup for its locked
			// levels instead of starting them.
			tutorial.isDefault = true;
			// Slow AI steering in Level2 and Level3, and no defenders in Level2 (the Territory AI's base
			// guards), keep each level winnable in a few minutes.
			tutorial.levels = new Level[] {
				level("Level1", "Level1", 0, new[] { AI.Plan.Rush }, 0.5f, UnitType.AttackerStrong, UnitType.AttackerFast, UnitType.Upgrader),
				level("Level2", "Level2", 0, new[] { AI.Plan.Territory }, 0.25f, UnitType.AttackerStrong, UnitType.AttackerFast, UnitType.AttackerRanged, UnitType.Detector),
				level("Level3", "Level3", 0, new[] { AI.Plan.Deception }, 0.25f, (UnitType[])System.Enum.GetValues(typeof(UnitType)))
			};
			// Token costs 5 and 10: while neither level is unlocked, totalTokenCost returns 15.
			Campaign bonus = add<Campaign>("Bonus");
			bonus.levels = new Level[] {
				level("Bonus1", "Bonus1", 5, new[] { AI.Plan.Rush, AI.Plan.Territory }, 1, UnitType.AttackerFast, UnitType.AttackerRanged, UnitType.Cloaker, UnitType.Commander),
				level("Bonus2", "Bonus2", 10, new[] { AI.Plan.Deception, AI.Plan.Territory }, 1, (UnitType[])System.Enum.GetValues(typeof(UnitType)))
			};
			// RandomLevels shares the tutorial's array, so both hold the same three Level objects.
			add<RandomLevels>("RandomLevels").levels = tutorial.levels;

			MainMenu mainMenu = add<MainMenu>("MainMenu");
			mainMenu.backgroundImage = tex("backgroundImage");
			mainMenu.buttonStyle = style("buttonStyle");
			mainMenu.defaultCampaign = tutorial;
			// The out parameters write straight into mainMenu's two fields, so the screens and the
			// menu refer to each other without extra assignments.
			screens(mainMenu, out mainMenu.instructionsScreen, out mainMenu.creditsScreen);

			LevelSelectionScreen selection = mainMenu.gameObject.AddComponent<LevelSelectionScreen>();
			selection.mainMenu = mainMenu;
			selection.defaultCampaign = tutorial;
			selection.extraCampaigns = new Campaign[] { bonus };
			// The tabs' row sits right below the token panel (10% of the height) and above the levels.
			selection.pctMarginLeftTopRightDown = new Vector4(5, 25, 5, 10);
			selection.backBtnImg = tex("backBtnImg");
			selection.backgroundImage = tex("levelSelectionBackgroundImage");
			selection.unvisitedLevelImage = tex("unvisitedLevelImage");
			selection.currentLevelBackImage = tex("currentLevelBackImage");
			selection.levelLockedImage = tex("levelLockedImage");
			selection.levelMultiplayerImage = tex("levelMultiplayerImage");
			selection.campaignTabStyle = style("campaignTabStyle");
			selection.campaignTabSelectedStyle = style("campaignTabSelectedStyle");
			selection.tokenCostTextStyle = style("tokenCostTextStyle");
			selection.unlockAllButton = style("unlockAllButton");
			selection.levelButtonStyle = style("levelButtonStyle");
			selection.rankContentTextStyle = style("rankContentTextStyle");
			selection.levelImages = new Texture[] { tex("levelImage1"), tex("levelImage2"), tex("levelImage3") };
			selection.levelImagesChallenge = new Texture[] { tex("levelImageChallenge1"), tex("levelImageChallenge2"), tex("levelImageChallenge3") };
			selection.enabled = false;
			mainMenu.levelSelectionScreen = selection;

			EndOfTutorialScreen endOfTutorial = mainMenu.gameObject.AddComponent<EndOfTutorialScreen>();
			endOfTutorial.endoftutorialTexture = tex("endoftutorialTexture");
			endOfTutorial.mainMenu = mainMenu;
			endOfTutorial.enabled = false;
			mainMenu.endOfTutorialScreen = endOfTutorial;

			GameOverScreen gameOver = mainMenu.gameObject.AddComponent<GameOverScreen>();
			gameOver.mainMenu = mainMenu;
			gameOver.backgroundImage = tex("gameOverBackgroundImage");
			gameOver.wonTexture = tex("wonTexture");
			gameOver.lostTexture = tex("lostTexture");
			gameOver.boxTexture = tex("boxTexture");
			gameOver.controlGraphTexture = tex("controlGraphTexture");
			gameOver.wonLostTextStyle = style("wonLostTextStyle");
			gameOver.menuButtonStyle = style("menuButtonStyle");
			gameOver.continueButtonStyle = style("continueButtonStyle");
			gameOver.textLabelStyle = style("textLabelStyle");
			gameOver.enabled = false;

			// The token panel, the unlock popup and the token shop share this one GameObject.
			GameObject shop = obj("Tokens", Vector3.zero);
			TokenPanel panel = shop.AddComponent<TokenPanel>();
			panel.panelStyle = style("panelStyle");
			panel.tokenTexture = tex("tokenTexture");
			panel.textStyle = style("tokenTextStyle");
			panel.explanationBoxTexture = tex("explanationBoxTexture");
			LevelUnlock unlock = shop.AddComponent<LevelUnlock>();
			unlock.texture = tex("unlockTexture");
			unlock.noButton = tex("noButton");
			unlock.yesButton = tex("yesButton");
			BuyTokensScreen buy = shop.AddComponent<BuyTokensScreen>();
			buy.background = tex("background");
			buy.textImage = tex("textImage");
			buy.buttonStyles = styles("packButtonStyle", 4);
			buy.backButtonStyle = style("backButtonStyle");
			buy.backButtonSizePct = new Rect(85, 5, 10, 10);
		}

		static void buildModernMenu()
		{
			camera(new Vector3(0, 0, 5), 5);
			sound();
			loading();
			MainMenuModern mainMenu = add<MainMenuModern>("MainMenuModern");
			mainMenu.backgroundImage = tex("backgroundImage");
			mainMenu.buttonStyle = style("buttonStyle");
			// The modern menu's only level: ModernLevel at no token cost, with a Territory AI at
			// 0.75 actions per second and three attacker types.
			mainMenu.level = level("Modern", modernLevel, 0, new[] { AI.Plan.Territory }, 0.75f, UnitType.AttackerStrong, UnitType.AttackerFast, UnitType.AttackerRanged);
			screens(mainMenu, out mainMenu.instructionsScreen, out mainMenu.creditsScreen);
		}

		// ---- prefabs

		// Units carry no colour of their own (white): the game paints them in their player's.
		static GameObject unitObject(string name, System.Type type, Vector3 position)
		{
			// Tag "Unit", layer 8 and a 0.5-radius sphere mark and size the unit; every prefab and
			// every placed unit is made through this method.
			GameObject go = obj(name, position);
			go.tag = "Unit";
			go.layer = 8;
			go.AddComponent<SphereCollider>().radius = 0.5f;
			go.AddComponent<Rigidbody>();
			render(go, type.Name, Color.white);
			if (type == typeof(AttackerRanged))
				obj("turret", position).AddComponent<ParticleSystem>().transform.parent = go.transform;
			// Unity runs a component's Awake as AddComponent adds it to an active object, so the
			// unit component comes last, after the collider, body, renderer and turret child it
			// may look for.
			go.AddComponent(type);
			return go;
		}

		static void registerPrefabs()
		{
			GameObject path = obj("movePathTexture", Vector3.zero);
			render(path, "movePathTexture", Color.white);
			Engine.makePrefab(path);
			Resources.register("movePathTexture", path);

			// A polygon with id 0 at the origin serves as the prefab; the level's own polygons are
			// built by polygonObject with their own ids.
			GameObject polygon = polygonObject("Polygon", 0, Vector3.zero);
			Engine.makePrefab(polygon);
			Resources.register("Polygon", polygon);

			System.Array types = System.Enum.GetValues(typeof(UnitType));
			unitPrefabs = new Unit[types.Length];
			foreach (UnitType type in types) {
				// Finds the class named like the enum value in the Game assembly; if none exists,
				// GetType returns null and unitObject throws when it reads type.Name.
				GameObject unit = unitObject(type.ToString(), System.Type.GetType(type.ToString() + ", Game"), Vector3.zero);
				Engine.makePrefab(unit);
				Resources.register(type.ToString(), unit);
				// The component found here is the one unitObject added, since Defender and the
				// other unit types are Units.
				unitPrefabs[(int)type] = unit.GetComponent<Unit>();
			}

			GameObject selection = obj("UnitSelection", Vector3.zero);
			render(selection, "unitSelection", Color.white);
			// Kept for buildLevel, which hands it to the level's UnitSelection object.
			selectionPrefab = selection.AddComponent<UnitSelection>();
			Engine.makePrefab(selection);
		}

		// ---- a level

		// A polygon's first child is its "island" marker, which Polygon hides in Awake.
		static GameObject polygonObject(string name, int id, Vector3 position)
		{
			// The island child sits at the polygon's own position; the MeshFilter and renderer go
			// on before Polygon, so they exist when Polygon is added.
			GameObject go = obj(name, position);
			GameObject island = obj("island", position);
			render(island, "island", Color.white);
			island.transform.parent = go.transform;
			go.AddComponent<MeshFilter>();
			render(go, "polygon", Color.white);
			Polygon polygon = go.AddComponent<Polygon>();
			polygon.id = id;
			// Four held polygons weigh past PolygonProductionBoost's early-game total of 3, so from then on
			// more territory means faster production.
			polygon.magnitude = 0.9f;
			return go;
		}

		/// <summary>
		/// upgradeColor is white for both players; production links the player to the Production on
		/// its base.
		/// </summary>
		static Player player(string name, Color color, Production production)
		{
			Player p = add<Player>(name);
			p.color = color;
			p.upgradeColor = Color.white;
			p.production = production;
			return p;
		}

		static Production playerBase(string name, Vector3 position)
		{
			GameObject go = obj(name, position);
			render(go, "base", Color.white);
			// On "Ignore Raycast": the base's trigger hides neither units from clicks nor ways from
			// the pathfinder's rays.
			go.layer = 2;
			// A 0.8-radius trigger: it reports overlaps without physically blocking units.
			SphereCollider trigger = go.AddComponent<SphereCollider>();
			trigger.radius = 0.8f;
			trigger.isTrigger = true;
			// Node and Production sit on the base object with the trigger, and playerBase returns
			// the Production for player() to store.
			go.AddComponent<Node>();
			return go.AddComponent<Production>();
		}

		static ReplayPanel replayPanel(GameObject go, string menuScene)
		{
			ReplayPanel panel = go.AddComponent<ReplayPanel>();
			panel.boxTexture = tex("boxTexture");
			panel.replayButtonStyle = style("replayButtonStyle");
			panel.menuButtonStyle = style("menuButtonStyle");
			panel.continueButtonStyle = style("continueButtonStyle");
			panel.textStyle = style("textStyle");
			panel.menuScene = menuScene;
			return panel;
		}

		static void buildLevel(bool modern)
		{
			// The menu a level returns to depends on the build: ModernLevel goes back to
			// ModernMenuScene, and the other levels go back to MenuScene.
			string menuScene = modern ? modernMenu : menu;
			// The same camera as cameraPosition describes, so both level variants frame the map
			// the same way.
			camera(cameraPosition, 6.5f);
			// The floor: below the units' spheres, so that the camera's rays end on it and
			// MapInspector's rays from z = 1 to z = 0 do not.
			GameObject floor = obj("Floor", new Vector3(0, 2.5f, -1.1f));
			// Centred at z -1.1 with depth 1, the floor spans z -1.6 to -0.6, below the unit
			// spheres (z -0.5 to 0.5), and covers x -20 to 20 and y -12.5 to 17.5.
			floor.AddComponent<BoxCollider>().size = new Vector3(40, 30, 1);

			// Both players' loading is announced first, so the map is built before the polygons start.
			add<MultiplayerMode>("MultiplayerMode").gameObject.AddComponent<PhotonView>();

			Production home = playerBase("Player base", localBase);
			Production away = playerBase("AI base", aiBase);
			Player local = player("Player", Color.green, home);
			Player ai = player("AI", Color.red, away);
			replayPanel(local.gameObject, menuScene);
			// Modern levels get BottomBarGUI and AIPlayerControllerModern; the others get
			// ProductionGUI and AIPlayerController. Level.OnLevelWasLoaded hands strategies and
			// pace to components of the AIPlayerController type.
			if (modern) {
				BottomBarGUI bar = local.gameObject.AddComponent<BottomBarGUI>();
				bar.color = Color.green;
				bar.background = tex("background");
				bar.widthPct = 16;
				bar.heightPct = 25;
				bar.paddingPct = 1;
				bar.replayButtonStyle = style("replayButtonStyle");
				bar.pauseButtonStyle = style("pauseButtonStyle");
				bar.unpauseButtonStyle = style("unpauseButtonStyle");
				ai.gameObject.AddComponent<AIPlayerControllerModern>().AIPlayer = ai;
			} else {
				ProductionGUI gui = local.gameObject.AddComponent<ProductionGUI>();
				gui.percentOfScreenWidth = 80;
				gui.padding = 5;
				gui.boxTexture = tex("boxTexture");
				gui.switchBoxTexture = tex("switchBoxTexture");
				gui.unitButtonStyle = style("unitButtonStyle");
				gui.switchButtonStyle = style("switchButtonStyle");
				gui.upgradeButtonStyle = style("upgradeButtonStyle");
				gui.replayButtonStyle = style("replayButtonStyle");
				gui.pauseButtonStyle = style("pauseButtonStyle");
				gui.unpauseButtonStyle = style("unpauseButtonStyle");
				gui.switchIconTexture = tex("switchIconTexture");
				gui.timerTexture = tex("timerTexture");
				gui.queue = home;
				ai.gameObject.AddComponent<AIPlayerController>().AIPlayer = ai;
			}
			ai.gameObject.AddComponent<AIDebug>();

			// Mouse input controls only the local player.
			add<MouseController>("Mouse control").controllingPlayer = local;
			// The array registerPrefabs filled; each level's factory gets the same one.
			add<UnitFactory>("UnitFactory").unitPrefabs = unitPrefabs;
			add<VisibilityMonitor>("VisibilityMonitor").iconForUnknownUnit = new Material(Shader.Find("Diffuse")) { name = "iconForUnknownUnit", mainTexture = tex("iconForUnknownUnit") };

			// Polygons: corners at the grid's points; the two beside the wall end at it.
			Dictionary<Vector2, PolygonCorner> corners = new Dictionary<Vector2, PolygonCorner>();
			// ids run row by row: row 0 holds polygons 0 to 3, row 1 holds 4 to 7.
			int id = 0;
			for (int row = 0; row < 2; row++) {
				for (int column = 0; column < 4; column++) {
					float left = columns[column], right = columns[column + 1];
					// Polygon 2 spans x 0 to 4.1 (centred at 2.05) and polygon 3 spans 4.9 to 9
					// (centred at 6.95).
					if (row == 0 && column == 2) right -= wallHalfWidth;
					if (row == 0 && column == 3) left += wallHalfWidth;
					float bottom = rows[row], top = rows[row + 1];
					GameObject polygon = polygonObject("Polygon " + id, id, new Vector3((left + right) / 2, (bottom + top) / 2, 0));
					// Only polygon 0, which holds localBase, starts held by the local player; no
					// polygon starts held by the AI.
					if (id == 0)
						polygon.AddComponent<ControlledPolygon>().player = local;
					// Corners are added bottom-left, bottom-right, top-right, top-left, so each
					// polygon lists its four corners going round the cell.
					corner(corners, left, bottom, id);
					corner(corners, right, bottom, id);
					corner(corners, right, top, id);
					corner(corners, left, top, id);
					id++;
				}
			}
			// Centred on y -0.5 with height 6, the wall spans y -3.5 to 2.5 and x 4.1 to 4.9. Its
			// upper end meets the row boundary at (4.5, 2.5), a corner shared only by polygons 6
			// and 7.
			GameObject wall = obj("Wall", new Vector3(columns[3], -0.5f, 0));
			wall.AddComponent<BoxCollider>().size = new Vector3(2 * wallHalfWidth, 6, 2);
			render(wall, "wall", Color.gray);

			GameOverData data = add<GameOverData>("GameOverData");
			// The object starts inactive; VictoryCondition keeps a reference to it.
			data.gameObject.SetActive(false);
			VictoryCondition victory = add<VictoryCondition>("VictoryCondition");
			victory.gameOverData = data;
			victory.menuSceneName = menuScene;

			GameSetupMode setup = add<GameSetupMode>("GameSetupMode");
			setup.buttonStyle = style("startButtonStyle");
			setup.startButtonWidth = 20;
			GameTime time = add<GameTime>("GameTime");
			time.sliderStyle = style("sliderStyle");
			time.sliderButtonStyle = style("sliderButtonStyle");
			if (modern) {
				HealthBarGUIModern bars = add<HealthBarGUIModern>("HealthBarGUI");
				bars.health1Texture = tex("health1Texture");
				bars.health2Texture = tex("health2Texture");
				bars.health3Texture = tex("health3Texture");
				bars.health4Texture = tex("health4Texture");
			} else {
				add<HealthBarGUI>("HealthBarGUI").healthBarGraphics = tex("healthBarGraphics");
			}
			Icons icons = add<Icons>("Icons");
			icons.upgradeButtonHighlight = tex("upgradeButtonHighlight");
			icons.upgradeicons = new Texture[] { tex("upgradeicon1"), tex("upgradeicon2"), tex("upgradeicon3") };
			icons.highlightDefault = tex("highlightDefault");
			icons.highlightFast = tex("highlightFast");
			icons.highlightHeavy = tex("highlightHeavy");
			icons.highlightRanged = tex("highlightRanged");
			add<Game.GameStatistics>("GameStatistics");
			add<AIandUnitManager>("AIandUnitManager");
			CheatMode cheat = add<CheatMode>("CheatMode");
			// The debug overlay and the cheater come from Program's "debug" and "cheat" arguments.
			// Without "cheat", cheatingPlayer stays null and CheatMode.isCheating is false for
			// every player.
			cheat.debugging = debugging;
			if (cheating)
				cheat.cheatingPlayer = local;
			Tutorial hint = add<Tutorial>("Tutorial");
			hint.text = "Capture the red base to win";
			hint.durationSeconds = 5;
			hint.x = 300;
			hint.y = 100;
			hint.style = style("tutorialStyle");
			add<UnitSelection>("UnitSelection").prefab = selectionPrefab;

			// A defender placed for the local player beside its base, and a supply crate on its
			// way to it.
			GameObject guard = unitObject("Guard", typeof(Defender), localBase + new Vector3(2, 1.5f, 0));
			// The guard stands at (-6.2, 0.2), inside polygon 0, and belongs to the local player.
			guard.AddComponent<ControlledUnit>().player = local;
			// The crate stands at (-4.2, 1.7), inside polygon 1, 2.5 units from the guard it
			// supplies.
			GameObject crate = obj("Supply", localBase + new Vector3(4, 3, 0));
			render(crate, "supply", Color.white);
			SphereCollider crateCollider = crate.AddComponent<SphereCollider>();
			crateCollider.radius = 0.2f;
			crateCollider.isTrigger = true;
			crate.AddComponent<SupplyUnit>().supplyTarget = guard.GetComponent<Unit>();
		}

		// A corner shared by several polygons is one object that lists them all.
		static void corner(Dictionary<Vector2, PolygonCorner> corners, float x, float y, int polygon)
		{
			// Keys compare exact float values, so a point that several polygons compute from the
			// same numbers maps to one object. (-4.5, 2.5), for example, ends up listing polygons
			// [0, 1, 4, 5].
			Vector2 at = new Vector2(x, y);
			if (!corners.ContainsKey(at)) {
				corners[at] = obj("Corner", at).AddComponent<PolygonCorner>();
				corners[at].polygons = new int[0];
			}
			// The array is copied into a list, extended and written back, so polygon ids stay in
			// the order the polygons were built.
			List<int> polygons = new List<int>(corners[at].polygons);
			polygons.Add(polygon);
			corners[at].polygons = polygons.ToArray();
		}
	}
}
