/*
 * Runs the example. Main picks the data folder, resets the engine loop on it and builds the editor
 * scene when an argument is editor, or the game scene otherwise. Run then feeds each input line to
 * Command and prints the screen as text after it, stopping at end of input or once the engine loop
 * asks to quit.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The example host: does the engine's part for the scripts. It builds the game or tile editor scene, runs
/// frames of 1/60 s and feeds the commands typed on standard input, printing what the screen shows after each.
/// </summary>
public static class Host
{
	public static int Main(string[] args)
	{
		// The value after --data, or a data folder in the working directory when the flag or its
		// value is missing.
		string data = args.SkipWhile(a => a != "--data").Skip(1).FirstOrDefault() ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
		Directory.CreateDirectory(data);
		EngineLoop.Reset(data);
		bool editor = args.Contains("editor");
		if (editor) EditorScene.Build(); else GameScene.Build();
		Run(Console.In, Console.Out);
		return 0;
	}

	public static void Run(TextReader input, TextWriter output)
	{
		// One frame runs before the first print, so the scene's startup has happened.
		Frames(1);
		output.WriteLine(Screen());
		string line;
		while (!EngineLoop.QuitRequested && (line = input.ReadLine()) != null)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Blank lines are skipped without printing a screen.
			if (w.Length == 0) continue;
			string reply = Command(w);
			if (reply != null) output.WriteLine(reply);
			output.WriteLine(Screen());
		}
	}

	public static string Command(string[] w)
	{
		switch (w[0])
		{
			case "frames": Frames(int.Parse(w[1])); break;
			case "key": Input.PressKey(Enum.Parse<KeyCode>(w[1], true)); Frames(1); break;
			// A left tap lands a quarter of the way across the screen, and any other word three
			// quarters: with a width of 800, x is 200 or 600, at half the height.
			case "tap": Input.BeginTouch(new Vector2(w[1] == "left" ? UnityEngine.Screen.width / 4 : UnityEngine.Screen.width * 3 / 4, UnityEngine.Screen.height / 2)); Frames(1); break;
			case "click": return Click(w[1]) ? null : "cannot click " + w[1];
			case "send":
				GameObject target = GameObject.Find(w[1]);
				if (target == null) return "no active object " + w[1];
				// An optional third word is passed as an int when it parses, or else as the
				// string: an argument of 3 passes the number 3, and high passes "high".
				target.SendMessage(w[2], w.Length > 3 ? (int.TryParse(w[3], out int n) ? n : (object)w[3]) : null);
				break;
			case "mouse":
				// A missing word or none gives 0 buttons, left gives 1 and any other word gives 2.
				int buttons = w.Length < 4 || w[3] == "none" ? 0 : w[3] == "left" ? 1 : 2;
				Input.SetPointer(new Vector2(float.Parse(w[1]), float.Parse(w[2])), buttons);
				Frames(1);
				break;
			case "show": break;
			default: return "commands: frames N | key NAME | tap left|right | click NAME | send OBJECT METHOD [ARG] | mouse X Y [left|right|none] | show";
		}
		return null;
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n && !EngineLoop.QuitRequested; i++) EngineLoop.Frame();
	}

	/// <summary>Clicks the UI button on the active object of that name; a click fires only when active and enabled.</summary>
	public static bool Click(string name)
	{
		Button button = GameObject.Find(name)?.GetComponent<Button>();
		if (button == null || !button.isActiveAndEnabled || !button.interactable) return false;
		button.onClick.Invoke();
		return true;
	}

	public static string Screen()
	{
		var sb = new StringBuilder();
		var knight = UnityEngine.Object.FindObjectOfType<Knight>();
		if (knight != null)
			sb.Append($"knight x={knight.transform.position.x:F2} y={knight.transform.position.y:F2} {knight.state}  score {(int)SpawnManager.Instance.score}\n");
		var ui = UnityEngine.Object.FindObjectOfType<UIManager>();
		// One line per active child of the UI canvas, listing its non-empty Text labels as name:
		// text.
		if (ui != null)
			foreach (Transform panel in ui.transform)
				if (panel.gameObject.activeInHierarchy)
					sb.Append(("[" + panel.name + "] " + string.Join("  ", panel.GetComponentsInChildren<Text>().Where(t => t.text != "").Select(t => t.name + ": " + t.text))).TrimEnd() + "\n");
		var tiles = UnityEngine.Object.FindObjectOfType<RTTileManager>();
		// Rows print from top to bottom, y from mapSize.y - 1 down to 0, with one character per
		// tile column: # where a spawnable sits, otherwise a dot.
		if (tiles != null)
			for (int y = (int)tiles.mapSize.y - 1; y >= 0; y--)
				sb.Append(string.Concat(tiles.tiles.Select(col => col[y].spawnable != null ? "#" : "."))).Append('\n');
		return sb.ToString().TrimEnd();
	}
}
