// host/: does Unity's part for one game. It builds the game's scene in code (host/Scenes/<Game>.cs),
// runs frames of the engine stand-in and feeds it the typed commands read from standard input.
//   dotnet run --project host -- <Game>        play a game
//   dotnet run --project host -- serve [PORT]  run the stand-in web server
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// Both the current thread and any later thread use the invariant culture, so
			// int.Parse, the float parsing of commands and Vector3.ToString in Dump all read and
			// write '.' decimals whatever the machine's locale.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			if (args.Length == 0)
			{
				Console.Error.WriteLine("usage: host <Game> | host serve [PORT]   games: " + string.Join(", ", Games()));
				return 2;
			}
			if (args[0] == "serve")
			{
				Stubs.WebStandIn server = new Stubs.WebStandIn(args.Length > 1 ? int.Parse(args[1]) : 8080);
				Console.WriteLine("web stand-in on " + server.Address + " (WEB_STAND_IN=" + server.Address + "), storing posts in " + server.StorePath);
				server.Serve();
				return 0;
			}
			if (!Load(args[0]))
			{
				Console.Error.WriteLine("unknown game: " + args[0] + "   games: " + string.Join(", ", Games()));
				return 2;
			}
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				// The first unrecognised line ends the run with code 2, and the rest of the input
				// is never read; end of input returns 0.
				if (!Commands.Run(line))
				{
					Console.Error.WriteLine("unknown command: " + line);
					return 2;
				}
			}
			return 0;
		}

		static string[] Games()
		{
			// A game is any type in Host.Scenes with a public method named Build, so
			// BallDribbleBall is listed beside BallDribble; the names are sorted.
			return typeof(Program).Assembly.GetTypes().Where(t => t.Namespace == "Host.Scenes" && t.GetMethod("Build") != null).Select(t => t.Name).OrderBy(n => n).ToArray();
		}

		/// <summary>Starts the player afresh with the game's scene and runs its first frame.</summary>
		public static bool Load(string game)
		{
			Type scene = typeof(Program).Assembly.GetType("Host.Scenes." + game);
			MethodInfo build = scene?.GetMethod("Build", BindingFlags.Public | BindingFlags.Static);
			// GetType gives null for an unknown name, and the null-conditional call then leaves
			// build null, so an unknown game returns false before the engine is touched.
			if (build == null) return false;
			Engine.Reset();
			// Build is static and takes no arguments, hence Invoke(null, null); it is handed over
			// as a delegate, so the engine chooses when the scene is built.
			Engine.LoadScene(() => build.Invoke(null, null));
			Engine.Frame();
			return true;
		}
	}

	/// <summary>The typed commands of README.md, one a line; each input command runs one frame.</summary>
	public static class Commands
	{
		public static bool Run(string line)
		{
			// Splitting on single spaces with empty entries dropped means "tap  120 40" gives tap,
			// 120 and 40. A missing argument makes w[1] throw.
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are accepted and run no frame.
			if (w.Length == 0 || w[0].StartsWith("#")) return true;
			switch (w[0])
			{
				case "frames": Engine.Frames(int.Parse(w[1])); return true;
				case "down": Pointer(true, w); return true;
				case "move": Pointer(true, w); return true;
				case "up": Pointer(false, w); return true;
				// Each Pointer call runs a frame, so tap takes two frames: one with the pointer
				// down and one with it up.
				case "tap": Pointer(true, w); Pointer(false, w); return true;
				case "key": Input.PressKey(w[1]); Engine.Frame(); return true;
				case "click": Click(w[1]); Engine.Frame(); return true;
				case "send": Send(w); Engine.Frame(); return true;
				case "type": Type(w[1], string.Join(" ", w.Skip(2))); Engine.Frame(); return true;
				case "pause": Engine.ApplicationPause(true); Engine.Frame(); return true;
				case "resume": Engine.ApplicationPause(false); Engine.Frame(); return true;
				// dump runs no frame, so it shows the state left by the previous command.
				case "dump": Console.Write(Dump(w.Length > 1 ? w[1] : null)); return true;
				default: return false;
			}
		}

		static void Pointer(bool down, string[] w)
		{
			Input.SetPointer(down, new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0));
			Engine.Frame();
		}

		static void Click(string name)
		{
			// Only active Buttons are searched, and the first with the exact name wins.
			Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
			if (button == null) { Console.WriteLine("no active Button on " + name); return; }
			// The message is only printed; the click is still sent.
			if (!button.interactable) Console.WriteLine("Button " + name + " is not interactable");
			button.OnPointerClick(null);
		}

		/// <summary>Text typed into the active InputField on the object named NAME.</summary>
		static void Type(string name, string text)
		{
			InputField field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.name == name);
			if (field == null) Console.WriteLine("no active InputField on " + name);
			else field.text = text;
		}

		static void Send(string[] w)
		{
			// GameObject.Find sees only active objects; the fallback also searches inactive ones,
			// such as the templates under a deactivated Prefabs root.
			GameObject go = GameObject.Find(w[1]) ?? Resources.FindObjectsOfTypeAll<GameObject>().FirstOrDefault(g => g.name == w[1]);
			if (go == null) { Console.WriteLine("no object " + w[1]); return; }
			object arg = null;
			if (w.Length > 3)
			{
				string a = string.Join(" ", w.Skip(3));
				// The argument is the words from 3 on, joined by spaces and typed by the first
				// parse that succeeds: "2" becomes int 2, "2.5" float 2.5, and "a b" the string "a
				// b". With no such words it stays null.
				if (int.TryParse(a, out int i)) arg = i;
				else if (float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) arg = f;
				else arg = a;
			}
			go.SendMessage(w[2], arg);
		}

		/// <summary>The active objects under NAME (all roots when none): name, position, text.</summary>
		public static string Dump(string name)
		{
			StringBuilder sb = new StringBuilder();
			if (name != null)
			{
				GameObject go = GameObject.Find(name);
				if (go == null) sb.AppendLine("no active object " + name);
				else Dump(go.transform, 0, sb);
			}
			else
			{
				foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null)) Dump(go.transform, 0, sb);
			}
			return sb.ToString();
		}

		static void Dump(Transform t, int depth, StringBuilder sb)
		{
			// An inactive object hides its whole subtree.
			if (!t.gameObject.activeInHierarchy) return;
			sb.Append(new string(' ', depth * 2)).Append(t.name).Append(' ').Append(t.position.ToString());
			Text text = t.GetComponent<Text>();
			// Disabled Text is left out, while TMP text is written whatever its enabled state.
			if (text != null && text.enabled) sb.Append(" \"").Append(text.text).Append('"');
			TMPro.TMP_Text tmp = t.GetComponent<TMPro.TMP_Text>();
			if (tmp != null) sb.Append(" \"").Append(tmp.text).Append('"');
			sb.AppendLine();
			foreach (Transform child in t) Dump(child, depth + 1, sb);
		}
	}
}
