// Stand-in for the Unity engine's object model: UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, ScriptableObject and the script attributes. Only the members
// that the game's scripts call; the frame loop, scenes and copying live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		[NonSerialized] internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null, as in Unity.
		public static implicit operator bool (Object o) { return !(o is null) && !o.destroyed; }
		public static bool operator == (Object a, Object b) {
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		/// <summary>
		/// Unity's ToString adds the type in parentheses after the name; here only the name is
		/// returned.
		/// </summary>
		public override string ToString () { return name; }

		public static void Destroy (Object o) { Engine.Destroy (o, false); }
		public static void DestroyImmediate (Object o) { Engine.Destroy (o, true); }
		public static void DontDestroyOnLoad (Object o) {
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T Instantiate<T> (T original) where T : Object { return (T)Engine.Instantiate (original, null, null, null); }
		public static T Instantiate<T> (T original, Transform parent) where T : Object { return (T)Engine.Instantiate (original, parent, null, null); }
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Instantiate (original, null, position, rotation); }

		public static T FindObjectOfType<T> () where T : Object { return FindObjectsOfType<T> ().FirstOrDefault (); }
		public static T[] FindObjectsOfType<T> () where T : Object {
			return Engine.LiveObjects ().Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray ();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component> ();
		internal bool keepOnLoad;
		internal bool isAsset;
		bool active = true;

		public string tag = "Untagged";

		public GameObject (string name, params Type[] types) {
			this.name = name;
			Transform t = types.Contains (typeof (RectTransform)) ? new RectTransform () : new Transform ();
			t.go = this;
			components.Add (t);
			Engine.Register (this);
			foreach (Type type in types.Where (x => !typeof (Transform).IsAssignableFrom (x))) AddComponent (type);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool InScene { get { return !destroyed && !transform.root.gameObject.isAsset; } }

		/// <summary>
		/// Only activation calls into the engine; deactivating calls nothing here, where Unity
		/// sends OnDisable to the enabled scripts.
		/// </summary>
		public void SetActive (bool value) {
			if (active == value) return;
			active = value;
			if (value) Engine.Awaken (this);
		}

		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		public T[] GetComponents<T> () { return components.OfType<T> ().ToArray (); }
		public T GetComponentInChildren<T> () { return GetComponentsInChildren<T> (false).FirstOrDefault (); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) {
			return transform.SelfAndDescendants ().Where (t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany (t => t.gameObject.components.OfType<T> ()).ToArray ();
		}
		public T GetComponentInParent<T> () {
			for (Transform t = transform; t != null; t = t.parent) {
				if (!t.gameObject.activeInHierarchy) continue;
				T found = t.gameObject.GetComponent<T> ();
				if (found != null) return found;
			}
			return default (T);
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }
		public Component AddComponent (Type type) {
			Component c = Engine.CreateComponent (this, type);
			Engine.FillDefaults (c, 0);
			if (c is MonoBehaviour mb && activeInHierarchy) Engine.Wake (mb);
			return c;
		}

		/// <summary>
		/// Matches the exact name only; Unity also takes a path with slashes to reach a child.
		/// </summary>
		public static GameObject Find (string name) {
			return Engine.LiveObjects ().FirstOrDefault (g => g.name == name && g.activeInHierarchy);
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Engine.LiveObjects ().Where (g => g.tag == tag && g.activeInHierarchy).ToArray ();
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T> () { return go.GetComponent<T> (); }
		public T GetComponentInChildren<T> () { return go.GetComponentInChildren<T> (); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return go.GetComponentsInChildren<T> (includeInactive); }
	}

	public class Behaviour : Component {
		[SerializeField] bool m_Enabled = true;
		/// <summary>
		/// Setting enabled only stores the flag; Unity also calls OnEnable or OnDisable when the
		/// value changes on an active object.
		/// </summary>
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isActiveAndEnabled { get { return m_Enabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal readonly List<Coroutine> routines = new List<Coroutine> ();
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine) {
			Coroutine c = new Coroutine (this, routine);
			routines.Add (c);
			c.Step (true);
			return c;
		}
		public void StopCoroutine (Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine (IEnumerator routine) { foreach (Coroutine c in routines.Where (c => c.root == routine)) c.done = true; }
		public void StopAllCoroutines () { foreach (Coroutine c in routines) c.done = true; }
	}

	public class ScriptableObject : Object {
		/// <summary>
		/// Only the constructor runs here; Unity also calls Awake and OnEnable on the new instance.
		/// </summary>
		public static T CreateInstance<T> () where T : ScriptableObject, new () { return new T (); }
	}

	public class Transform : Component {
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler (value); } }

		public Transform parent { get { return parentTransform; } set { SetParent (value, true); } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint (localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint (value); }
		}
		public Quaternion rotation {
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }
		public Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale (parentTransform.lossyScale, localScl); } }

		public Vector3 TransformPoint (Vector3 p) {
			Vector3 local = localPos + localRot * Vector3.Scale (localScl, p);
			return parentTransform == null ? local : parentTransform.TransformPoint (local);
		}
		public Vector3 InverseTransformPoint (Vector3 p) {
			Vector3 local = parentTransform == null ? p : parentTransform.InverseTransformPoint (p);
			Vector3 v = Quaternion.Inverse (localRot) * (local - localPos);
			return new Vector3 (v.x / localScl.x, v.y / localScl.y, v.z / localScl.z);
		}

		public void SetParent (Transform newParent) { SetParent (newParent, true); }
		public void SetParent (Transform newParent, bool worldPositionStays) {
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (parentTransform != null) parentTransform.children.Remove (this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add (this);
			if (!worldPositionStays) return;
			position = pos;
			rotation = rot;
			Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
			localScl = new Vector3 (scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
		}

		public void Rotate (float x, float y, float z) { localRot = localRot * Quaternion.Euler (x, y, z); }

		internal IEnumerable<Transform> SelfAndDescendants () {
			yield return this;
			foreach (Transform c in children.ToArray ())
				foreach (Transform d in c.SelfAndDescendants ()) yield return d;
		}
	}

	public class RectTransform : Transform {
		[SerializeField] public Vector2 anchorMin, anchorMax, offsetMin, offsetMax, sizeDelta;
		/// <summary>The position from the anchors, which sit at the parent's centre: the local x and y.</summary>
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3 (value.x, value.y, localPosition.z); }
		}
		/// <summary>
		/// Unity derives rect from the anchors' spread in the parent and the pivot as well; here it
		/// is sizeDelta alone, at x and y zero.
		/// </summary>
		public Rect rect { get { return new Rect (0, 0, sizeDelta.x, sizeDelta.y); } }
	}

	[AttributeUsage (AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public class HideInInspector : Attribute { }
	public class PropertyAttribute : Attribute { }
	public class TooltipAttribute : PropertyAttribute { public TooltipAttribute (string tooltip) { } }
	public class TextAreaAttribute : PropertyAttribute { }
	public class ExecuteInEditMode : Attribute { }
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent (Type type) { } }
	[AttributeUsage (AttributeTargets.Method)]
	public class ContextMenu : Attribute {
		public readonly string menuItem;
		public ContextMenu (string itemName) { menuItem = itemName; }
	}
}
