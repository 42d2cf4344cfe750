// The BlockGame scene: the camera, the game manager with its data, the board manager on its own
// object (board, panels, notifications, bot), the scrolling level map with its map and button
// templates, music and sound, and the 13 canvases of the game states with their popups, built as
// the Unity scene and its assets hold them.
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host.Scenes
{
	public static class BlockGame
	{
		/// <summary>
		/// Template root shared by the helper methods: BlockTemplate, EffectTemplate and
		/// LevelMapTemplate parent their objects to it, so Build must set it before calling Data or
		/// LevelMapTemplate. Each Build replaces it with a new root.
		/// </summary>
		static Transform prefabs;

		public static void Build()
		{
			Camera camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			camera.orthographic = true;
			camera.transform.position = new Vector3(0, 0, -10);
			prefabs = new GameObject("Prefabs").transform;
			// Deactivating the root leaves every template beneath it inactive in the hierarchy, so
			// Commands.Dump skips them and Commands.Click cannot find their Buttons, while
			// Commands.Send still reaches them through its search of inactive objects.
			prefabs.gameObject.SetActive(false);

			// Data runs here, after prefabs is set, because its block and effect templates are
			// parented to it.
			BlockGame_GameData data = Data();
			BlockGame_GameManager gm = new GameObject("GameManager").AddComponent<BlockGame_GameManager>();
			gm.gameData = data;
			// There is one slot per state canvas; the names array below fills all 13 in order.
			gm.gameCanvases = new GameObject[13];

			GameObject boardObject = new GameObject("BoardManager");
			BlockGame_BoardManager board = boardObject.AddComponent<BlockGame_BoardManager>();
			gm.boardManager = board;
			// The bot is a second component on the board manager's own object, not a separate
			// object.
			board.bot = boardObject.AddComponent<Match2_Bot>();
			board.bot.maxMoves = 3;
			board.bot.maxDepth = 0;
			board.blockFallAcceleration = 60f;

			GameObject sound = new GameObject("SoundManager");
			sound.AddComponent<AudioSource>();
			sound.AddComponent<SoundManager>();
			BlockGame_MusicController music = new GameObject("MusicController").AddComponent<BlockGame_MusicController>();
			music.levelMap = new AudioMixerSnapshot { name = "LevelMap" };
			music.inGame = new AudioMixerSnapshot { name = "InGame" };
			music.inGameClips = new[] { new AudioClip { name = "in game" } };
			music.levelMapAudioSource = music.gameObject.AddComponent<AudioSource>();
			music.inGameAudioSource = music.gameObject.AddComponent<AudioSource>();

			BlockGame_LevelScroll scroll = new GameObject("LevelScroll").AddComponent<BlockGame_LevelScroll>();
			scroll.mainCamera = camera;
			scroll.levelMapContainer = new GameObject("LevelMapContainer");
			scroll.scrollMapOverlay = new GameObject("ScrollMapOverlay");
			scroll.levelMapPrefab = LevelMapTemplate();

			// The board: blocks and their backgrounds under containers that undo the canvas scale.
			GameObject boardCanvas = new GameObject("GameBoardCanvas");
			boardCanvas.AddComponent<Canvas>();
			boardCanvas.transform.position = new Vector3(0, -0.5f, 0);
			board.gameBoardCanvas = boardCanvas;
			// Board, border and blocks are three sibling containers under the board canvas; block
			// backgrounds sit under the border, and the blocks themselves sit under BlockBoard.
			board.gameBoard = Node("GameBoard", boardCanvas.transform);
			board.gridObject = Sprite("Grid", board.gameBoard.transform);
			board.borderBoard = Node("BorderBoard", boardCanvas.transform);
			board.blocksBackgroundContainer = Node("BlocksBackground", board.borderBoard.transform);
			board.blockBoard = Node("BlockBoard", boardCanvas.transform);
			board.blocksContainer = Node("Blocks", board.blockBoard.transform);

			Transform ui = Node("Canvas", null).transform;
			ui.gameObject.AddComponent<Canvas>();
			// Each name's position is its canvas index: c[1] is LevelMap, c[3] InGame and c[12]
			// Present. The code below adds each menu by that index.
			string[] names = { "Loading", "LevelMap", "LevelStart", "InGame", "QuitConfirmation", "LevelComplete", "OutOfMoves", "LevelFailed", "NoMovesPossible", "RateUs", "InGameOptions", "Options", "Present" };
			for (int i = 0; i < names.Length; i++) gm.gameCanvases[i] = Node(names[i], ui);
			// ConvertAll runs after the loop, so every slot is filled. With fewer than 13 names
			// the lambda would meet a null slot and throw, and more than 13 would overflow the
			// array in the loop above.
			Transform[] c = System.Array.ConvertAll(gm.gameCanvases, g => g.transform);

			// Popup adds the menu component to the canvas object itself, so each state's menu and
			// its canvas are the same object.
			gm.starCount = Popup<BlockGame_Menu_StarCount>(c[1]);
			gm.starCount.bodyText = Label("StarTotal", c[1]);
			gm.starCount.starImage = Node("Star", c[1]).AddComponent<Image>();
			ButtonTo("OptionsButton", c[1], gm.GoToOptionsMenu);

			BlockGame_Menu_StartGame start = Popup<BlockGame_Menu_StartGame>(c[2]);
			start.titleIsLevelNumber = true;
			start.titleText = Label("Title", c[2]);
			Goals(start, c[2]);
			start.hintText = Label("Hint", c[2]);
			ButtonTo("Play", c[2], board.LoadStartGame);
			ButtonTo("PlayWithBoosters", c[2], board.LoadStartGameWithBooster);
			ButtonTo("StartBack", c[2], gm.BackToLevelMap);

			// In game: the board's panels and the options button.
			board.topPanel = Popup<BlockGame_InGame_TopPanel>(Node("TopPanel", c[3]).transform);
			board.topPanel.movesText = Label("Moves", board.topPanel.transform);
			// The top panel gets the same three goal slots as the start popup, parented to the
			// panel instead of the canvas.
			Goals(board.topPanel, board.topPanel.transform);
			board.topPanel.goalAnimations = new GameObject[3];
			// The assignment inside the parentheses stores the node in the array and then gives it
			// an Animator, all in one statement.
			for (int i = 0; i < 3; i++) (board.topPanel.goalAnimations[i] = Node("GoalAnimation" + i, board.topPanel.transform)).AddComponent<Animator>();
			BottomPanel(board, gm, Node("BottomPanel", c[3]).transform);
			ButtonTo("InGameOptionsButton", c[3], gm.GoToInGameOptionsMenu);
			// Only Congratulations has a finish action, which goes to level completed; MovesAdded
			// passes null and gets a plain animation. congratulationsNotification is the same
			// object as entry 0.
			board.inGameNotifications = new[] { Notification("Congratulations", c[3], gm.GoToLevelCompleted), Notification("MovesAdded", c[3], null) };
			board.congratulationsNotification = board.inGameNotifications[0];

			Popup<BlockGame_Menu_BasePopup>(c[4]);
			ButtonTo("QuitYes", c[4], gm.BackToLevelMap);
			ButtonTo("QuitNo", c[4], gm.ContinueGame);

			BlockGame_Menu_LevelComplete complete = Popup<BlockGame_Menu_LevelComplete>(c[5]);
			complete.insidePanelBodyText = Label("MovesLeft", c[5]);
			complete.starsBackground = new Image[3];
			complete.starsForeground = new Image[3];
			complete.starAnimationParents = new GameObject[3];
			complete.starAnimationTimes = new[] { 0.5f, 1f, 1.5f };
			// Each index gets three sibling nodes directly under the canvas: an empty star, a
			// filled star and an Animator node.
			for (int i = 0; i < 3; i++)
			{
				complete.starsBackground[i] = Node("StarEmpty" + i, c[5]).AddComponent<Image>();
				complete.starsForeground[i] = Node("StarFilled" + i, c[5]).AddComponent<Image>();
				(complete.starAnimationParents[i] = Node("StarPop" + i, c[5])).AddComponent<Animator>();
			}
			ButtonTo("Next", c[5], gm.GoToNextLevel);
			ButtonTo("CompleteRetry", c[5], gm.RestartCurrentLevel);
			ButtonTo("CompleteMap", c[5], gm.BackToLevelMap);

			Popup<BlockGame_Menu_BasePopup>(c[6]);
			board.movesAddedButtonText = Label("MovesAddedButton", c[6]);
			board.movesAddedDescriptionText = Label("MovesAddedDescription", c[6]);
			ButtonTo("Continue", c[6], gm.ContinueGame);
			ButtonTo("GiveUp", c[6], gm.GoToLevelFailed);

			// Popup returns the component, but this call keeps only the flag; the next line
			// fetches the same component again with GetComponent to set the title.
			Popup<BlockGame_Menu_BasePopup>(c[7]).titleIsLevelNumber = true;
			gm.gameCanvases[7].GetComponent<BlockGame_Menu_BasePopup>().titleText = Label("Title", c[7]);
			ButtonTo("FailedRetry", c[7], gm.RestartCurrentLevel);
			ButtonTo("FailedMap", c[7], gm.BackToLevelMap);

			BlockGame_Menu_BasePopup noMoves = Popup<BlockGame_Menu_BasePopup>(c[8]);
			// The no-moves popup has no buttons; its animation object points back at canvas 8 as
			// its parent.
			noMoves.animationObject = Node("NoMovesAnimation", c[8]).AddComponent<BlockGame_Menu_Animation>();
			noMoves.animationObject.gameObject.AddComponent<Animator>();
			noMoves.animationObject.parentObject = gm.gameCanvases[8];

			Popup<BlockGame_Menu_RateUs>(c[9]);
			ButtonTo("RateUsRate", c[9], gm.GoToGooglePlayRateUsScreen);
			ButtonTo("RateUsLater", c[9], gm.GoToLevelStartScreen);

			// The prefix keeps button names apart: the in-game menu gets InGameMusic, InGameSfx,
			// Resume and Quit, and the main options menu gets Music, Sfx, OptionsBack and
			// RateUsLink. Commands.Click takes the first active Button with a given name, so
			// distinct names let each one be clicked.
			Options(Popup<BlockGame_Menu_GameOptions>(c[10]), "InGame", gm.ContinueGame, gm.GoToQuitConfirmation);
			Options(Popup<BlockGame_Menu_GameOptions>(c[11]), "", gm.BackToLevelMap, gm.GoToRateUs);

			Present(Popup<BlockGame_Menu_Present>(c[12]), gm);
		}

		static BlockGame_GameData Data()
		{
			BlockGame_GameData data = ScriptableObject.CreateInstance<BlockGame_GameData>();
			data.gameBlock = BlockTemplate("Block");
			data.border = ScriptableObject.CreateInstance<BlockGame_Border>();
			data.border.borderBlock = BlockTemplate("Border");
			data.borderSprite = Blank("border");

			BlockGame_Palette p = data.palette = ScriptableObject.CreateInstance<BlockGame_Palette>();
			// red, green, blue, yellow, purple, white, black, grey, orange, navy
			p.pieceColors = new[] { new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.8f, 0.3f), new Color(0.2f, 0.4f, 0.9f), new Color(1f, 0.85f, 0.2f), new Color(0.6f, 0.3f, 0.8f), Color.white, Color.black, Color.gray, new Color(1f, 0.55f, 0.1f), new Color(0.1f, 0.15f, 0.4f) };
			p.elementColorIndices = new[] { 0, 1, 2, 3, 4, 5, 6 };
			p.mapBackgroundColorsIndices = new[] { 1, 9, 5 };
			p.mapButtonGrayedOutColorsIndices = new[] { 7, 7, 6 };
			p.mapButtonGrayedOutTextColorIndex = 6;
			p.mapButtonCurrentColorsIndices = new[] { 8, 3, 5 };
			p.mapButtonCurrentTextColorIndex = 6;
			p.mapButtonCompleteColorsIndices = new[] { 1, 2, 5 };
			p.mapButtonCompletedTextColorIndex = 5;
			p.mapDecorationsBigIndices = new[] { new Vector3(1, 2, 5), new Vector3(1, 3, 5), new Vector3(4, 2, 5) };
			p.mapDecorationsSmallIndices = new[] { new Vector3(0, 1, 5), new Vector3(1, 2, 5), new Vector3(2, 3, 5), new Vector3(3, 4, 5), new Vector3(4, 8, 5), new Vector3(8, 0, 5) };
			p.mapDecorationsCloudIndices = new[] { new Vector3(5, 7, 5), new Vector3(5, 7, 5) };
			p.starColorIndices = new[] { new Vector3(7, 7, 6), new Vector3(3, 8, 5) };
			p.uiPanelTitleColorIndices = new Vector4(9, 2, 5, 5);
			p.uiPanelBodyColorIndices = new Vector4(5, 7, 9, 6);
			p.uiPanelInsideBodyColorIndices = new Vector4(7, 5, 9, 6);
			p.buttonColorIndices = new Vector4(1, 5, 9, 5);
			p.buttonCancelColorIndices = new Vector4(0, 5, 9, 5);
			p.goalColorIndices = new Vector2(6, 1);
			p.borderColors = new Vector3(9, 2, 5);
			p.presentColors = new Vector3(0, 3, 5);

			data.decorationsData = ScriptableObject.CreateInstance<BlockGame_DecorationsData>();
			data.gamePieces = ScriptableObject.CreateInstance<BlockGame_GamePieces>();
			// One shared sprite serves all pieces; it is marked tintable, with five colorIndices
			// entries.
			data.gamePieces.sprites = new[] { Blank("piece") };
			data.gamePieces.tintable = true;
			data.gamePieces.colorIndices = new[] { new Vector3(0, 0, 5), new Vector3(1, 1, 5), new Vector3(2, 2, 5), new Vector3(3, 3, 5), new Vector3(4, 4, 5) };

			// Colour-blind patterns: one per colour, then one hint per powerup.
			data.colorBlind = ScriptableObject.CreateInstance<BlockGame_ColorBlind>();
			// Blank serves as the converter, turning each name into a sprite of that name: nine
			// sprites, one per name, with the atlas given as 9 by 1. Entries 5 to 8 are the hints
			// that Powerup's hintIndex picks.
			data.colorBlind.sprites = System.Array.ConvertAll(new[] { "red", "green", "blue", "yellow", "purple", "column hint", "row hint", "square hint", "colour hint" }, Blank);
			data.colorBlind.scale = Vector2.one;
			data.colorBlind.atlas = new Vector2(9, 1);

			// Four powerups, in BoosterType order; each animates through two sprites. Combined, the
			// square outranks a row or column and the colour outranks all.
			data.gameElements = ScriptableObject.CreateInstance<BlockGame_GameElements>();
			// There are two sprites per powerup, in the order column, row, square, colour, so
			// powerup k owns sprites 2k and 2k+1.
			data.gameElements.sprites = System.Array.ConvertAll(new[] { "column", "column 2", "row", "row 2", "square", "square 2", "colour", "colour 2" }, Blank);
			data.gameElements.tintable = true;
			data.gameElements.widthHeightRatio = 0.8f;
			data.gameElements.elementColors = new[] { new Vector3(2, 5, 6), new Vector3(2, 5, 6), new Vector3(0, 3, 6), new Vector3(-2, 5, 6) };
			data.gameElements.powerupAnimations = new[] { EffectTemplate() };
			// Each call's sprite argument is the powerup's position among the sprite pairs above;
			// only the square gets a nonzero remove size, 1.
			data.powerupData = new[]
			{
				Powerup(BlockGame_BoardManager.ElementRemovalPattern.Column, 0, 0, 0, BlockGame_ElementData.RemoveAnimationDirection.UpDown),
				Powerup(BlockGame_BoardManager.ElementRemovalPattern.Row, 1, 0, 0, BlockGame_ElementData.RemoveAnimationDirection.LeftRight),
				Powerup(BlockGame_BoardManager.ElementRemovalPattern.Square, 2, 1, 1, BlockGame_ElementData.RemoveAnimationDirection.Cross),
				Powerup(BlockGame_BoardManager.ElementRemovalPattern.Color, 3, 0, 2, BlockGame_ElementData.RemoveAnimationDirection.None),
			};

			data.UIData = ScriptableObject.CreateInstance<BlockGame_UIData>();
			data.UIData.starFilled = Blank("star filled");
			data.UIData.starEmpty = Blank("star empty");
			data.UIData.mapButton = Blank("map button");
			data.UIData.panelSprite = Blank("panel");
			data.UIData.buttonSprite = Blank("button");
			data.UIData.arrow = Blank("arrow");
			data.gameText = ScriptableObject.CreateInstance<BlockGame_Text>();
			data.soundData = ScriptableObject.CreateInstance<CommonSoundData>();
			// Each sound effect is named and carries a clip of the same name.
			data.soundData.sfx = System.Array.ConvertAll(new[] { "menu select", "menu cancel", "level completed", "level failed", "goal blocks collected", "element spawned" }, n => new SoundData { name = n, sound = new AudioClip { name = n } });
			return data;
		}

		static BlockGame_ElementData Powerup(BlockGame_BoardManager.ElementRemovalPattern pattern, int sprite, int size, int comboPriority, BlockGame_ElementData.RemoveAnimationDirection direction)
		{
			BlockGame_PowerupData powerup = ScriptableObject.CreateInstance<BlockGame_PowerupData>();
			powerup.removePattern = pattern;
			powerup.trigger = BlockGame_BoardManager.ElementTrigger.Tap;
			// The sprite argument picks a pair and a hint. For the square, sprite 2 gives indices
			// 4 and 5, which are "square" and "square 2" in the gameElements sprites, and
			// hintIndex 7, which is "square hint" among the colour-blind sprites.
			powerup.spriteIndices = new[] { 2 * sprite, 2 * sprite + 1 };
			powerup.hintIndex = 5 + sprite;
			powerup.removeSize = size;
			powerup.comboPriority = comboPriority;
			// removeAnimationIndex is 0 for every powerup, and powerupAnimations holds a single
			// effect template.
			powerup.removeAnimationIndex = 0;
			powerup.removeAnimationDirection = direction;
			return powerup;
		}

		/// <summary>A block: the root moves, blockObject carries the tinted sprite, child gives the size.</summary>
		static BlockGame_Block BlockTemplate(string name)
		{
			BlockGame_Block block = new GameObject(name).AddComponent<BlockGame_Block>();
			// SetParent with false keeps the template's local position, so it sits at the origin
			// under Prefabs.
			block.transform.SetParent(prefabs, false);
			block.showDebugText = false;
			block.blockObject = Sprite("BlockObject", block.transform);
			block.child = Sprite("Child", block.blockObject.transform);
			return block;
		}

		static BlockGame_SpecialEffectsAnimation EffectTemplate()
		{
			BlockGame_SpecialEffectsAnimation effect = new GameObject("RemoveEffect").AddComponent<BlockGame_SpecialEffectsAnimation>();
			effect.transform.SetParent(prefabs, false);
			// The particle system is made on its own object and then moved under the effect.
			effect.particleSystems = new[] { new GameObject("Particles").AddComponent<ParticleSystem>() };
			effect.particleSystems[0].transform.SetParent(effect.transform, false);
			effect.elementRemoveColors = BlockGame_SpecialEffectsAnimation.ElementRemoveColors.PieceColors;
			effect.speed = 20f;
			effect.minRuntime = 0.2f;
			return effect;
		}

		/// <summary>A map section: the map sprite, ten button places climbing up it, and the arrow.</summary>
		static BlockGame_LevelMap LevelMapTemplate()
		{
			BlockGame_LevelMap map = new GameObject("LevelMap").AddComponent<BlockGame_LevelMap>();
			map.transform.SetParent(prefabs, false);
			map.levelMap = Sprite("Map", map.transform);
			map.levelButtonContainer = new GameObject("Buttons");
			map.levelButtonContainer.transform.SetParent(map.transform, false);
			map.arrow = new GameObject("Arrow");
			map.arrow.transform.SetParent(map.transform, false);
			map.arrowSprite = Sprite("ArrowSprite", map.arrow.transform);
			map.levelButtonsPlaceholders = new GameObject[10];
			for (int i = 0; i < 10; i++)
			{
				map.levelButtonsPlaceholders[i] = new GameObject("Placeholder" + i);
				map.levelButtonsPlaceholders[i].transform.SetParent(map.transform, false);
				// Placeholders zigzag up the map: x alternates between -200 and 200 by parity, and
				// y climbs 200 per step, so slot 0 is at (-200, -900) and slot 9 at (200, 900).
				map.levelButtonsPlaceholders[i].transform.localPosition = new Vector3(i % 2 == 0 ? -200 : 200, -900 + 200 * i, 0);
			}

			// The button template is parented to Prefabs, not to the map, and its Button is wired
			// persistently to its own GoToLevelStartScreen.
			BlockGame_LevelButton button = map.mapButtonPrefab = new GameObject("LevelButton").AddComponent<BlockGame_LevelButton>();
			button.transform.SetParent(prefabs, false);
			UnityEventTools.AddPersistentListener(button.gameObject.AddComponent<Button>().onClick, button.GoToLevelStartScreen);
			button.button = Sprite("ButtonSprite", button.transform);
			button.stars = new GameObject[3];
			for (int i = 0; i < 3; i++) button.stars[i] = Sprite("Star" + i, button.transform);
			button.levelText = Label("LevelText", button.transform);
			button.present = new GameObject("Present");
			button.present.transform.SetParent(button.transform, false);
			// The present child has its own Button, wired to GoToPresentMenu, so a level button
			// carries two click targets.
			UnityEventTools.AddPersistentListener(button.present.AddComponent<Button>().onClick, button.GoToPresentMenu);
			button.presentSprite = Sprite("PresentSprite", button.present.transform);
			return map;
		}

		/// <summary>
		/// Builds three goal slots, each an Image with a count label and an "ok" checkmark label
		/// under it; the start popup and the in-game top panel both use them.
		/// </summary>
		static void Goals(BlockGame_Menu_BasePopup popup, Transform parent)
		{
			popup.goalImages = new Image[3];
			popup.goalText = new Text[3];
			popup.goalCheckmarks = new Text[3];
			for (int i = 0; i < 3; i++)
			{
				popup.goalImages[i] = Node("Goal" + i, parent).AddComponent<Image>();
				popup.goalText[i] = Label("GoalCount" + i, popup.goalImages[i].transform);
				popup.goalCheckmarks[i] = Label("GoalDone" + i, popup.goalImages[i].transform, "ok");
			}
		}

		static void BottomPanel(BlockGame_BoardManager board, BlockGame_GameManager gm, Transform panel)
		{
			BlockGame_InGame_BottomPanel bottom = board.bottomPanel = Popup<BlockGame_InGame_BottomPanel>(panel);
			bottom.boosterSelection = Node("BoosterSelection", panel);
			// The booster buttons live in a container under BoosterSelection, one for each booster
			// index from 0 to 3.
			bottom.boosterButtonsContainer = Node("BoosterButtons", bottom.boosterSelection.transform);
			bottom.boosterText = new Text[4];
			bottom.boosterButtons = new Button[4];
			for (int i = 0; i < 4; i++)
			{
				// This is a per-iteration copy: a lambda capturing i itself would see the loop's
				// final value, 4, for every button.
				int which = i;
				bottom.boosterButtons[i] = ButtonTo("Booster" + i, bottom.boosterButtonsContainer.transform, () => bottom.SelectBooster(which));
				bottom.boosterText[i] = Label("BoosterCount" + i, bottom.boosterButtons[i].transform);
			}
			// The placement panel holds the chosen booster's image and a cancel button that
			// returns to the selection.
			bottom.boosterPlacement = Node("BoosterPlacement", panel);
			bottom.boosterPlacementImage = bottom.boosterPlacement.AddComponent<Image>();
			bottom.selectedBooster = Booster("SelectedBooster", bottom.boosterPlacement.transform);
			ButtonTo("BoosterCancel", bottom.boosterPlacement.transform, bottom.GoToBoosterSelection);
		}

		static BlockGame_InGame_BottomPanelBooster Booster(string name, Transform parent)
		{
			GameObject go = Node(name, parent);
			go.AddComponent<Image>().material = new Material(Shader.Find("BlockGame/Tint"));
			return go.AddComponent<BlockGame_InGame_BottomPanelBooster>();
		}

		/// <summary>An in-game notification; its animation object's exit event hides it (and may call on).</summary>
		static BlockGame_Menu_Notification Notification(string name, Transform parent, UnityAction finished)
		{
			GameObject go = Node(name, parent);
			BlockGame_Menu_Notification notification = Popup<BlockGame_Menu_Notification>(go.transform);
			notification.bodyText = Label(name + "Text", go.transform);
			GameObject animation = Node(name + "Animation", go.transform);
			animation.AddComponent<Animator>();
			// With a finish action, the animation object is the notification-event component with
			// the action on its finished event; without one, it is a plain
			// BlockGame_Menu_Animation. Either way, parentObject is the notification's node.
			if (finished != null)
			{
				BlockGame_Menu_Animation_Notification events = animation.AddComponent<BlockGame_Menu_Animation_Notification>();
				UnityEventTools.AddPersistentListener(events.animationFinishedEvent, finished);
				notification.animationObject = events;
			}
			else notification.animationObject = animation.AddComponent<BlockGame_Menu_Animation>();
			notification.animationObject.parentObject = go;
			return notification;
		}

		static void Options(BlockGame_Menu_GameOptions options, string prefix, UnityAction back, UnityAction other)
		{
			options.muteUnmuteSymbols = new[] { "off", "on" };
			options.toggleButtonsText = new[]
			{
				Label("MusicState", ButtonTo(prefix + "Music", options.transform, options.ToggleMusicMute).transform),
				Label("SfxState", ButtonTo(prefix + "Sfx", options.transform, options.ToggleSFXMute).transform),
			};
			// Only an empty prefix counts as the main options menu; any other prefix gets Resume
			// and Quit.
			ButtonTo(prefix == "" ? "OptionsBack" : "Resume", options.transform, back);
			ButtonTo(prefix == "" ? "RateUsLink" : "Quit", options.transform, other);
		}

		static void Present(BlockGame_Menu_Present present, BlockGame_GameManager gm)
		{
			Transform t = present.transform;
			present.presentClosedContainer = Node("PresentClosed", t);
			present.presentClosed = Node("ClosedBox", present.presentClosedContainer.transform);
			present.presentClosedImage = present.presentClosed.AddComponent<Image>();
			present.presentOpenContainer = Node("PresentOpen", t);
			present.presentOpen = Node("OpenBox", present.presentOpenContainer.transform);
			present.gifts = new GameObject[3];
			present.giftImages = new BlockGame_InGame_BottomPanelBooster[3];
			// Each gift is a booster image in the open box; gifts[i] is the very object that
			// giftImages[i] sits on.
			for (int i = 0; i < 3; i++)
			{
				present.giftImages[i] = Booster("Gift" + i, present.presentOpenContainer.transform);
				present.gifts[i] = present.giftImages[i].gameObject;
			}
			present.touchToOpenText = Label("TouchToOpen", t, "Touch to open");
			present.presentButton = ButtonTo("OpenPresent", t, present.OpenPresent);
			present.collectButton = ButtonTo("Collect", t, gm.BackToLevelMap);
		}

		static T Popup<T>(Transform at) where T : BlockGame_Menu_BasePopup
		{
			// The component goes on the given object itself; no child is made.
			return at.gameObject.AddComponent<T>();
		}

		static GameObject Node(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			// A null parent leaves the node a scene root, as with the UI canvas.
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		static Text Label(string name, Transform parent, string text = "")
		{
			Text label = Node(name, parent).AddComponent<Text>();
			// Labels start empty unless given text; ButtonTo passes the button's own name.
			label.text = text;
			return label;
		}

		static Button ButtonTo(string name, Transform parent, UnityAction call)
		{
			GameObject go = Node(name, parent);
			// The Image goes on before the Button. The label child is named NAME plus "Label" and
			// shows the button's name, so a dump shows which button is which.
			go.AddComponent<Image>();
			Button button = go.AddComponent<Button>();
			UnityEventTools.AddPersistentListener(button.onClick, call);
			Label(name + "Label", go.transform, name);
			return button;
		}

		/// <summary>An object with a placeholder sprite one unit square.</summary>
		static GameObject Sprite(string name, Transform parent)
		{
			GameObject go = Node(name, parent);
			go.AddComponent<SpriteRenderer>().sprite = Blank(name);
			return go;
		}

		static Sprite Blank(string name)
		{
			// Each call makes a fresh 100 by 100 texture and sprite, even for a repeated name; the
			// rect covers the whole texture and the pivot is at the centre.
			Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}
	}
}
