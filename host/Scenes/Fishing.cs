// The Fishing scene: the shared roots, the game manager, the fish designer, the logo, and the board
// manager (inactive until the game manager wakes it) holding the hook, the scenery, the fish and all
// menus and popups; the game data with its fish sections, fish parts, colours, templates, costs and
// texts. Unity's part: the logo's "fade" clip and a counted fish's "fadeout" clip end with their
// animation events (ClipEvent).
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host.Scenes
{
	/// <summary>
	/// Build is the only public entry: it creates the camera, the shared roots, the game data and
	/// then the manager, logo and board, setting every reference between them. The private helpers
	/// each make one template or menu, attach it to the parent they are given, and return the
	/// component that Build stores.
	/// </summary>
	public static class Fishing
	{
		/// <summary>
		/// In scene order: the capsule (shared roots) before the game manager, whose Start shows the
		/// banner and sets up the fish designer before the designer's own Start hides its sliders;
		/// the board before its hook and scenery, whose Start reads what the board's Start made.
		/// </summary>
		public static void Build()
		{
			Camera camera = SceneKit.MainCamera(new Vector3(0, 0, -10), true);
			// Half of the 1920-unit height set on the board below, so the orthographic view spans
			// the board's full height.
			camera.orthographicSize = 960;
			SharedRoots roots = SharedRoots.Create();
			// Every template the helpers make is parented under this inactive root, so they stay
			// hidden and none of their components run Awake or Start while they remain under it.
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			// The data is built before the board so that it can be assigned to board.gameData
			// further down; all of its templates go under the inactive Prefabs root.
			Fishing_GameData data = Data(prefabs.transform);

			Fishing_GameManager manager = new GameObject("GameManager").AddComponent<Fishing_GameManager>();
			manager.loadingUI = roots.loading.gameObject;
			// The loading, shadow and version labels are children of the shared loading screen, so
			// they show and hide with it.
			manager.loadingText = SceneKit.Label("LoadingText", roots.loading.transform);
			manager.loadingTextShadow = SceneKit.Label("LoadingTextShadow", roots.loading.transform);
			manager.versionText = SceneKit.Label("Version", roots.loading.transform);
			// The designer is a root object, but its slider template goes under Prefabs.
			manager.fishMaker = FishMaker(prefabs.transform);
			GameObject logo = new GameObject("Logo");
			// The Animator must be on the logo before ClipEvent.Add. The logo is active, so
			// ClipEvent's Awake runs inside AddComponent and reads the Animator at that moment.
			logo.AddComponent<Animator>();
			manager.telteTiaLogo = logo.AddComponent<Fishing_Logo>();
			// Each time the logo's animator enters "fade", FadeAnimationDone is sent to the logo
			// one second later.
			ClipEvent.Add(logo, "fade", 1f, "FadeAnimationDone");

			// Created inactive (third argument false), so the board and everything added beneath
			// it run no Awake or Start until it is activated. That is why every field can be wired
			// here first.
			GameObject boardObject = SceneKit.Node("BoardManager", null, false);
			((RectTransform)boardObject.transform).sizeDelta = new Vector2(1080, 1920);
			Fishing_BoardManager board = boardObject.AddComponent<Fishing_BoardManager>();
			manager.boardManager = board;
			board.gameData = data;
			board.MainCamera = camera;
			Transform ui = boardObject.transform;
			// gameObjects and gamePanels are sibling nodes directly under the board; the fish
			// container sits inside gameObjects.
			board.gameObjects = SceneKit.Node("GameObjects", ui);
			board.gamePanels = SceneKit.Node("GamePanels", ui);
			board.fishesContainer = SceneKit.Node("Fishes", board.gameObjects.transform);

			GameObject hookObject = SceneKit.Node("Hook", ui);
			// The "Player" tag lets other code find the hook by tag. The trigger box (80 by 80)
			// reports overlaps without pushing anything.
			hookObject.tag = "Player";
			hookObject.AddComponent<LineRenderer>();
			BoxCollider2D hookCollider = hookObject.AddComponent<BoxCollider2D>();
			hookCollider.size = new Vector2(80, 80);
			hookCollider.isTrigger = true;
			Fishing_Hook hook = hookObject.AddComponent<Fishing_Hook>();
			board.hook = hook;
			// Hook and board hold references to each other, and the hook also gets the scene
			// camera.
			hook.boardManager = board;
			hook.mainCamera = camera;
			hook.specialText = SceneKit.Label("HookText", hookObject.transform);
			hook.particleSystem = SceneKit.Node("Bubbles", hookObject.transform).AddComponent<ParticleSystem>();
			hook.hookPrefab = SceneKit.Node("HookSprite", hookObject.transform).AddComponent<Fishing_HookPrefab>();
			// The connector is a child of the hook sprite, so it moves with it.
			hook.hookPrefab.hookConnector = SceneKit.Node("HookConnector", hook.hookPrefab.transform);

			Fishing_BackgroundManager background = SceneKit.Node("Background", ui).AddComponent<Fishing_BackgroundManager>();
			// The board and its background manager hold references to each other. The rock
			// container is a child of the background, and the tile template lives under Prefabs.
			board.backgroundManager = background;
			background.boardManager = board;
			background.rockContainer = SceneKit.Node("Rocks", background.transform);
			background.backgroundTilePrefab = Tile(prefabs.transform);

			// The main menu, the tap-to-fish button and the gallery and options entries are all
			// built by MainMenu below.
			MainMenu(board, manager, ui);
			board.inGameUI = SceneKit.Node("InGame", ui);
			board.inGameFishCount = SceneKit.Label("FishCount", board.inGameUI.transform);
			board.countingUI = SceneKit.Node("Counting", ui);
			board.countingMoneyTotalText = SceneKit.Label("CountTotal", board.countingUI.transform);
			board.countingMoneyPerfishText = SceneKit.Label("CountPerFish", board.countingUI.transform);
			board.countedFishParent = SceneKit.Node("CountedFish", board.countingUI.transform);
			// The counted-fish template carries its own "fadeout" clip event.
			board.countedFishPrefab = CountedFish(prefabs.transform);
			// Both popups come from one builder. Their buttons pass 1, 2 or 3 to ClaimSessionMoney
			// for this popup and to ClaimOfflineMoney for the next.
			board.claimPopup = ClaimPopup("Claim", ui, board, board.ClaimSessionMoney);
			board.offlineUI = ClaimPopup("Offline", ui, board, board.ClaimOfflineMoney);

			GameObject gallery = SceneKit.Node("Gallery", ui);
			board.fishGalleryUI = gallery.AddComponent<Fishing_FishGallery>();
			board.fishGalleryUI.boardManager = board;
			board.fishGalleryUI.scrollRect = gallery.AddComponent<ScrollRect>();
			board.fishGalleryUI.iconsParent = SceneKit.Node("GalleryIcons", gallery.transform);
			// The first gallery icon's position and the icon size are stored on the gallery
			// component; how they are used is up to that component.
			board.fishGalleryUI.fishIconStart = new Vector3(-250, -150, 0);
			board.fishGalleryUI.iconSize = 300;
			// The back button returns to the main menu through the board.
			SceneKit.Button("GalleryBack", gallery.transform, board.GoToMainMenu);

			GameObject options = SceneKit.Node("FishingOptions", ui);
			Fishing_OptionsMenu optionsMenu = options.AddComponent<Fishing_OptionsMenu>();
			board.optionsMenuUI = optionsMenu;
			// The on and off buttons both call the same ToggleMute on the game manager.
			optionsMenu.soundOn = SceneKit.Button("SoundOn", options.transform, manager.ToggleMute);
			optionsMenu.soundOff = SceneKit.Button("SoundOff", options.transform, manager.ToggleMute);
			optionsMenu.restorePurchases = SceneKit.Button("RestorePurchases", options.transform, null);
			// This button and RateUsYes below call the same board method.
			optionsMenu.rateUs = SceneKit.Button("OptionsRateUs", options.transform, board.GoToGooglePlayStoreRateUs);
			SceneKit.Button("Contact", options.transform, manager.GoToContactUs);
			SceneKit.Button("PrivacyPolicy", options.transform, manager.GoToPrivacyPolicy);
			SceneKit.Button("NoAds", options.transform, manager.GoToNoAds);
			// Both the options close button and RateUsNo return to the main menu.
			SceneKit.Button("OptionsClose", options.transform, board.GoToMainMenu);

			board.rateUsUI = SceneKit.Node("FishingRateUs", ui);
			SceneKit.Button("RateUsYes", board.rateUsUI.transform, board.GoToGooglePlayStoreRateUs);
			SceneKit.Button("RateUsNo", board.rateUsUI.transform, board.GoToMainMenu);
		}

		/// <summary>The game data asset and the templates it names.</summary>
		static Fishing_GameData Data(Transform prefabs)
		{
			// Created in memory with CreateInstance rather than loaded as an asset; every field
			// below is set directly.
			Fishing_GameData data = ScriptableObject.CreateInstance<Fishing_GameData>();
			data.hookPosition = new Vector3(0, 300, 0);
			data.hookInGamePosition = Vector3.zero;
			data.fishingLineColor = Color.white;
			data.boatPosition = new Vector3(0, 700, 0);
			data.boatPrefab = SceneKit.Node("Boat", prefabs).AddComponent<Fishing_BoatPrefab>();
			data.boatPrefab.poleConnector = SceneKit.Node("PoleConnector", data.boatPrefab.transform);
			// The pole connector sits 100 units right of and 100 units above the boat's origin.
			data.boatPrefab.poleConnector.transform.localPosition = new Vector3(100, 100, 0);

			data.localizationData = ScriptableObject.CreateInstance<LocalizationData>();
			data.localizationData.commonFont = new Font("Fishing");
			data.localizationData.fontAwesome = new Font("FontAwesome");
			// Each entry is split at its colons: part 0 becomes the key and part 1 the value. For
			// example, "depth:Depth" gives key "depth" and value "Depth". The keys match those set
			// by GameplayButton's LocalizeText labels.
			data.localizationData.textData = new[] { "fish:fish", "bonus:bonus", "net:Net", "depth:Depth", "offline:Offline", "button value:", "button cost:", "button icon:" }
				.Select(t => new LocalizationTextData(t.Split(':')[0], t.Split(':')[1]) { color = Color.white }).ToArray();
			// Sounds gives one sfx entry per name here (seven) plus a single music clip.
			data.soundData = SceneKit.Sounds("Reel", "Swish", "Splash", "Bubbles", "Rare", "Coins", "Coin drop");
			data.versionData = ScriptableObject.CreateInstance<CommonVersionData>();
			data.versionData.version = 1.2f;
			data.contactUsEmail = "fishing@studio.example";

			data.backgroundTextures = new[] { SceneKit.BlankSprite("sea 0"), SceneKit.BlankSprite("sea 1") };
			data.rocks = new[] { SceneKit.BlankSprite("rock 0"), SceneKit.BlankSprite("rock 1") };
			data.waves = new[] { SceneKit.BlankSprite("wave") };
			// Three water colours. The two background sprites, two rocks and one wave are blank
			// placeholder sprites.
			data.waterColors = new[] { new Color(0.2f, 0.6f, 0.9f), new Color(0.1f, 0.3f, 0.6f), new Color(0f, 0.1f, 0.3f) };

			data.objectGeneration = ScriptableObject.CreateInstance<Fishing_ObjectGeneration>();
			ObjectMakerPart body = ScriptableObject.CreateInstance<ObjectMakerPart>();
			body.partName = "Body";
			// Eight sliders on, the same count as the eight sliderNames the designer gets and the
			// eight values in each fish string below.
			body.partSliders = Enumerable.Repeat(true, 8).ToArray();
			body.partButton = SceneKit.Node("PartButton", prefabs);
			SceneKit.Button("Button", body.partButton.transform, null);
			SceneKit.Label("Text", body.partButton.transform);
			body.typeSprites = new[] { SceneKit.BlankSprite("body 0"), SceneKit.BlankSprite("body 1") };
			// Two pattern atlas entries go with the two type sprites above.
			body.patternAtlas = new[] { new Vector2(0, 0), new Vector2(1, 0) };
			body.scale = new Vector4(0.5f, 0.5f, 1, 1);
			data.objectGeneration.objectPart = new[] { body };
			data.objectGeneration.colorGroups = ScriptableObject.CreateInstance<ObjectMakerColorGroups>();
			// Two colour groups of three colours each.
			data.objectGeneration.colorGroups.colorGroups = new[]
			{
				new ObjectMakerColorGroup { colors = new[] { Color.red, Color.yellow, Color.white } },
				new ObjectMakerColorGroup { colors = new[] { Color.blue, Color.cyan, Color.green } },
			};
			data.objectGeneration.objectPrefab = SceneKit.Node("FishModel", prefabs);
			SceneKit.Node("Body", data.objectGeneration.objectPrefab.transform).AddComponent<SpriteRenderer>();
			// The model's render camera draws into a 64 by 32 texture with no depth buffer (third
			// argument 0).
			SceneKit.Node("RenderCamera", data.objectGeneration.objectPrefab.transform).AddComponent<Camera>().targetTexture = new RenderTexture(64, 32, 0);

			// Two generation sets: ordinary fish with three types per section and value multiplier
			// 1, and one special type with multiplier 5 and the text "Rare".
			data.fishGenerationValues = new[]
			{
				new FishGenerationValues { totalFishTypesPerSection = 3, specialColorGroup = new Color[0], specialFishText = "", fishValueMultiplier = 1, minSize = 0.5f, maxSize = 1f },
				new FishGenerationValues { totalFishTypesPerSection = 1, specialColorGroup = new Color[0], specialFish = true, specialFishText = "Rare", fishValueMultiplier = 5, minSize = 0.5f, maxSize = 1f },
			};
			data.fishStrings = ScriptableObject.CreateInstance<Fishing_FishStrings>();
			// Four preset strings, each with eight comma-separated values.
			data.fishStrings.fishStrings = new[]
			{
				"0.5,0.5,0,0,0,0.5,0.9,0", "0.9,0.6,0.75,0.9,0.5,0.5,0.5,0.75",
				"0.6,0.4,0.25,0.5,0.2,0.2,0.7,0.5", "1,0.8,1,0.9,0.9,0.1,0.1,1",
			};
			data.startingCost = 100;
			data.startingDepth = 10;
			data.depthPerLevel = 4;
			data.depthStartPerFishSection = 10;
			data.depthRangePerFishSection = 12;
			data.minFishDepth = 2;
			data.startingPlayerMoney = 500;
			data.goingDownSpeed = 10;
			data.collectingSpeed = 3;
			data.goingUpSpeed = 10;
			data.acceleration = 10;
			data.gameMaxFish = 20;
			// Three entries, as many as the three upgrade buttons MainMenu builds.
			data.maxLevel = new[] { 10, 10, 10 };
			data.minSpeed = 30;
			data.maxSpeed = 120;
			// The same builder makes both fish templates; only the special one gets the "Shine"
			// child.
			data.fishPrefab = Fish("Fish", prefabs, false);
			data.fishSpecialPrefab = Fish("SpecialFish", prefabs, true);
			data.fishGalleryIconPrefab = GalleryIcon(prefabs);
			return data;
		}

		static Fishing_Fish Fish(string name, Transform prefabs, bool special)
		{
			GameObject go = SceneKit.Node(name, prefabs);
			go.AddComponent<Rigidbody2D>();
			// A 200 by 120 box; the Rigidbody2D is added first, so the collider belongs to that
			// body.
			go.AddComponent<BoxCollider2D>().size = new Vector2(200, 120);
			Fishing_Fish fish = go.AddComponent<Fishing_Fish>();
			fish.fishSprite = SceneKit.Node("FishSprite", go.transform);
			fish.fishSprite.AddComponent<SpriteRenderer>();
			fish.fishSprite.AddComponent<Animator>();
			fish.fishHookLocation = SceneKit.Node("HookPoint", go.transform);
			// The hook point sits 80 units left of the fish's origin.
			fish.fishHookLocation.transform.localPosition = new Vector3(-80, 0, 0);
			if (special) fish.fishSpecialSprite = SceneKit.Node("Shine", go.transform);
			fish.dropVelocity = new Vector3(300, 600, 300);
			return fish;
		}

		static Fishing_FishGalleryIcon GalleryIcon(Transform prefabs)
		{
			// Each text field gets its own Label child. The overlay is a plain node, and the fish
			// picture is a RawImage.
			Fishing_FishGalleryIcon icon = SceneKit.Node("GalleryIcon", prefabs).AddComponent<Fishing_FishGalleryIcon>();
			icon.numCaughtText = SceneKit.Label("Special", icon.transform);
			icon.bonusText = SceneKit.Label("Bonus", icon.transform);
			icon.numLeftForNextBonusText = SceneKit.Label("NextBonus", icon.transform);
			icon.fishValueText = SceneKit.Label("Value", icon.transform);
			icon.overlay = SceneKit.Node("Overlay", icon.transform);
			icon.fishImage = SceneKit.Node("FishImage", icon.transform).AddComponent<RawImage>();
			return icon;
		}

		static Fishing_CountedFish CountedFish(Transform prefabs)
		{
			GameObject go = SceneKit.Node("Counted", prefabs);
			// As with the logo, the Animator comes before ClipEvent.Add. This object is under the
			// inactive Prefabs root, so ClipEvent's Awake waits until a copy is active.
			go.AddComponent<Animator>();
			Fishing_CountedFish counted = go.AddComponent<Fishing_CountedFish>();
			counted.countedSprite = SceneKit.Node("CountedSprite", go.transform);
			counted.countedSprite.AddComponent<SpriteRenderer>();
			counted.countedText = SceneKit.Label("CountedText", go.transform);
			// Half a second after a copy's animator enters "fadeout", AnimationDone is sent to
			// that copy.
			ClipEvent.Add(go, "fadeout", 0.5f, "AnimationDone");
			return counted;
		}

		static Fishing_BackgroundTile Tile(Transform prefabs)
		{
			Fishing_BackgroundTile tile = SceneKit.Node("Tile", prefabs).AddComponent<Fishing_BackgroundTile>();
			// The local helper makes one child of the tile with a SpriteRenderer; the tile gets
			// two left rocks, two right rocks and one wave.
			GameObject Sprite(string name) { GameObject go = SceneKit.Node(name, tile.transform); go.AddComponent<SpriteRenderer>(); return go; }
			tile.background = Sprite("TileBackground");
			tile.leftSideRocks = new[] { Sprite("LeftRock0"), Sprite("LeftRock1") };
			tile.rightSideRocks = new[] { Sprite("RightRock0"), Sprite("RightRock1") };
			tile.waves = new[] { Sprite("Wave") };
			return tile;
		}

		/// <summary>The fish designer: its part buttons and value sliders (one template), shown only while designing.</summary>
		static Fishing_FishMaker FishMaker(Transform prefabs)
		{
			// Made at the scene root, active, with no pre-made fish.
			GameObject go = SceneKit.Node("FishMaker", null);
			Fishing_FishMaker maker = go.AddComponent<Fishing_FishMaker>();
			maker.numPreMadeFish = 0;
			maker.objectContainer = SceneKit.Node("FishContainer", go.transform);
			maker.buttonArea = SceneKit.Node("PartButtons", go.transform);
			maker.sliderArea = SceneKit.Node("Sliders", go.transform);
			maker.sliderObject = SceneKit.Node("SliderTemplate", prefabs);
			SceneKit.Label("Text", maker.sliderObject.transform);
			// The template is a node holding a Text label and a Slider child.
			SceneKit.Node("Slider", maker.sliderObject.transform).AddComponent<Slider>();
			maker.sliderNames = new[] { "Width", "Height", "Type", "Colors", "Color 1", "Color 2", "Color 3", "Pattern" };
			// A single exit sprite, a child of the designer.
			maker.exitSprites = new[] { SceneKit.Node("ExitSprite", go.transform) };
			maker.fishCount = SceneKit.Label("DesignCount", go.transform);
			maker.fishIndexText = SceneKit.Label("DesignIndex", go.transform);
			maker.background = SceneKit.Node("DesignBackground", go.transform).AddComponent<Image>();
			return maker;
		}

		static void MainMenu(Fishing_BoardManager board, Fishing_GameManager manager, Transform ui)
		{
			board.mainMenuUI = SceneKit.Node("MainMenu", ui).AddComponent<Fishing_MainMenu>();
			Transform menu = board.mainMenuUI.transform;
			board.mainMenuMoney = SceneKit.Label("Money", menu);
			// TapToFish is parented to the board's UI root, not to the menu, so deactivating the
			// menu node does not hide it.
			board.tapToFish = SceneKit.Button("TapToFish", ui, board.StartFishing).gameObject;
			// One upgrade button per upgrade: net, depth and offline. The second argument is the
			// key of each button's description text.
			board.mainMenuUI.gameplayButtons = new[]
			{
				GameplayButton("NetButton", "net", menu, board.UpgradeFishAmount),
				GameplayButton("DepthButton", "depth", menu, board.UpgradeDepth),
				GameplayButton("OfflineButton", "offline", menu, board.UpgradeOffline),
			};
			Transform galleryButton = SceneKit.Button("GalleryButton", menu, board.GoToGallery).transform;
			// Index 0 is the "NoNews" node and index 1 the "News" node, both children of the
			// gallery button.
			board.notificationSymbol = new[] { SceneKit.Node("NoNews", galleryButton), SceneKit.Node("News", galleryButton) };
			SceneKit.Button("OptionsOpen", menu, board.GoToOptionsMenu);
		}

		static Fishing_GameplayButton GameplayButton(string name, string key, Transform parent, UnityAction upgrade)
		{
			Button button = SceneKit.Button(name, parent, upgrade);
			Fishing_GameplayButton gameplay = button.gameObject.AddComponent<Fishing_GameplayButton>();
			// The local helper adds a Text child with a LocalizeText carrying the given key. The
			// description uses the button's own key; the other three texts share the "button …"
			// keys.
			Text Localized(string label, string textKey) { Text text = SceneKit.Label(label, button.transform); text.gameObject.AddComponent<LocalizeText>().key = textKey; return text; }
			gameplay.description = Localized(name + "Description", key);
			gameplay.value = Localized(name + "Value", "button value");
			gameplay.cost = Localized(name + "Cost", "button cost");
			gameplay.iconText = Localized(name + "Icon", "button icon");
			// The badges and shine are plain nodes, not Text components, even though two of the
			// fields are named as texts.
			gameplay.costText = SceneKit.Node(name + "CostBadge", button.transform);
			gameplay.rewardText = SceneKit.Node(name + "VideoBadge", button.transform);
			gameplay.shine = SceneKit.Node(name + "Shine", button.transform);
			return gameplay;
		}

		/// <summary>A claim popup: the money text, the plain claim, and the double and triple offers (each an animation holding its button).</summary>
		static Fishing_ClaimMoneyManager ClaimPopup(string name, Transform ui, Fishing_BoardManager board, UnityAction<int> claim)
		{
			GameObject go = SceneKit.Node(name, ui);
			Fishing_ClaimMoneyManager popup = go.AddComponent<Fishing_ClaimMoneyManager>();
			popup.boardManager = board;
			popup.moneyEarnedText = SceneKit.Label(name + "Money", go.transform);
			popup.moneyEarnedText.gameObject.AddComponent<Animator>();
			// Buttons are made with no call, so each has only the int listener, stored in the
			// scene with its fixed argument: 1 here, 2 and 3 below.
			UnityEventTools.AddIntPersistentListener(SceneKit.Button(name + "Once", go.transform, null).onClick, claim, 1);
			popup.doubleEaringsAnimation = SceneKit.Node(name + "DoubleOffer", go.transform);
			popup.doubleEaringsAnimation.AddComponent<Animator>();
			// The double and triple buttons are children of their offer nodes, so deactivating an
			// offer node hides its button too.
			UnityEventTools.AddIntPersistentListener(SceneKit.Button(name + "Double", popup.doubleEaringsAnimation.transform, null).onClick, claim, 2);
			popup.tripleEaringsAnimation = SceneKit.Node(name + "TripleOffer", go.transform);
			popup.tripleEaringsAnimation.AddComponent<Animator>();
			UnityEventTools.AddIntPersistentListener(SceneKit.Button(name + "Triple", popup.tripleEaringsAnimation.transform, null).onClick, claim, 3);
			return popup;
		}
	}

	/// <summary>
	/// What a clip's animation event does in Unity: once the object's Animator starts the clip, the
	/// event's method is called on the object at the clip's end.
	/// </summary>
	public class ClipEvent : MonoBehaviour
	{
		/// <summary>
		/// The animator state name to watch, the delay in seconds after it starts, and the message
		/// sent when the delay runs out.
		/// </summary>
		public string state;
		public float length;
		public string method;
		Animator animator;
		/// <summary>
		/// The animator's played count at the last check; a change means a new state has been
		/// played.
		/// </summary>
		int seen;
		/// <summary>
		/// The time the message falls due, or -1 when nothing is pending.
		/// </summary>
		float due = -1;

		public static void Add(GameObject go, string state, float length, string method)
		{
			// On an active object Awake runs inside AddComponent, so the Animator must already be
			// there. The fields are set right after, before the first Update reads them.
			ClipEvent clip = go.AddComponent<ClipEvent>();
			clip.state = state;
			clip.length = length;
			clip.method = method;
		}

		/// <summary>
		/// Starting from the current count means only plays after this point are counted.
		/// </summary>
		void Awake() { animator = GetComponent<Animator>(); seen = animator.played.Count; }

		void Update()
		{
			if (animator.played.Count != seen)
			{
				seen = animator.played.Count;
				// Entering the watched state schedules the message; entering any other state
				// cancels a pending one. For example, "fade" starting at time 3.0 gives due 4.0,
				// while a different state at 3.5 resets due to -1.
				due = animator.currentState == state ? Time.time + length : -1;
			}
			if (due >= 0 && Time.time >= due)
			{
				// Cleared before sending, so each play sends the message once. SendMessage with
				// its default options logs an error if no component on the object has the method.
				due = -1;
				gameObject.SendMessage(method);
			}
		}
	}
}
