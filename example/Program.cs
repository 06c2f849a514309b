// The start: does the engine's part (scenes, frames, touches and keys) and reads commands, one a
// line, from standard input. `--prefs FILE` sets where the save data is kept (default prefs.txt).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Program
{
	public static void Main(string[] args)
	{
		int i = Array.IndexOf(args, "--prefs");
		Start(i >= 0 && i + 1 < args.Length ? args[i + 1] : "prefs.txt");
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			if (!Execute(line)) break;
	}

	/// <summary>Points the save data at the file, registers the scenes and loads the title.</summary>
	public static void Start(string prefsFile)
	{
		PlayerPrefs.SetFile(prefsFile);
		DB.instance = new DB();
		Scenes.Register();
		EngineHost.LoadScene("select");
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Execute(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		switch (w[0]) {
		case "run": EngineHost.Run(Num(w[1])); break;
		case "tap": Tap(w[1]); break;
		case "press": Pointer(w[1], true); break;
		case "release": Pointer(w[1], false); break;
		case "stick":
			CrossPlatformInputManager.SetAxis("Horizontal", Num(w[1]));
			CrossPlatformInputManager.SetAxis("Vertical", Num(w[2]));
			break;
		case "drag": Drag(w[1], Num(w[2]), Num(w[3])); break;
		case "key":
			EngineHost.PressKey(KeyCode.Escape);
			EngineHost.Step();
			break;
		case "texts":
			foreach (Text t in Active<Text>()) Console.WriteLine(Path(t.transform) + ": " + t.text);
			break;
		case "scene": Console.WriteLine(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name); break;
		case "quit": return false;
		default: Console.WriteLine("unknown command: " + w[0]); break;
		}
		return true;
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

	static T[] Active<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }

	static bool Matches(Transform t, string name) { return Path(t) == name || Path(t).EndsWith("/" + name); }

	/// <summary>The active component of that kind on the active object whose path ends in name.</summary>
	static T Named<T>(string name) where T : Component
	{
		T c = Active<T>().FirstOrDefault(x => Matches(x.transform, name));
		if (c == null) Console.WriteLine("nothing active named " + name);
		return c;
	}

	/// <summary>A click: a ButtonK pressed and released, or a Button that can be clicked.</summary>
	static void Tap(string name)
	{
		if (Active<ButtonK>().Any(k => Matches(k.transform, name))) {
			Pointer(name, true);
			Pointer(name, false);
			return;
		}
		Button b = Named<Button>(name);
		if (b != null && !b.interactable) Console.WriteLine(name + " cannot be clicked");
		else if (b != null) b.onClick.Invoke();
	}

	static void Pointer(string name, bool down)
	{
		ButtonK k = Named<ButtonK>(name);
		if (k == null) return;
		if (down) k.OnPointerDown(new PointerEventData());
		else k.OnPointerUp(new PointerEventData());
	}

	static void Drag(string name, float dx, float dy)
	{
		MagnetDragger m = Named<MagnetDragger>(name);
		if (m == null) return;
		PointerEventData e = new PointerEventData { delta = new Vector2(dx, dy) };
		m.OnBeginDrag(e);
		m.OnDrag(e);
		m.OnEndDrag(e);
	}
}
