// Loads the example's own scenes through the engine and plays them as a player would.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	static Play() { Scenes.Register(); }

	// The scene after its first frame, from a clean start unless said otherwise.
	public static void Load(string scene, bool clean = true)
	{
		if (clean) Engine.Reset();
		Application.LoadLevel(scene);
		Engine.Frame();
	}

	// A level with its start help closed, the hero on the ground.
	public static void StartLevel(string scene)
	{
		Load(scene);
		Send("GameManager", "HUD_ClickClose");
		Frames(30);
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Frame();
	}

	// Presses a button for one frame.
	public static void Press(string button)
	{
		Engine.SetButton(button, true);
		Engine.Frame();
		Engine.SetButton(button, false);
	}

	public static bool Logged(string line) { return Engine.log.Contains(line); }

	public static void Send(string name, string method, string arg = null)
	{
		GameObject.Find(name).SendMessage(method, arg == null ? null : GameObject.Find(arg));
	}

	public static string Label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

	public static bool Shown(string name) { return GameObject.Find(name) != null; }

	public static GameObject Hero { get { return GameManager.instance.mario; } }

	// The highest y the object reaches in that many frames.
	public static float Highest(GameObject go, int frames)
	{
		float top = go.transform.position.y;
		for (int i = 0; i < frames; i++)
		{
			Engine.Frame();
			top = System.Math.Max(top, go.transform.position.y);
		}
		return top;
	}

	// Puts the object there and lets it settle.
	public static void Put(GameObject go, float x, float y, int frames = 20)
	{
		go.transform.position = new Vector3(x, y, 0);
		Frames(frames);
	}
}
