// The start: does Unity's part and no more. Makes the scene Unity would have (a camera tagged MainCamera and an
// object with the game's Main), then runs frames and reads commands from standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
	static void Main()
	{
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		new GameObject("Main").AddComponent<global::Main>();
		Engine.Frame();
		string line;
		while ((line = Console.ReadLine()) != null && !Application.isQuitting)
		{
			var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#")) continue;
			if (a[0] == "quit") break;
			try { Run(a); }
			catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException) { Console.WriteLine("? " + line + ": " + ex.Message); }
		}
		// Unity sends OnApplicationQuit when the player quits, or the game does (Application.Quit).
		if (line != null || Application.isQuitting) Engine.Broadcast("OnApplicationQuit");
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static void Frames(int n)
	{
		for (int i = 0; i < n && !Application.isQuitting; i++) Engine.Frame();
	}

	static void Run(string[] a)
	{
		switch (a[0])
		{
			case "frames": Frames(int.Parse(a[1])); break;
			case "seed": UnityEngine.Random.InitState(int.Parse(a[1])); break;
			case "tap":
				var at = a.Length == 3 && float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? new Vector2(F(a[1]), F(a[2])) : Where(a[1], a.Length > 2 ? int.Parse(a[2]) : 0);
				Input.SetMouse(at.x, at.y, true); Frames(1);
				Input.SetMouse(at.x, at.y, false); Frames(1);
				break;
			case "drag":
				int steps = Math.Max(1, int.Parse(a[5]));
				for (int i = 0; i <= steps; i++)
				{
					float t = i / (float)steps;
					Input.SetMouse(F(a[1]) + (F(a[3]) - F(a[1])) * t, F(a[2]) + (F(a[4]) - F(a[2])) * t, true);
					Frames(1);
				}
				Input.SetMouse(F(a[3]), F(a[4]), false); Frames(1);
				break;
			case "back": Input.SetKey(KeyCode.Escape, true); Frames(1); Input.SetKey(KeyCode.Escape, false); Frames(1); break;
			case "ok": Device.DialogAnswer = true; Frames(1); break;
			case "cancel": Device.DialogAnswer = false; Frames(1); break;
			case "screen": Screen(); break;
			case "pause": Engine.Broadcast("OnApplicationPause", true); break;
			case "resume": Engine.Broadcast("OnApplicationPause", false); break;
			default: Console.WriteLine("? unknown command " + a[0]); break;
		}
	}

	static bool Named(GameObject g, string name) => g.name == name || g.name == name + "(Clone)";

	/// <summary>The screen point of the index-th object of that name that the screen listing shows.</summary>
	static Vector2 Where(string name, int index)
	{
		var g = Engine.ActiveObjects.Where(o => Named(o, name) && Shown(o) != null).ElementAtOrDefault(index);
		if (g == null) throw new ArgumentException("no object " + name + " on screen");
		return Camera.main.WorldToScreenPoint(g.transform.position);
	}

	// GetComponents, not GetComponent: a blank placeholder would add what it is asked for.
	/// <summary>What an active object shows: the number or text, "" for a sprite; null when nothing is drawn.</summary>
	static string Shown(GameObject g)
	{
		if (g.transform.lossyScale.x == 0 || g.transform.lossyScale.y == 0) return null; // scaled to nothing: not drawn
		if (g.transform.parent != null && g.transform.parent.GetComponents<Torrario.Common.DrawNum>().Length > 0) return null;
		if (g.GetComponents<Torrario.Common.DrawNum>().FirstOrDefault() is Torrario.Common.DrawNum n) return "= " + n.GetNum();
		if (g.GetComponents<TextMesh>().FirstOrDefault() is TextMesh tm && !string.IsNullOrEmpty(tm.text)) return "\"" + tm.text.Replace("\n", "\\n") + "\"";
		if (g.GetComponents<TMPro.TextMeshPro>().FirstOrDefault() is TMPro.TextMeshPro tp && tp.enabled && !string.IsNullOrEmpty(tp.text)) return "\"" + tp.text.Replace("\n", "\\n") + "\"";
		if (g.GetComponents<SpriteRenderer>().FirstOrDefault() is SpriteRenderer sr && sr.enabled && sr.sprite != null && sr.color.a > 0) return "";
		return null;
	}

	/// <summary>Active objects that show something: name, screen position, text or number shown; and the
	/// sounds playing.</summary>
	static void Screen()
	{
		foreach (var g in Engine.ActiveObjects)
		{
			foreach (var au in g.GetComponents<AudioSource>().Where(au => au.isPlaying)) Console.WriteLine(g.name + " plays " + au.clip.name);
			if (Shown(g) is not string shown) continue;
			var p = Camera.main.WorldToScreenPoint(g.transform.position);
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1:F0},{2:F0}) {3}", g.name, p.x, p.y, shown).TrimEnd());
		}
		Console.WriteLine("--");
	}
}
