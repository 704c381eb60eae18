using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PhotonLink.Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PhotonLink.Tests
{
	// A scene as the Player builds it, in a fresh persistent-data folder, with its log captured.
	public class Harness : IDisposable
	{
		readonly StringWriter _log = new StringWriter();
		/// <summary>
		/// Console output, environment variables and the current directory are process-wide, which
		/// is why the assembly turns test parallelization off; Dispose puts back the stdout and
		/// folder captured here.
		/// </summary>
		readonly TextWriter _stdout = Console.Out;
		readonly string _workingFolder = Directory.GetCurrentDirectory();

		public string DataFolder { get; private set; }

		static string Root
		{
			get
			{
				string root = AppContext.BaseDirectory;
				// Walks up from the test binaries to the folder holding the solution. If none
				// holds it, GetDirectoryName returns null at the drive root and Path.Combine
				// throws ArgumentNullException.
				while (!File.Exists(Path.Combine(root, "PhotonLink.sln")))
				{
					root = Path.GetDirectoryName(root);
				}
				return root;
			}
		}

		public Harness(string[] scene, string dataFolder = null, string assets = null)
		{
			// Both folders go through environment variables and are set before the scene is built.
			// A null dataFolder gets a new temp folder, so each Game() starts on empty saved data.
			Environment.SetEnvironmentVariable("UNITY_DATA_PATH", assets ?? Path.Combine(Root, "Assets"));
			DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("photonlink").FullName;
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataFolder);
			// Log holds everything written to the console from here until Dispose.
			Console.SetOut(_log);
			Scenes.Reset();
			Scenes.Build(scene);
			StandIn.Frames(1);
		}

		public static Harness Game(string dataFolder = null) { return new Harness(Scenes.Game, dataFolder); }

		// The level editor in a temp working folder holding a copy of Assets (the editor lists and saves the
		// levels there), with the level "sample" added.
		public static Harness Editor(string sampleLevel)
		{
			string work = Directory.CreateTempSubdirectory("photonlink").FullName, assets = CopyOfAssets(work);
			File.WriteAllText(Path.Combine(assets, "Resources/Data/Levels/sample.txt"), sampleLevel);
			// Dispose moves the current directory back.
			Directory.SetCurrentDirectory(work);
			return new Harness(Scenes.Editor, Path.Combine(work, "persistent"), assets);
		}

		// a copy of the shipped Assets in the folder work
		internal static string CopyOfAssets(string work)
		{
			string assets = Path.Combine(Root, "Assets");
			foreach (string file in Directory.GetFiles(assets, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(work, "Assets", Path.GetRelativePath(assets, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				// File.Copy without overwrite throws IOException if the file exists, so work has
				// to be a fresh folder.
				File.Copy(file, copy);
			}
			return Path.Combine(work, "Assets");
		}

		// the same scene started again on the same saved data
		public Harness Restart()
		{
			// Dispose runs first, so this harness's log stops growing. The new one is always the
			// Game scene, even when this harness was the editor.
			Dispose();
			return new Harness(Scenes.Game, DataFolder);
		}

		public string Log { get { return _log.ToString(); } }

		public void Run(params string[] commands)
		{
			foreach (string c in commands)
			{
				Commands.Execute(c);
			}
		}

		public void Seconds(float s) { StandIn.Seconds(s); }

		public GUI.Drawn Control(string text)
		{
			return StandIn.DrawnControls.LastOrDefault(d => d.text == text || d.texture == text);
		}

		public void Click(string text)
		{
			GUI.Drawn d = Control(text);
			Assert.True(d != null, "no control \"" + text + "\" on screen:\n" + StandIn.Screenshot());
			Run(string.Format("click {0:F0} {1:F0}", d.ClickPoint.x, d.ClickPoint.y));
		}

		// the screen point of the n-th visible object whose path and look contain the text
		public Vector2 At(string text, int n = 0)
		{
			string line = StandIn.VisibleObjects().Where(l => l.Contains(text)).Skip(n).FirstOrDefault();
			Assert.True(line != null, "no object \"" + text + "\" on screen:\n" + StandIn.Screenshot());
			// The line has to end in " at (x, y)" with whole numbers. Otherwise the groups are
			// empty and float.Parse throws FormatException.
			Match m = Regex.Match(line, @" at \((-?\d+), (-?\d+)\)$");
			return new Vector2(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value));
		}

		public void Tap(string text, int n = 0)
		{
			Vector2 p = At(text, n);
			Run("click " + p.x + " " + p.y);
		}

		// from the title through the pack view and the level view into a level, as a player taps
		public void EnterLevel(int pack, int levelInPack)
		{
			EnterPack(pack);
			Tap("levelMarker", levelInPack);
			Seconds(4);
		}

		public void EnterPack(int pack)
		{
			Seconds(1);
			Click("Play");
			Seconds(1.5f);
			for (int i = 0; i < pack; i++)
			{
				// Each right-to-left drag turns one pack on, so pack n takes n drags.
				Run("drag 700 300 200 300");
				Seconds(1.5f);
			}
			Tap("Pack Cluster " + pack + "/packStar");
			Seconds(1.5f);
		}

		public void Dispose()
		{
			Application.Quit();
			Console.SetOut(_stdout);
			Directory.SetCurrentDirectory(_workingFolder);
		}
	}
}
