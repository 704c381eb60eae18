// The start: builds the game's or the level editor's scene as a Unity scene would hold it, then runs the
// player loop, reading a command a line from standard input (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace PhotonLink.Player
{
	public static class Scenes
	{
		// the objects of the game's scene, each from its prefab under Assets/Resources/Scene
		public static readonly string[] Game = { "GSLWrapper", "MainCamera", "InputManager", "SoundManager", "LightPool", "GameManager", "BeamBot", "BackPress" };
		public static readonly string[] Editor = { "EditorCamera", "InputController", "LevelEditorManager" };

		// A fresh start: the engine cleared and every singleton of the game dropped, as in a new process.
		public static void Reset()
		{
			StandIn.Reset();
			// Every static field in the game's assembly that holds its own type or a Unity object
			// is cleared. Constants and readonly fields are kept.
			foreach (Type type in typeof(GameManager).Assembly.GetTypes())
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!f.IsLiteral && !f.IsInitOnly && (f.FieldType == type || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
					{
						f.SetValue(null, null);
					}
				}
			}
		}

		public static void Build(string[] scene)
		{
			foreach (string name in scene)
			{
				// A missing prefab throws before the remaining objects are placed. Main builds
				// outside its try, so this ends the program.
				GameObject prefab = Resources.Load<GameObject>("Scene/" + name);
				if (prefab == null)
				{
					throw new ArgumentException("No scene object prefab Scene/" + name);
				}
				StandIn.Place(prefab);
			}
		}
	}

	// The host's commands, a line each (README lists them).
	public static class Commands
	{
		const int DragSteps = 10;

		public static void Execute(string line)
		{
			// A null separator array splits on any whitespace, so a blank line does nothing.
			string[] w = line.Trim().Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
			{
				return;
			}
			switch (w[0])
			{
				case "click":
					StandIn.MouseDown(F(w[1]), F(w[2]));
					StandIn.MouseUp(F(w[1]), F(w[2]));
					break;
				case "rclick":
					StandIn.MouseDown(F(w[1]), F(w[2]), 1);
					StandIn.MouseUp(F(w[1]), F(w[2]), 1);
					break;
				case "down":
					StandIn.MouseDown(F(w[1]), F(w[2]));
					break;
				case "move":
					StandIn.MouseMove(F(w[1]), F(w[2]));
					break;
				case "up":
					StandIn.MouseUp(F(w[1]), F(w[2]));
					break;
				case "drag":
					StandIn.MouseDown(F(w[1]), F(w[2]));
					for (int i = 1; i <= DragSteps; i++)
					{
						// Ten moves run from start to end, the last one at the end point. For
						// example, "drag 0 0 100 50" moves through 10,5 then 20,10 and so on up to
						// 100,50.
						StandIn.MouseMove(F(w[1]) + (F(w[3]) - F(w[1])) * i / DragSteps, F(w[2]) + (F(w[4]) - F(w[2])) * i / DragSteps);
					}
					StandIn.MouseUp(F(w[3]), F(w[4]));
					break;
				case "key":
					KeyCode key = (KeyCode) Enum.Parse(typeof(KeyCode), w[1], true);
					// A one-character key name also types that character. Longer names such as
					// Return type '\0'.
					StandIn.Key(key, w[1].Length == 1 ? w[1][0] : '\0');
					break;
				case "type":
					// Substring(4) drops the word "type" and keeps the inner spaces of the text.
					foreach (char c in line.Trim().Substring(4).TrimStart())
					{
						// A letter is cast to Unity's KeyCode, whose values for letters match
						// lowercase ASCII. Any other character is typed with no key code.
						StandIn.Key(char.IsLetter(c) ? (KeyCode) char.ToLowerInvariant(c) : KeyCode.None, c);
					}
					break;
				case "scroll":
					StandIn.Scroll(F(w[1]));
					break;
				case "wait":
					// wait, secs and screen return without the trailing frame below.
					StandIn.Frames(int.Parse(w[1]));
					return;
				case "secs":
					StandIn.Seconds(F(w[1]));
					return;
				case "console":
					// Substring(7) drops the word "console".
					SchellGames.Framework.DebugConsole.Console.Submit(line.Trim().Substring(7).Trim());
					break;
				case "screen":
					Console.Write(StandIn.Screenshot());
					return;
				case "quit":
					Application.Quit();
					return;
				default:
					Console.WriteLine("Unknown command: " + w[0]);
					return;
			}
			// each queued event takes a frame, then one more frame lets the game answer
			while (StandIn.InputPending && !StandIn.QuitRequested)
			{
				StandIn.Frame();
			}
			StandIn.Frames(1);
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	}

	public static class Program
	{
		public static int Main(string[] args)
		{
			// With no argument the game scene is built.
			string which = args.Length > 0 ? args[0] : "game";
			if (which != "game" && which != "editor")
			{
				Console.WriteLine("usage: Player game|editor  (commands on standard input)");
				return 2;
			}
			Scenes.Reset();
			Scenes.Build(which == "game" ? Scenes.Game : Scenes.Editor);
			// One frame runs before the first command is read.
			StandIn.Frames(1);
			string line;
			while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
			{
				try
				{
					Commands.Execute(line);
				}
				catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException || e is ArgumentException)
				{
					Console.WriteLine("Bad command: " + line.Trim());
				}
			}
			Application.Quit();
			return 0;
		}
	}
}
