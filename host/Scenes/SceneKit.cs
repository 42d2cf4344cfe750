// What the scenes of several games hold alike: UI pieces, and the shared roots of the games built
// on Common_GameManager (capsule, app data, sound, music, loading screen, options and rate-us
// popups), made as a Unity scene and its assets would hold them.
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	public static class SceneKit
	{
		public static GameObject Node(string name, Transform parent, bool active = true)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<RectTransform>();
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		public static Text Label(string name, Transform parent, string text = "")
		{
			Text label = Node(name, parent).AddComponent<Text>();
			label.text = text;
			return label;
		}

		/// <summary>A button wired in the scene to call, with an Image to draw it.</summary>
		public static Button Button(string name, Transform parent, UnityAction call)
		{
			GameObject go = Node(name, parent);
			go.AddComponent<Image>();
			Button button = go.AddComponent<Button>();
			if (call != null) UnityEventTools.AddPersistentListener(button.onClick, call);
			return button;
		}

		public static Button Button(string name, Transform parent, UnityAction<bool> call, bool argument)
		{
			Button button = Button(name, parent, null);
			UnityEventTools.AddBoolPersistentListener(button.onClick, call, argument);
			return button;
		}

		public static Sprite BlankSprite(string name)
		{
			Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}

		public static CommonSoundData Sounds(params string[] names)
		{
			CommonSoundData data = ScriptableObject.CreateInstance<CommonSoundData>();
			data.sfx = System.Array.ConvertAll(names, n => new SoundData { name = n, sound = new AudioClip { name = n } });
			data.music = new[] { new AudioClip { name = "music" } };
			return data;
		}

		public static Camera MainCamera(Vector3 position, bool orthographic)
		{
			GameObject go = new GameObject("Main Camera") { tag = "MainCamera" };
			go.transform.position = position;
			Camera camera = go.AddComponent<Camera>();
			camera.orthographic = orthographic;
			return camera;
		}
	}

	/// <summary>The shared roots of a Common_GameManager game's scene.</summary>
	public class SharedRoots
	{
		public CommonAppData appData;
		public CommonCapsule capsule;
		public SoundManager sound;
		public MusicManager music;
		public Transform canvas;
		public CommonLoading loading;
		public Common_OptionsMenu options;
		public Common_RateUs rateUs;

		/// <summary>
		/// The roots in scene order: app data and capsule first (the capsule's Start must run before a
		/// board shows its banner), sound and music, then the canvas with the loading screen and the
		/// options and rate-us popups (their buttons call the options menu itself).
		/// </summary>
		public static SharedRoots Create()
		{
			SharedRoots r = new SharedRoots();
			r.appData = ScriptableObject.CreateInstance<CommonAppData>();
			r.appData.contactEmail = "contact@studio.example";
			r.appData.privacyPolicyURL = "http://studio.example/privacy.html";
			r.appData.notificationMessages = new[] { "Your game misses you!" };
			r.appData.notificationTime = 86400f;
			new GameObject("AppManager").AddComponent<Common_AppManager>().commonAppData = r.appData;
			r.capsule = new GameObject("CommonCapsule").AddComponent<CommonCapsule>();
			new GameObject("ContactUs").AddComponent<CommonContactUs>();
			new GameObject("FPS").AddComponent<CommonFPSDisplay>();

			GameObject sound = new GameObject("SoundManager");
			sound.AddComponent<AudioSource>();
			r.sound = sound.AddComponent<SoundManager>();
			GameObject music = new GameObject("MusicManager");
			r.music = music.AddComponent<MusicManager>();
			r.music.audioSources = new[] { music.AddComponent<AudioSource>() };
			r.music.audioMixerSnapshots = new[] { new AudioMixerSnapshot { name = "Music" } };

			GameObject canvas = SceneKit.Node("Canvas", null);
			canvas.AddComponent<Canvas>();
			r.canvas = canvas.transform;
			GameObject loading = SceneKit.Node("Loading", r.canvas);
			r.loading = loading.AddComponent<CommonLoading>();
			r.loading.loadingImage = loading.AddComponent<Image>();

			GameObject options = SceneKit.Node("Options", r.canvas);
			options.AddComponent<Image>();
			options.AddComponent<LocalizeImage>().key = "options panel";
			r.options = options.AddComponent<Common_OptionsMenu>();
			SceneKit.Button("OptionsBack", options.transform, r.options.BackToMainMenu).gameObject.AddComponent<LocalizeButton>().key = "options cancel button";
			SceneKit.Button("OptionsMute", options.transform, r.options.ToggleMute);
			r.options.sfxOn = SceneKit.Button("SfxOn", options.transform, r.options.MuteSFX, true).gameObject;
			r.options.sfxOff = SceneKit.Button("SfxOff", options.transform, r.options.MuteSFX, false).gameObject;
			r.options.musicOn = SceneKit.Button("MusicOn", options.transform, r.options.MuteMusic, true).gameObject;
			r.options.musicOff = SceneKit.Button("MusicOff", options.transform, r.options.MuteMusic, false).gameObject;
			SceneKit.Button("RateUsLink", options.transform, r.options.GoToRateUs);
			SceneKit.Button("ContactUs", options.transform, r.options.GoToContactUs);
			SceneKit.Button("Privacy", options.transform, r.options.GoToPrivacyPolicy);

			GameObject rateUs = SceneKit.Node("RateUs", r.canvas);
			r.rateUs = rateUs.AddComponent<Common_RateUs>();
			SceneKit.Button("RateUsRate", rateUs.transform, r.rateUs.RateUs);
			SceneKit.Button("RateUsClose", rateUs.transform, r.rateUs.CloseRateUs);
			return r;
		}

		/// <summary>The shared localisation assets: the common set with its sprites, and the game's own.</summary>
		public static void Localization(out CommonLocalizationData common, out LocalizationData game)
		{
			common = ScriptableObject.CreateInstance<CommonLocalizationData>();
			common.commonFont = new Font("Common");
			common.fontAwesome = new Font("FontAwesome");
			common.specialButton = new[] { SceneKit.BlankSprite("button"), SceneKit.BlankSprite("button overlay") };
			foreach (LocalizationTextData text in common.textData) { text.value = text.key; text.color = Color.white; }
			game = ScriptableObject.CreateInstance<LocalizationData>();
		}
	}
}
