// Stand-in for Unity 4's rendering and audio, written for this project from its callers: nothing
// is drawn or heard; what the game sets is kept and read back.
using System;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class Sprite : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		public Color color = Color.white;

		public void SetColor(string propertyName, Color value) { color = value; }
	}

	public class Renderer : Component
	{
		[NonSerialized] Material material_;
		[NonSerialized] internal bool visible;

		// Each renderer has its own material.
		public Material material
		{
			get { return material_ ?? (material_ = new Material()); }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect = (float)Screen.width / Screen.height;

		// The camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go ? go.camera : null;
			}
		}

		// OnBecameVisible / OnBecameInvisible when a renderer's position enters or leaves the view.
		internal static void Visibility()
		{
			Camera cam = main;
			if (!cam) return;
			Vector3 c = cam.transform.position;
			float h = cam.orthographicSize, w = h * cam.aspect;
			foreach (Component comp in Engine.FindComponents(typeof(Renderer)))
			{
				Renderer r = (Renderer)comp;
				Vector3 p = r.transform.position;
				bool seen = Math.Abs(p.x - c.x) <= w && Math.Abs(p.y - c.y) <= h;
				if (seen == r.visible || !r) continue;
				r.visible = seen;
				Engine.Send(r.gameObject, seen ? "OnBecameVisible" : "OnBecameInvisible", null);
			}
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	// A disabled source does not play; isPlaying holds until the clip's length has passed.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		[NonSerialized] float endTime = -1f;

		public bool isPlaying { get { return Time.time < endTime; } }

		public void Play()
		{
			if (enabled && clip) endTime = Time.time + clip.length;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
		}
	}
}
