// Stand-in for Unity's built-in components and assets: Camera (orthographic, looking along +z), Renderer and
// Material (a renderer's own material copy on first read), Collider and Physics.Raycast, Light,
// ParticleSystem, AudioSource (records what it plays), AudioClip, Animator (records its state), Sprite,
// Texture, CanvasGroup, Canvas and Gizmos. Nothing is drawn or heard; the host prints what they hold.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float orthographicSize = 5f;

		public static Camera main {
			get { return Object.FindObjectsOfType<Camera> ().FirstOrDefault (c => c.enabled && c.tag == "MainCamera"); }
		}

		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		/// <summary>
		/// Always treated as an orthographic camera looking along +z: fieldOfView and the camera's
		/// rotation are ignored, unlike Unity, which uses the camera's projection mode and full
		/// transform.
		/// </summary>
		public Vector3 WorldToScreenPoint (Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3 (((p.x - c.x) / HalfWidth + 1f) / 2f * Screen.width, ((p.y - c.y) / orthographicSize + 1f) / 2f * Screen.height, p.z - c.z);
		}
		public Vector3 ScreenToWorldPoint (Vector3 s) {
			Vector3 c = transform.position;
			return new Vector3 (c.x + (s.x / Screen.width * 2f - 1f) * HalfWidth, c.y + (s.y / Screen.height * 2f - 1f) * orthographicSize, c.z + s.z);
		}
		public Ray ScreenPointToRay (Vector3 s) { return new Ray (ScreenToWorldPoint (new Vector3 (s.x, s.y, 0f)), Vector3.forward); }
	}

	public class Material : Object {
		public Color color = Color.white;
		public Material (string name) { this.name = name; }
		public Material (Material source) { name = source.name; color = source.color; }
	}

	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		bool ownMaterial;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; ownMaterial = false; } }
		/// <summary>The renderer's own copy, made on first read.</summary>
		public Material material {
			get {
				// The copy keeps the source's name here, while Unity appends " (Instance)" to the
				// name of the copied material.
				if (!ownMaterial && m_Material != null) m_Material = new Material (m_Material);
				ownMaterial = true;
				return m_Material;
			}
			set { sharedMaterial = value; }
		}
	}

	public class Collider : Component {
		[SerializeField] bool m_Enabled = true;
		public Vector3 size = Vector3.one;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>World box around the object's position: the scaled size, turned with the object.</summary>
		public Bounds bounds {
			get {
				Vector3 e = Vector3.Scale (size, transform.lossyScale) / 2f;
				Quaternion r = transform.rotation;
				Vector3 a = r * new Vector3 (e.x, 0, 0), b = r * new Vector3 (0, e.y, 0), c = r * new Vector3 (0, 0, e.z);
				Vector3 ext = new Vector3 (Math.Abs (a.x) + Math.Abs (b.x) + Math.Abs (c.x), Math.Abs (a.y) + Math.Abs (b.y) + Math.Abs (c.y), Math.Abs (a.z) + Math.Abs (b.z) + Math.Abs (c.z));
				return new Bounds (transform.position, ext * 2f);
			}
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics {
		/// <summary>The nearest enabled collider of an active object that the ray passes through.</summary>
		public static bool Raycast (Ray ray, out RaycastHit hit) {
			hit = new RaycastHit ();
			float best = float.MaxValue;
			// Each collider is tested as its axis-aligned world bounds, so a turned box can be hit
			// near its enlarged corners. A ray that starts inside a box hits it at distance 0,
			// whereas Unity tests the real shape and ignores colliders that contain the ray's
			// origin.
			foreach (Collider c in Object.FindObjectsOfType<Collider> ().Where (c => c.enabled)) {
				Bounds b = c.bounds;
				float near = 0f, far = float.MaxValue;
				bool missed = false;
				for (int axis = 0; axis < 3 && !missed; axis++) {
					float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
					float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
					float lo = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z;
					float hi = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
					if (Math.Abs (d) < 1e-9f) { missed = o < lo || o > hi; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max (near, Math.Min (t1, t2));
					far = Math.Min (far, Math.Max (t1, t2));
					missed = near > far;
				}
				if (!missed && near < best) {
					best = near;
					hit.collider = c;
					hit.distance = near;
				}
			}
			return hit.collider != null;
		}
	}

	public class Light : Behaviour { }

	public class ParticleSystem : Component {
		public int playCount;
		public void Play () { playCount++; }
	}

	public class AudioClip : Object {
		public float length { get; private set; }
		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>Records each sound it starts; the host prints and clears the log.</summary>
	public class AudioSource : Behaviour {
		public static readonly List<string> played = new List<string> ();

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }

		void Record (AudioClip c) {
			if (c == null) return;
			played.Add (c.name + " (volume " + volume.ToString ("0.##") + ", pitch " + pitch.ToString ("0.##") + (mute ? ", muted" : "") + ")");
		}
		public void PlayOneShot (AudioClip c) { Record (c); }
		/// <summary>
		/// isPlaying stays true until Pause or Stop is called, unlike Unity, where it turns false
		/// once a non-looping clip has finished.
		/// </summary>
		public void Play () { isPlaying = true; Record (clip); }
		public void Pause () { isPlaying = false; }
		public void Stop () { isPlaying = false; }
	}

	public class Animator : Behaviour {
		public string state = "";
		public void Play (string stateName) { state = stateName; }
		public void CrossFade (string stateName, float normalizedTransitionDuration) { state = stateName; }
	}

	public class Texture : Object { }
	public class Sprite : Object { }

	public sealed class CanvasGroup : Behaviour {
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public class Canvas : Behaviour { }

	/// <summary>Editor drawing: nothing is drawn; the calls only keep their colour.</summary>
	public static class Gizmos {
		public static Color color;
		public static void DrawSphere (Vector3 center, float radius) { }
		public static void DrawWireCube (Vector3 center, Vector3 size) { }
	}
}
