using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace Play
{
	/// <summary>
	/// The host's part: loads the menu, then turns typed commands into mouse and keyboard input
	/// and prints what is on the screen.
	/// </summary>
	public static class Program
	{
		const int dragFrames = 10;

		public static void Main(string[] args)
		{
			Scenes.debugging = Array.IndexOf(args, "debug") >= 0;
			Scenes.cheating = Array.IndexOf(args, "cheat") >= 0;
			Scenes.start(Array.IndexOf(args, "modern") >= 0);
			Engine.frame();
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
				Console.Write(command(line));
		}

		/// <summary>
		/// Runs one command line and returns what it prints, the game's Debug.Log output included
		/// (warnings and errors go to the error stream as they come).
		/// </summary>
		public static string command(string line)
		{
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try {
				run(line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
			} finally {
				Console.SetOut(console);
			}
			return output.ToString();
		}

		static void run(string[] words)
		{
			if (words.Length == 0)
				return;
			switch (words[0]) {
			case "click":
				KeyCode? key = has(words, "shift") ? KeyCode.LeftShift : has(words, "alt") ? KeyCode.LeftAlt : (KeyCode?)null;
				if (key != null)
					Engine.setKey(key.Value, true);
				press(button(words), number(words[1]), number(words[2]), number(words[1]), number(words[2]));
				if (key != null)
					Engine.setKey(key.Value, false);
				break;
			case "drag":
				press(button(words), number(words[1]), number(words[2]), number(words[3]), number(words[4]));
				break;
			case "run":
				Engine.run(number(words[1]));
				break;
			case "screen":
				foreach (GUI.Drawn drawn in Engine.drawn)
					Console.WriteLine(drawn.kind + " " + rect(drawn.rect) + " " + drawn.text);
				break;
			case "objects":
				foreach (GameObject go in Engine.sceneObjects())
					Console.WriteLine(describe(go));
				break;
			case "quit":
				break;
			default:
				Console.WriteLine("commands: click X Y [right] [shift|alt], drag X1 Y1 X2 Y2 [right], run S, screen, objects, quit");
				break;
			}
		}

		// Presses at the first point (GUI pixels, from the top left), moves to the second over a
		// few frames, releases there, and lets one more frame draw the result.
		static void press(int button, float x1, float y1, float x2, float y2)
		{
			int frames = x1 == x2 && y1 == y2 ? 1 : dragFrames;
			Engine.setMouse(x1, Screen.height - y1);
			Engine.setButton(button, true);
			Engine.frame();
			for (int i = 1; i <= frames; i++) {
				Engine.setMouse(x1 + (x2 - x1) * i / frames, Screen.height - (y1 + (y2 - y1) * i / frames));
				if (i < frames)
					Engine.frame();
			}
			Engine.setButton(button, false);
			Engine.frame();
			Engine.frame();
		}

		static string describe(GameObject go)
		{
			Vector3 p = go.transform.position;
			StringBuilder text = new StringBuilder(go.name + " (" + f(p.x) + ", " + f(p.y) + ", " + f(p.z) + ")");
			Camera camera = Camera.main;
			if (camera != null) {
				Vector3 screen = camera.WorldToScreenPoint(p);
				text.Append(" at " + f(screen.x) + "," + f(Screen.height - screen.y));
			}
			Renderer renderer = go.GetComponent<Renderer>();
			if (renderer != null) {
				// A unit shown before its Start ran has no material yet.
				Material material = renderer.material;
				if (material == null)
					text.Append(" no material");
				else
					text.Append(" material " + material.name + " colour " + f(material.color.r) + "," + f(material.color.g) + "," + f(material.color.b));
				text.Append(renderer.enabled ? " shown" : " hidden");
			}
			return text.ToString();
		}

		static int button(string[] words)
		{
			return has(words, "right") ? 1 : 0;
		}

		static bool has(string[] words, string word)
		{
			return Array.IndexOf(words, word) >= 0;
		}

		static float number(string word)
		{
			return float.Parse(word, CultureInfo.InvariantCulture);
		}

		static string rect(Rect r)
		{
			return f(r.x) + "," + f(r.y) + " " + f(r.width) + "x" + f(r.height);
		}

		static string f(float value)
		{
			return Math.Round(value, 2).ToString(CultureInfo.InvariantCulture);
		}
	}
}
