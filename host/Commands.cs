using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The typed commands, one a line: what a player's finger and keyboard give the game. Run answers
/// the text to print (empty for none); an unknown command or object answers an error line.
/// </summary>
public static class Commands
{
	public static string Run(string line)
	{
		line = line.Trim();
		var p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0) return "";
		float a = 0, b = 0, hold = 0;
		if (p[0] == "screen" && p.Length == 1) return Show();
		if (p[0] == "quit" && p.Length == 1) { Host.Quit = true; return ""; }
		bool tap = p[0] == "tap" && p.Length == 2, drag = p[0] == "drag" && (p.Length == 4 || p.Length == 5 && Num(p[4], out hold)) && Num(p[2], out a) && Num(p[3], out b);
		if (!tap && !drag && !(p[0] == "type" && p.Length >= 2)) return "error: unknown command: " + line;
		GameObject g = Find(p[1]);
		if (g == null) return "error: no active object " + p[1];
		Vector3 at = g.transform.position;
		if (tap)
		{
			Mouse(at, true, 2);
			Mouse(at, false, 2);
		}
		else if (drag)
		{
			Vector3 to = at + new Vector3(a, b, 0);
			Mouse(at, true, 1);
			for (int i = 1; i <= 10; i++) Mouse(Vector3.Lerp(at, to, i / 10f), true, 1);
			Mouse(to, true, 2 + (int)Math.Ceiling(hold * 60));
			Mouse(to, false, 2);
		}
		else
		{
			string text = line.Substring(line.IndexOf(p[1], p[0].Length) + p[1].Length).Trim();
			var field = g.GetComponent<InputField>();
			var label = g.GetComponent<Text>();
			if (field != null) field.text = text;
			else if (label != null) label.text = text;
			else return "error: " + p[1] + " takes no text";
		}
		return "";
	}

	/// <summary>"wait SECONDS": Program lets them pass in real time.</summary>
	public static bool IsWait(string line, out float seconds)
	{
		var p = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		seconds = 0;
		return p.Length == 2 && p[0] == "wait" && Num(p[1], out seconds);
	}

	static bool Num(string s, out float v)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
	}

	static void Mouse(Vector3 at, bool held, int frames)
	{
		Host.MouseWorld(at, held);
		for (int i = 0; i < frames; i++) Host.Step();
	}

	// The last made active object of that name, or of that path of names ("chatIn/button").
	static GameObject Find(string path)
	{
		var parts = path.Split('/');
		GameObject found = null;
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			var x = t;
			int i = parts.Length - 1;
			for (; i >= 0 && x != null && x.name == parts[i]; i--) x = x.parent;
			if (i < 0) found = t.gameObject;
		}
		return found;
	}

	static string Show()
	{
		var s = new StringBuilder("scene: " + Application.loadedLevelName);
		foreach (var t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
			if (!string.IsNullOrEmpty(t.text)) s.Append("\n" + t.name + ": " + t.text.Replace("\n", " / "));
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
			if (!string.IsNullOrEmpty(t.text)) s.Append("\n" + t.name + ": " + t.text.Replace("\n", " / "));
		foreach (var t in UnityEngine.Object.FindObjectsOfType<InputField>())
			if (!string.IsNullOrEmpty(t.text)) s.Append("\n" + t.name + ": " + t.text);
		// What a player sees of the table: the bodies and spots with their sprites.
		foreach (var c in UnityEngine.Object.FindObjectsOfType<Collider2D>())
		{
			var r = c.GetComponent<SpriteRenderer>();
			if (r != null && r.sprite != null && !string.IsNullOrEmpty(r.sprite.name))
				s.Append(string.Format(CultureInfo.InvariantCulture, "\n{0} ({1:0.00}, {2:0.00}) {3}", c.name, c.transform.position.x, c.transform.position.y, r.sprite.name));
		}
		return s.ToString();
	}
}
