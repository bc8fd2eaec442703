// The start: loads the first scene, runs its frames with the keys and clicks typed on standard
// input, and after each command prints what the screen shows, as text.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	const string Help = "commands: left N | right N | up N | down N | jump | fire N | wait N | click NAME | quit (N frames, default 1)";

	static int reportedExceptions;

	static void Main(string[] args)
	{
		// An optional seed makes the levels and the game's rolls repeat.
		if (args.Length > 0)
			UnityEngine.Random.seed = int.Parse(args[0]);
		LevelScene.Install();
		Engine.LoadScene(LevelScene.SceneNames[0]);
		Console.WriteLine(Help);
		Print();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().ToLowerInvariant().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			if (words[0] == "quit")
				return;
			if (words[0] == "click" && words.Length > 1)
			{
				// The object's name as typed, case kept.
				string name = line.Trim().Substring(5).Trim();
				GameObject target = GameObject.Find(name);
				if (target == null)
					Console.WriteLine("no active object named " + name);
				else
				{
					LevelScene.Click(target.transform);
					Engine.Frame();
					Print();
				}
				continue;
			}
			KeyCode key;
			switch (words[0])
			{
				case "left": key = KeyCode.LeftArrow; break;
				case "right": key = KeyCode.RightArrow; break;
				case "up": key = KeyCode.UpArrow; break;
				case "down": key = KeyCode.DownArrow; break;
				case "jump": key = KeyCode.Space; break;
				case "fire": key = KeyCode.LeftShift; break;
				case "wait": key = KeyCode.None; break;
				default: Console.WriteLine("unknown command: " + line.Trim() + "; " + Help); continue;
			}
			int frames = 1;
			if (words.Length > 2 || (words.Length == 2 && (!int.TryParse(words[1], out frames) || frames < 1)))
			{
				Console.WriteLine("unknown command: " + line.Trim() + "; " + Help);
				continue;
			}
			if (key != KeyCode.None)
				Input.Press(key);
			Engine.RunFrames(frames);
			if (key != KeyCode.None)
				Input.Release(key);
			Print();
		}
	}

	/// <summary>The screen as text: the frame, the player's position and every active text mesh.</summary>
	static void Print()
	{
		string where = Application.loadedLevelName == "Level" && LevelScene.Player
			? "player at " + Number(LevelScene.Player.transform.position.x) + ", " + Number(LevelScene.Player.transform.position.y)
			: "scene " + Application.loadedLevelName;
		Console.WriteLine("-- frame " + Time.frameCount + ", " + where);
		foreach (tk2dTextMesh mesh in Engine.ActiveComponents<tk2dTextMesh>())
			if (!string.IsNullOrEmpty(mesh.text))
				Console.WriteLine("   " + mesh.name + ": " + mesh.text.Replace("\n", " / "));
		if (Engine.Exceptions.Count > reportedExceptions)
		{
			Console.WriteLine("   (" + (Engine.Exceptions.Count - reportedExceptions) + " script exceptions, logged on stderr)");
			reportedExceptions = Engine.Exceptions.Count;
		}
	}

	static string Number(float value)
	{
		return value.ToString("0.00", CultureInfo.InvariantCulture);
	}
}
