// Stand-in for the Unity player loop: object registry, Awake/Start/Update and coroutines, end-of-frame
// destroys and scene loads, Instantiate's copy of serialized state, script messages and Resources.
// Not a Unity API: the host drives it (Frame, LoadScene, scene builders, assets).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		static readonly List<GameObject> objects = new List<GameObject> ();
		static readonly List<Object> pendingDestroy = new List<Object> ();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo> ();
		static string pendingScene;
		static AsyncOperation pendingOperation;
		static bool loading;

		public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action> ();
		public static readonly Dictionary<string, Object> resources = new Dictionary<string, Object> ();
		public static readonly List<Exception> errors = new List<Exception> ();
		public static string activeScene;
		public static int frameCount;

		internal static void Register (GameObject go) { objects.Add (go); }
		internal static IEnumerable<GameObject> LiveObjects () { return objects.Where (g => g.InScene).ToArray (); }

		/// <summary>Marks a prefab asset: it is kept out of the scene (no Awake, Update or Find).</summary>
		public static GameObject Asset (GameObject go) { go.isAsset = true; return go; }

		/// <summary>Destroys every object, kept ones too: a fresh start for the next run.</summary>
		public static void Reset () {
			foreach (GameObject go in objects.ToArray ()) DestroyNow (go);
			objects.Clear ();
			pendingDestroy.Clear ();
			pendingScene = null;
			errors.Clear ();
			Time.timeScale = 1f;
			Input.Clear ();
		}

		// ---------- frame ----------
		public static void Frame (float dt) {
			frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			// Each frame sends only Start and Update and then steps coroutines, so unlike Unity's
			// player loop, no FixedUpdate or LateUpdate ever reaches a script.
			foreach (MonoBehaviour mb in Behaviours ())
				if (mb.awoken && !mb.started && mb.isActiveAndEnabled && !mb.destroyed) {
					mb.started = true;
					if (Send (mb, "Start") is IEnumerator routine) mb.StartCoroutine (routine);
				}
			foreach (MonoBehaviour mb in Behaviours ())
				if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Send (mb, "Update");
			foreach (MonoBehaviour mb in Behaviours ()) {
				foreach (Coroutine c in mb.routines.ToArray ()) c.Step (false);
				mb.routines.RemoveAll (c => c.done);
			}
			EndOfFrame ();
		}

		static void EndOfFrame () {
			foreach (Object o in pendingDestroy.ToArray ()) DestroyNow (o);
			pendingDestroy.Clear ();
			if (pendingScene == null) return;
			string scene = pendingScene;
			pendingScene = null;
			LoadSceneNow (scene);
			pendingOperation.isDone = true;
			EndOfFrame ();
		}

		static IEnumerable<MonoBehaviour> Behaviours () {
			return LiveObjects ().SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToArray ();
		}

		// ---------- scenes ----------
		internal static AsyncOperation RequestScene (string name) {
			pendingScene = name;
			pendingOperation = new AsyncOperation ();
			return pendingOperation;
		}

		public static void LoadSceneNow (string name) {
			foreach (GameObject go in objects.ToArray ())
				if (go.transform.parent == null && !go.keepOnLoad && !go.isAsset) DestroyNow (go);
			activeScene = name;
			int first = objects.Count;
			loading = true;
			try { sceneBuilders[name] (); } finally { loading = false; }
			foreach (GameObject go in objects.Skip (first).ToArray ())
				if (go.transform.parent == null) Awaken (go);
		}

		// ---------- messages ----------
		public static object Send (MonoBehaviour mb, string method, params object[] args) {
			MethodInfo m = FindMethod (mb.GetType (), method);
			if (m == null) return null;
			try {
				return m.Invoke (mb, args);
			} catch (TargetInvocationException e) {
				LogException (e.InnerException);
				return null;
			}
		}

		static MethodInfo FindMethod (Type type, string method) {
			if (messages.TryGetValue ((type, method), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null)
					?? t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault (x => x.Name == method);
			return messages[(type, method)] = found;
		}

		public static void LogException (Exception e) {
			errors.Add (e);
			Debug.LogError (e.GetType ().Name + ": " + e.Message);
		}

		/// <summary>Sends a message to every live behaviour, as the player does on quit.</summary>
		public static void Broadcast (string method) {
			foreach (MonoBehaviour mb in Behaviours ()) Send (mb, method);
		}

		// ---------- life cycle ----------
		internal static Component CreateComponent (GameObject go, Type type) {
			Component c = (Component)Activator.CreateInstance (type);
			c.go = go;
			go.components.Add (c);
			return c;
		}

		internal static void Wake (MonoBehaviour mb) {
			if (loading || mb.awoken || !mb.gameObject.InScene) return;
			mb.awoken = true;
			Send (mb, "Awake");
		}

		internal static void Awaken (GameObject root) {
			if (loading || !root.activeInHierarchy) return;
			foreach (Transform t in root.transform.SelfAndDescendants ())
				if (t.gameObject.activeInHierarchy)
					foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour> ().ToArray ()) Wake (mb);
		}

		internal static void Destroy (Object o, bool now) {
			if (now) DestroyNow (o);
			else if (o) pendingDestroy.Add (o);
		}

		static void DestroyNow (Object o) {
			if (o is Component c) {
				DestroyComponent (c);
				c.go.components.Remove (c);
				return;
			}
			if (!(o is GameObject go)) { if (!(o is null)) o.destroyed = true; return; }
			if (go.transform.parent != null) go.transform.parent.children.Remove (go.transform);
			foreach (Transform t in go.transform.SelfAndDescendants ().ToArray ()) {
				t.gameObject.destroyed = true;
				foreach (Component comp in t.gameObject.components) DestroyComponent (comp);
				objects.Remove (t.gameObject);
			}
		}

		/// <summary>An awoken behaviour hears OnDestroy once, before it is marked destroyed.</summary>
		static void DestroyComponent (Component c) {
			if (c is MonoBehaviour mb && mb.awoken && !c.destroyed) Send (mb, "OnDestroy");
			c.destroyed = true;
		}

		// ---------- Instantiate: Unity's copy of serialized state ----------
		internal static Object Instantiate (Object original, Transform parent, Vector3? position, Quaternion? rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			bool wasLoading = loading;
			loading = true;
			GameObject clone = CloneTree (source, map);
			loading = wasLoading;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields (pair.Key, pair.Value, map, 0);
			clone.name = source.name + "(Clone)";
			Transform t = clone.transform;
			if (parent != null) {
				t.SetParent (parent, false);
			} else {
				t.localPosition = source.transform.position;
				t.localRotation = source.transform.rotation;
			}
			if (position != null) {
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			Awaken (clone);
			return map[original];
		}

		static GameObject CloneTree (GameObject source, Dictionary<Object, Object> map) {
			GameObject clone = new GameObject (source.name, source.transform is RectTransform ? new[] { typeof (RectTransform) } : new Type[0]);
			clone.tag = source.tag;
			clone.SetActive (source.activeSelf);
			map[source] = clone;
			Transform st = source.transform, ct = clone.transform;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			map[st] = ct;
			foreach (Component c in source.components.Skip (1)) map[c] = CreateComponent (clone, c.GetType ());
			foreach (Transform child in st.children) CloneTree (child.gameObject, map).transform.SetParent (ct, false);
			return clone;
		}

		static IEnumerable<FieldInfo> SerializedFields (Type type) {
			for (Type t = type; t != null && t != typeof (Object) && t != typeof (object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined (typeof (SerializeField))) && !f.IsDefined (typeof (NonSerializedAttribute)) && !f.IsInitOnly && Serializable (f.FieldType))
						yield return f;
		}

		static bool Serializable (Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof (string) || typeof (Object).IsAssignableFrom (t)) return true;
			// Unity does not serialize nested collections such as List<List<T>> or jagged arrays,
			// but this check accepts them and copies them on Instantiate.
			if (t.IsArray) return t.GetArrayRank () == 1 && Serializable (t.GetElementType ());
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) return Serializable (t.GetGenericArguments ()[0]);
			// Every struct counts as serializable here and is copied whole. Unity needs
			// [Serializable] on a custom struct and copies only its serialized fields.
			if (t.IsValueType) return true;
			return t.IsClass && !t.IsAbstract && t.IsDefined (typeof (SerializableAttribute), false) && !typeof (Delegate).IsAssignableFrom (t);
		}

		static void CopyFields (object source, object target, Dictionary<Object, Object> map, int depth) {
			foreach (FieldInfo f in SerializedFields (source.GetType ()))
				f.SetValue (target, CopyValue (f.GetValue (source), map, depth));
		}

		static object CopyValue (object value, Dictionary<Object, Object> map, int depth) {
			switch (value) {
			case null: return null;
			case Object o: return map.TryGetValue (o, out Object mapped) ? mapped : o;
			case string _: return value;
			case Array a:
				Array copy = Array.CreateInstance (a.GetType ().GetElementType (), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue (CopyValue (a.GetValue (i), map, depth), i);
				return copy;
			case IList list when value.GetType ().IsGenericType:
				IList newList = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in list) newList.Add (CopyValue (item, map, depth));
				return newList;
			case Events.UnityEvent e:
				return e.CopyWith (target => target is Object o && map.TryGetValue (o, out Object m) ? m : target);
			}
			// Past seven levels of nesting, the clone gets the same plain object as the original
			// instead of its own copy. Unity never shares a plain serializable object between an
			// original and its clone.
			if (value.GetType ().IsValueType || depth > 7) return value;
			object obj = Activator.CreateInstance (value.GetType (), true);
			CopyFields (value, obj, map, depth + 1);
			return obj;
		}

		/// <summary>Fills null serialized fields as Unity's loader does: "", empty arrays and lists, new serializable objects.</summary>
		internal static void FillDefaults (object obj, int depth) {
			foreach (FieldInfo f in SerializedFields (obj.GetType ())) {
				if (f.GetValue (obj) != null || typeof (Object).IsAssignableFrom (f.FieldType) || f.FieldType.IsValueType) continue;
				object value = f.FieldType == typeof (string) ? "" : f.FieldType.IsArray ? Array.CreateInstance (f.FieldType.GetElementType (), 0) : Activator.CreateInstance (f.FieldType, true);
				if (depth < 7 && !(value is string) && !(value is IEnumerable)) FillDefaults (value, depth + 1);
				f.SetValue (obj, value);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction {
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal readonly IEnumerator root;
		internal bool done;
		object waitingFor;
		float secondsLeft;
		int lastFrame = -1;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			root = routine;
			stack.Push (routine);
		}

		internal void Step (bool starting) {
			if (done || lastFrame == Engine.frameCount) return;
			// While the owner's object is inactive, the coroutine is only held and resumes once
			// the object is active again, whereas Unity stops a behaviour's coroutines for good
			// when its GameObject is deactivated. The coroutine ends only when the owner is
			// destroyed.
			if (!owner || !owner.gameObject.activeInHierarchy) { done = !owner; return; }
			if (!starting) {
				if (waitingFor is WaitForSeconds) {
					secondsLeft -= Time.deltaTime;
					if (secondsLeft > 0f) return;
				} else if (waitingFor is AsyncOperation op && !op.isDone) return;
				else if (waitingFor is Coroutine c && !c.done) return;
			}
			lastFrame = Engine.frameCount;
			waitingFor = null;
			while (true) {
				IEnumerator top = stack.Peek ();
				bool moved;
				try { moved = top.MoveNext (); } catch (Exception e) { done = true; Engine.LogException (e); return; }
				if (!moved) {
					stack.Pop ();
					if (stack.Count == 0) { done = true; return; }
					continue;
				}
				if (top.Current is IEnumerator nested) { stack.Push (nested); continue; }
				waitingFor = top.Current;
				if (waitingFor is WaitForSeconds w) secondsLeft = w.seconds;
				return;
			}
		}
	}

	public static class Resources {
		public static Object Load (string path) { return Engine.resources.TryGetValue (path, out Object o) ? o : null; }
	}
}
