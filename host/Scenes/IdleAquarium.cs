// The aquarium idle game's scene: six zones of three fish, the zone selection, zone and fish-list
// screens, the fish designer, and the fish and row prefabs.
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host.Scenes
{
	/// <summary>
	/// Build makes the game data, the inactive prefab root, the three canvases with their screens
	/// and the designer, and finally the game manager that receives all of them.
	/// </summary>
	public static class IdleAquarium
	{
		public static void Build()
		{
			// Game data: six zones (the save keeps six) of three fish; zone z costs and earns 10^z times zone 0.
			Idle_GameData gameData = ScriptableObject.CreateInstance<Idle_GameData>();
			gameData.zoneData = new Idle_ZoneData[6];
			for (int z = 0; z < gameData.zoneData.Length; z++)
			{
				Idle_ZoneData zone = ScriptableObject.CreateInstance<Idle_ZoneData>();
				zone.producerData = new Idle_ProducerData[3];
				for (int p = 0; p < zone.producerData.Length; p++)
				{
					Idle_ProducerData fish = ScriptableObject.CreateInstance<Idle_ProducerData>();
					// Mantissa and exponent are picked per fish index p from the inline arrays,
					// and the zone index is added to the exponent. For fish 1 of zone 2, cost is
					// set to (5, 2+2=4) and earnings to (5, 1+2=3).
					fish.startCost.SetNumberWithExponent(new[] { 1f, 5f, 2f }[p], new[] { 2, 2, 3 }[p] + z);
					// Each fish has cost multiplier 1.5 and earnings multiplier 2.
					fish.costMultiplier = 1.5f;
					fish.startEarnings.SetNumberWithExponent(new[] { 1f, 5f, 2f }[p], new[] { 1, 1, 2 }[p] + z);
					fish.earningsMultiplier = 2f;
					zone.producerData[p] = fish;
				}
				gameData.zoneData[z] = zone;
			}

			// Prefabs: a fish (body and tail), a fish-list row, the designer's part buttons and slider.
			GameObject prefabs = new GameObject("Prefabs");
			// Inactive, so the fish, row and slider templates under it stay hidden and run no
			// Awake or Start while they remain here.
			prefabs.SetActive(false);
			IdleAquarium_Fish fishPrefab = new GameObject("Fish").AddComponent<IdleAquarium_Fish>();
			fishPrefab.transform.SetParent(prefabs.transform);
			// The fish's producer object is its own GameObject. The body sits at the origin and
			// the tail 0.5 units left of it.
			fishPrefab.producerObject = fishPrefab.gameObject;
			fishPrefab.producerParts = new[] { Part("Body", fishPrefab.transform, Vector3.zero), Part("Tail", fishPrefab.transform, new Vector3(-0.5f, 0, 0)) };
			fishPrefab.tailBodyRelativePosition = new Vector2(-0.7f, -0.3f);
			fishPrefab.minFishSpeed = 100;
			fishPrefab.maxFishSpeed = 300;

			// A 900 by 200 row whose Buy button calls the row's own UpgradeProducer. The button
			// label is a child of that button.
			Idle_ProducerOptionsRow rowPrefab = UI("Row", prefabs.transform).AddComponent<Idle_ProducerOptionsRow>();
			rowPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(900, 200);
			rowPrefab.iconLabel = Label("Icon", rowPrefab.transform, "");
			rowPrefab.earningsAndLevelLabel = Label("Earnings", rowPrefab.transform, "");
			rowPrefab.upgradeButton = Button("Buy", rowPrefab.transform, rowPrefab.UpgradeProducer);
			rowPrefab.buttonLabel = Label("Label", rowPrefab.upgradeButton.transform, "");
			rowPrefab.costLabel = Label("Cost", rowPrefab.transform, "");

			// The designer's slider template: a Slider with a "Name" Text child.
			GameObject sliderPrefab = UI("Slider", prefabs.transform);
			sliderPrefab.AddComponent<Slider>();
			Label("Name", sliderPrefab.transform, "");

			// Canvases, indexed by game state: [0] the designer, [1] zone selection, [2] in zone.
			GameObject designer = Canvas("Designer");
			GameObject selection = Canvas("ZoneSelection");
			GameObject aquarium = Canvas("Aquarium");
			// Only the zone selection canvas starts active.
			designer.SetActive(false);
			aquarium.SetActive(false);

			// The root that holds fish copies, handed to the game manager as producerContainer.
			GameObject fishes = new GameObject("Fishes");

			Idle_ZoneSelection zoneSelection = selection.AddComponent<Idle_ZoneSelection>();
			zoneSelection.moneyLabel = Label("Money", selection.transform, "");
			for (int z = 0; z < gameData.zoneData.Length; z++)
				UnityEventTools.AddIntPersistentListener(Button("Zone" + (z + 1), selection.transform, null).onClick, zoneSelection.LoadZone, z);

			Idle_Aquarium zoneScreen = aquarium.AddComponent<Idle_Aquarium>();
			zoneScreen.moneyLabel = Label("Money", aquarium.transform, "");
			GameObject inZone = UI("InZone", aquarium.transform);
			GameObject options = UI("FishList", aquarium.transform);
			options.SetActive(false);
			// Index 0 is the in-zone view and 1 the fish list. isPopup has one entry per zone
			// canvas, both false.
			zoneScreen.zoneCanvases = new[] { inZone, options };
			zoneScreen.isPopup = new bool[2];
			// These two buttons switch between the in-zone view and the fish list.
			Button("Fishes", inZone.transform, zoneScreen.GoToProducerOptions);
			Button("Back", options.transform, zoneScreen.GoToInZoneScreen);
			Idle_ProducerOptions producerOptions = options.AddComponent<Idle_ProducerOptions>();
			producerOptions.scrollRect = options.AddComponent<ScrollRect>();
			producerOptions.producerRowContainer = UI("Rows", options.transform);
			producerOptions.producerRowPrefab = rowPrefab;
			zoneScreen.producerOptions = producerOptions;

			// The fish designer: part buttons and sliders are made by ObjectMaker.Init from the templates.
			FishMaker fishMaker = designer.AddComponent<FishMaker>();
			fishMaker.buttonArea = UI("Parts", designer.transform);
			fishMaker.sliderArea = UI("Sliders", designer.transform);
			fishMaker.sliderObject = sliderPrefab;
			fishMaker.sliderNames = new[] { "Width", "Height", "Type", "Colour group", "Colour 1", "Colour 2", "Colour 3", "Pattern" };
			fishMaker.objectContainer = new GameObject("Stage");
			fishMaker.objectContainer.transform.SetParent(designer.transform);
			// One sprite for each of the two parts below, both at the stage origin.
			fishMaker.objectSprites = new[] { Part("BodySprite", fishMaker.objectContainer.transform, Vector3.zero), Part("TailSprite", fishMaker.objectContainer.transform, Vector3.zero) };
			// The body has 3 types and 4 patterns at the origin; the tail has 2 of each and its
			// own body-relative offset.
			fishMaker.objectPart = new[]
			{
				MakerPart("Body", prefabs.transform, 3, 4, Vector4.zero),
				MakerPart("Tail", prefabs.transform, 2, 2, new Vector4(-0.9f, 0, -0.5f, 0.1f)),
			};
			fishMaker.colorGroups = ScriptableObject.CreateInstance<ObjectMakerColorGroups>();
			fishMaker.colorGroups.colorGroups = new[]
			{
				new ObjectMakerColorGroup { colors = new[] { Color.red, new Color(1f, 0.5f, 0f), Color.yellow } },
				new ObjectMakerColorGroup { colors = new[] { Color.blue, Color.cyan, Color.white } },
			};
			// One render camera per part, as children of the stage.
			fishMaker.renderCameras = new[] { RenderCamera("BodyCamera", fishMaker.objectContainer.transform), RenderCamera("TailCamera", fishMaker.objectContainer.transform) };
			// Two exit-sprite slots, both left null.
			fishMaker.exitSprites = new GameObject[2];
			Button("Randomize", designer.transform, fishMaker.Randomize);
			// The Colours button passes a fixed 0.5 to the designer's colour method.
			UnityEventTools.AddFloatPersistentListener(Button("Colours", designer.transform, null).onClick, fishMaker.SetRandomColorsFromColorGroupToAllParts, 0.5f);
			Button("Exit", designer.transform, fishMaker.Exit);

			IdleAquarium_GameManager gameManager = new GameObject("GameManager").AddComponent<IdleAquarium_GameManager>();
			gameManager.gameData = gameData;
			gameManager.gameStrings = ScriptableObject.CreateInstance<Idle_GameStrings>();
			// Ordered to match the state indices noted above: designer, selection, in zone.
			gameManager.gameCanvases = new[] { designer, selection, aquarium };
			gameManager.isPopup = new bool[4];
			gameManager.producerContainer = fishes;
			gameManager.producerPrefab = fishPrefab;
			gameManager.idleZone = zoneScreen;
			gameManager.objectMaker = fishMaker;
		}

		static GameObject UI(string name, Transform parent)
		{
			GameObject go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent);
			return go;
		}

		/// <summary>
		/// A RectTransform node with a Canvas component, made at the scene root.
		/// </summary>
		static GameObject Canvas(string name) { GameObject go = UI(name, null); go.AddComponent<Canvas>(); return go; }

		static Text Label(string name, Transform parent, string text)
		{
			Text label = UI(name, parent).AddComponent<Text>();
			label.text = text;
			return label;
		}

		static Button Button(string name, Transform parent, UnityAction onClick)
		{
			// Unlike SceneKit.Button, this one adds no Image. The listener is only added when
			// onClick is not null.
			Button button = UI(name, parent).AddComponent<Button>();
			if (onClick != null) UnityEventTools.AddPersistentListener(button.onClick, onClick);
			return button;
		}

		static Sprite Blank(string name)
		{
			// A blank 32 by 16 texture wrapped in a full-size sprite with a centred pivot.
			Texture2D texture = new Texture2D(32, 16) { name = name };
			return Sprite.Create(texture, new Rect(0, 0, 32, 16), new Vector2(0.5f, 0.5f));
		}

		static GameObject Part(string name, Transform parent, Vector3 localPosition)
		{
			GameObject part = new GameObject(name);
			part.transform.SetParent(parent);
			part.transform.localPosition = localPosition;
			// Each part gets a blank sprite named after the part.
			part.AddComponent<SpriteRenderer>().sprite = Blank(name);
			return part;
		}

		/// <summary>A part with all eight sliders on (ObjectMaker fills a slider hidden for the part through GetComponentInChildren).</summary>
		static ObjectMakerPart MakerPart(string name, Transform prefabs, int types, int patterns, Vector4 bodyRelativePosition)
		{
			ObjectMakerPart part = ScriptableObject.CreateInstance<ObjectMakerPart>();
			part.partName = name;
			part.partSliders = new[] { true, true, true, true, true, true, true, true };
			part.partButton = UI(name + "Button", prefabs);
			part.partButton.AddComponent<Button>();
			Label("Label", part.partButton.transform, "");
			part.scale = new Vector4(0.8f, 0.6f, 1.2f, 1f);
			part.atlastTiles = new Vector2(4, 4);
			part.scaleAlignment = 0.5f;
			part.bodyRelativePosition = bodyRelativePosition;
			part.typeSprites = new Sprite[types];
			for (int i = 0; i < types; i++) part.typeSprites[i] = Blank(name + " type " + i);
			part.patternAtlas = new Vector2[patterns];
			// Pattern i maps to atlas tile (i, 0), along the first row of the 4 by 4 grid; for the
			// body's four patterns that is (0,0) to (3,0).
			for (int i = 0; i < patterns; i++) part.patternAtlas[i] = new Vector2(i, 0);
			return part;
		}

		static Camera RenderCamera(string name, Transform parent)
		{
			Camera camera = new GameObject(name).AddComponent<Camera>();
			camera.transform.SetParent(parent);
			camera.orthographic = true;
			// An orthographic camera drawing into a 64 by 32 texture with a 16-bit depth buffer.
			camera.targetTexture = new RenderTexture(64, 32, 16);
			return camera;
		}
	}
}
