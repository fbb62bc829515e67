// The host's part: registers the scenes, loads scene 0 and runs frames on the commands read from
// standard input until it ends.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	public static void Main()
	{
		// Registration comes first, because Application.LoadLevel checks the index against the
		// registered level count and only logs an error when there is no level 0.
		Scenes.Register();
		Application.LoadLevel(0);
		// LoadLevel only marks scene 0 as pending, so this first frame builds its objects and
		// starts them before any command is read.
		Engine.Frame();
		string line;
		// The loop ends at end of input, when ReadLine gives null. A blank or all-space line
		// splits into no words and is skipped.
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length > 0) Run(words);
		}
	}

	static void Run(string[] words)
	{
		switch (words[0])
		{
			case "frames":
				// Each frame advances 1/60 s of unscaled time, so "frames 60" runs one second of
				// the game.
				for (int i = int.Parse(words[1]); i > 0; i--) Engine.Frame();
				break;
			case "key":
				Key(words[1], float.Parse(words[2]));
				break;
			case "send":
				GameObject target = GameObject.Find(words[1]);
				if (target == null) { Console.WriteLine("no active object " + words[1]); break; }
				// An optional fourth word names a second object, which is passed as the message's
				// argument; without it the method receives null.
				target.SendMessage(words[2], words.Length > 3 ? GameObject.Find(words[3]) : null);
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("commands: frames N | key NAME VALUE | send OBJECT METHOD [ARG] | show");
				break;
		}
	}

	// Horizontal -1|0|1, Jump 1|0, Fire1 1|0, Mouse0 1|0 (a touch).
	static void Key(string name, float value)
	{
		// Only Horizontal is kept as an axis value. Mouse0 becomes mouse button 0 and any other
		// name a button, where any nonzero value presses it and 0 releases it.
		if (name == "Horizontal") Engine.SetAxis(name, value);
		else if (name == "Mouse0") Engine.SetMouseButton(0, value != 0);
		else Engine.SetButton(name, value != 0);
	}

	static string Path(Component c)
	{
		Transform parent = c.transform.parent;
		// Only the direct parent is prefixed, so a label Lives under HUDWindow prints as
		// HUDWindow/Lives, whatever lies above that parent.
		return parent != null ? parent.name + "/" + c.name : c.name;
	}

	static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName);
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
			if (t.name.EndsWith("Window")) Console.WriteLine("window " + t.name);
		foreach (UILabel l in Object.FindObjectsOfType<UILabel>()) Console.WriteLine("label " + Path(l) + ": " + l.text);
		foreach (UISprite s in Object.FindObjectsOfType<UISprite>()) Console.WriteLine("sprite " + Path(s) + ": " + s.spriteName);
		foreach (UISlider s in Object.FindObjectsOfType<UISlider>()) Console.WriteLine("slider " + Path(s) + ": " + s.value.ToString("F2"));
		foreach (GUIText t in Object.FindObjectsOfType<GUIText>()) Console.WriteLine("text " + Path(t) + ": " + t.text);
		foreach (SpriteRenderer r in Object.FindObjectsOfType<SpriteRenderer>()) Console.WriteLine("background " + r.name + ": " + (r.sprite ? r.sprite.name : ""));
		foreach (EnemyTurtle e in Object.FindObjectsOfType<EnemyTurtle>()) Console.WriteLine("turtle at " + e.transform.position + ": " + e.status);
		if (GameManager.instance)
		{
			// listObjects has one slot per map part index. Slots still empty are skipped, and each
			// part lists its children's names with their world positions.
			GameObject[] parts = GameManager.instance.autoMaps.listObjects;
			for (int i = 0; i < parts.Length; i++)
			{
				if (!parts[i]) continue;
				Transform part = parts[i].transform;
				string[] held = new string[part.childCount];
				for (int j = 0; j < held.Length; j++) held[j] = part.GetChild(j).name + " " + part.GetChild(j).position;
				Console.WriteLine("part " + i + " at " + part.position + ": " + string.Join(", ", held));
			}
		}
		if (GameManager.instance && GameManager.instance.mario)
		{
			Transform hero = GameManager.instance.mario.transform;
			CharacterController body = hero.GetComponent<CharacterController>();
			// Dead wins over grounded. Grounded also needs a CharacterController on the hero;
			// without one, the hero is reported in the air.
			Console.WriteLine("hero at " + hero.position + " scale " + hero.localScale
				+ (GameManager.instance.isDeath ? " dead" : body && body.isGrounded ? " grounded" : " in the air")
				+ (GameManager.instance.isPause ? ", paused" : "") + ", camera at " + Camera.main.transform.position);
		}
	}
}
