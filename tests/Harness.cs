// Test helpers: each test starts as the program does (a save file of its own, the title screen)
// and drives it with the start's commands or the same calls.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	readonly string prefs = Path.GetTempFileName();

	protected Play() { Start(""); }

	/// <summary>Starts afresh from a save file holding these lines ("key\tvalue").</summary>
	protected void Start(string saved)
	{
		Console.SetOut(TextWriter.Null);
		EngineHost.Reset();
		Application.quitRequested = false;
		UnityEngine.Purchasing.UnityPurchasing.StandInPaid = false;
		Do("stick 0 0");
		UnityEngine.Random.InitState(7);
		File.WriteAllText(prefs, saved);
		Program.Start(prefs);
	}

	public void Dispose() { File.Delete(prefs); }

	protected string Saved { get { return File.ReadAllText(prefs); } }

	protected static void Do(params string[] lines) { foreach (string l in lines) Program.Execute(l); }

	static GameObject Object(string name)
	{
		return EngineHost.SceneObjects.FirstOrDefault(g => Program.Path(g.transform) == name || Program.Path(g.transform).EndsWith("/" + name));
	}

	protected static T Get<T>(string name) { return Object(name).GetComponent<T>(); }
	protected static string Text(string name) { return Get<Text>(name).text; }
	protected static bool Shown(string name) { GameObject g = Object(name); return g != null && g.activeInHierarchy; }
	protected static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

	/// <summary>Runs frames until the condition holds; fails after the given seconds.</summary>
	protected static void Until(Func<bool> condition, float seconds = 60f)
	{
		for (int i = 0; !condition(); i++) {
			Assert.True(i < seconds * 60, "timed out");
			EngineHost.Step();
		}
	}

	protected static GameManage Game { get { return Get<GameManage>("MainGameManager"); } }
	protected static Player Ally(int m) { return Get<Player>("Player" + m); }
	protected static Player Enemy(int m) { return Get<Player>("Enemy" + m); }

	/// <summary>From the title screen to the kick-off of the stage's match.</summary>
	protected static void StartMatch(int stage)
	{
		Do("run 2", "tap stage" + stage, "tap btnPlay");
		Until(() => Scene != "select" && Game.state == GameManage.State.ONGAME);
	}

	/// <summary>The ally holds the ball after the kick-off, the enemy's field players stand out of
	/// the way, and the dribbler is put at (x, z) facing +x.</summary>
	protected static Player DribbleAt(float x, float z)
	{
		Until(() => Game.aiAlly.mainPlayer.playerStatus.status == PlayerStatus.Status.DRIBBLE);
		for (int m = 0; m < 4; m++) Enemy(m).transform.position = new Vector3(-15 + 3 * m, 0, 11);
		Player p = Game.aiAlly.mainPlayer;
		p.transform.position = new Vector3(x, 0, z);
		p.transform.rotation = Quaternion.Euler(0, 90, 0);
		return p;
	}

	/// <summary>Moves the match clock on to the given minute.</summary>
	protected static void ClockTo(int minute)
	{
		FieldInfo start = typeof(TimeManager).GetField("startSec", BindingFlags.Instance | BindingFlags.NonPublic);
		start.SetValue(Game.timer, Time.time - minute * 3f);
	}
}
