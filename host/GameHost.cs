// The host: starts the game at LoadingScreen, runs the frame loop at the game's 45 frames a second, turns
// typed commands into touches, keys and editor menu calls, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameHost {
	public const float FrameTime = 1f / 45f;
	const int DragSteps = 6;

	public GameHost (string prefsFile) {
		Engine.Reset ();
		PlayerPrefs.Open (prefsFile);
		Scenes.Register ();
	}

	public void Start () { Engine.LoadSceneNow ("LoadingScreen"); }

	static float F (string s) { return float.Parse (s, CultureInfo.InvariantCulture); }

	/// <summary>Runs one command line; returns false on quit.</summary>
	public bool Run (string line) {
		string[] words = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		string rest = line.Trim ().Substring (words[0].Length).Trim ();
		switch (words[0]) {
		case "wait": Wait (words.Length > 1 ? F (words[1]) : 1f); break;
		case "tap":
			if (words.Length == 3 && float.TryParse (words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse (words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) TapAt (x, y);
			else Tap (rest);
			break;
		case "drag": Drag (string.Join (" ", words.Skip (1).Take (words.Length - 3)), F (words[words.Length - 2]), F (words[words.Length - 1])); break;
		case "swipe": Swipe (new Vector2 (F (words[1]), F (words[2])), new Vector2 (F (words[3]), F (words[4]))); break;
		case "key": Key ((KeyCode)Enum.Parse (typeof (KeyCode), words[1])); break;
		case "screen": SetScreen (int.Parse (words[1]), int.Parse (words[2]), words.Length > 3 ? F (words[3]) : Screen.dpi); break;
		case "menu": Menu (words[1], string.Join (" ", words.Skip (2))); break;
		case "look": Console.Write (Look ()); break;
		case "quit": Quit (); return false;
		default: Debug.Log ("unknown command: " + words[0]); break;
		}
		return true;
	}

	// ---------- time ----------
	public void Frame () {
		Engine.Frame (FrameTime);
		Input.keysDown.Clear ();
		Input.keysUp.Clear ();
	}

	public void Wait (float seconds) {
		for (int i = 0; i < Math.Max (1, (int)Math.Round (seconds / FrameTime)); i++) Frame ();
	}

	// ---------- input ----------
	static GameObject Newest (string name) {
		return UnityEngine.Object.FindObjectsOfType<Transform> ().Select (t => t.gameObject).LastOrDefault (g => g.name == name);
	}

	static GameObject ButtonLabelled (string text) {
		Button[] buttons = UnityEngine.Object.FindObjectsOfType<Button> ().Where (b => b.GetComponentsInChildren<Text> ().Any (t => t.text == text)).ToArray ();
		return (buttons.FirstOrDefault (b => b.IsInteractable ()) ?? buttons.FirstOrDefault ())?.gameObject;
	}

	static Vector2 ScreenPoint (Vector3 world) { return Camera.main.WorldToScreenPoint (world); }

	/// <summary>The object on it or above it that handles the event, as Unity's event system looks it up.</summary>
	static T Handler<T> (GameObject go) where T : class {
		for (Transform t = go == null ? null : go.transform; t != null; t = t.parent) {
			T found = t.gameObject.GetComponents<T> ().FirstOrDefault (c => !(c is Behaviour b) || b.isActiveAndEnabled);
			if (found != null) return found;
		}
		return null;
	}

	static void Safely (Action action) {
		try { action (); } catch (Exception e) { Engine.LogException (e); }
	}

	static PointerEventData Pointer (Vector2 position) { return new PointerEventData (EventSystem.current) { position = position }; }

	static void SetTouch (Vector2 position, Vector2 delta, TouchPhase phase) {
		Input.touchList.Clear ();
		Input.touchList.Add (new Touch { position = position, deltaPosition = delta, phase = phase });
	}

	public void Tap (string name) {
		GameObject go = Newest (name) ?? ButtonLabelled (name);
		if (go == null) { Debug.Log ("nothing to tap: " + name); return; }
		Button button = go.GetComponentInParent<Button> ();
		if (button != null && button.IsInteractable ()) Safely (button.onClick.Invoke);
		PointerEventData e = Pointer (Camera.main == null ? Vector2.zero : ScreenPoint (go.transform.position));
		Safely (() => Handler<IPointerDownHandler> (go)?.OnPointerDown (e));
		Safely (() => Handler<IPointerUpHandler> (go)?.OnPointerUp (e));
		Safely (() => Handler<IPointerClickHandler> (go)?.OnPointerClick (e));
		if (go.GetComponent<Collider> () != null) MouseDown (go);
		Frame ();
	}

	static void MouseDown (GameObject go) {
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour> ()) Engine.Send (mb, "OnMouseDown");
	}

	/// <summary>A touch at a world point: began this frame, ended the next; the collider under it gets the pointer events.</summary>
	public void TapAt (float x, float y) {
		Vector2 s = ScreenPoint (new Vector3 (x, y, 0));
		GameObject hit = Physics.Raycast (Camera.main.ScreenPointToRay (s), out RaycastHit h) ? h.transform.gameObject : null;
		PointerEventData e = Pointer (s);
		SetTouch (s, Vector2.zero, TouchPhase.Began);
		if (hit != null) {
			Safely (() => Handler<IPointerDownHandler> (hit)?.OnPointerDown (e));
			MouseDown (hit);
		}
		Frame ();
		SetTouch (s, Vector2.zero, TouchPhase.Ended);
		Safely (() => Handler<IPointerUpHandler> (hit)?.OnPointerUp (e));
		Safely (() => Handler<IPointerClickHandler> (hit)?.OnPointerClick (e));
		Frame ();
		Input.touchList.Clear ();
	}

	/// <summary>Begin-drag, a few drag steps until the pointer is at the world point, end-drag.</summary>
	public void Drag (string name, float x, float y) {
		GameObject go = Newest (name);
		if (go == null) { Debug.Log ("nothing to drag: " + name); return; }
		Stroke (go, ScreenPoint (go.transform.position), ScreenPoint (new Vector3 (x, y, 0)));
	}

	/// <summary>A touch moving between two screen points; the collider under its start, or else the screen's drag area, gets the drag events.</summary>
	public void Swipe (Vector2 from, Vector2 to) {
		GameObject target = Camera.main != null && Physics.Raycast (Camera.main.ScreenPointToRay (from), out RaycastHit h) ? h.transform.gameObject
			: UnityEngine.Object.FindObjectsOfType<MonoBehaviour> ().FirstOrDefault (m => m is IDragHandler && m.transform is RectTransform)?.gameObject;
		Stroke (target, from, to);
	}

	void Stroke (GameObject target, Vector2 from, Vector2 to) {
		PointerEventData e = Pointer (from);
		SetTouch (from, Vector2.zero, TouchPhase.Began);
		Safely (() => Handler<IBeginDragHandler> (target)?.OnBeginDrag (e));
		Frame ();
		Vector2 last = from;
		for (int i = 1; i <= DragSteps; i++) {
			Vector2 p = from + (to - from) * ((float)i / DragSteps);
			SetTouch (p, p - last, TouchPhase.Moved);
			e.position = p;
			e.delta = p - last;
			last = p;
			Safely (() => Handler<IDragHandler> (target)?.OnDrag (e));
			Frame ();
		}
		SetTouch (to, Vector2.zero, TouchPhase.Ended);
		Safely (() => Handler<IEndDragHandler> (target)?.OnEndDrag (e));
		Frame ();
		Input.touchList.Clear ();
	}

	public void Key (KeyCode key) {
		Input.keysDown.Add (key);
		Input.keysHeld.Add (key);
		Frame ();
		Input.keysHeld.Remove (key);
		Input.keysUp.Add (key);
		Frame ();
	}

	public void SetScreen (int width, int height, float dpi) {
		Screen.width = width;
		Screen.height = height;
		Screen.dpi = dpi;
		Frame ();
	}

	/// <summary>Runs the named object's [ContextMenu(item)] method, as the editor does; else its public method of that name, for Cube's Select, Unselect and Remove, which have no menu item.</summary>
	public void Menu (string name, string item) {
		GameObject go = Newest (name);
		foreach (MonoBehaviour mb in go == null ? new MonoBehaviour[0] : go.GetComponents<MonoBehaviour> ()) {
			MethodInfo m = mb.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault (x => x.GetCustomAttribute<ContextMenu> ()?.menuItem == item)
				?? mb.GetType ().GetMethod (item, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
			if (m == null) continue;
			Safely (() => {
				try { m.Invoke (mb, null); } catch (TargetInvocationException e) { throw e.InnerException; }
			});
			return;
		}
		Debug.Log ("no menu item " + item + " on " + name);
	}

	public void Quit () {
		Engine.Broadcast ("OnApplicationQuit");
		PlayerPrefs.Save ();
	}

	// ---------- the screen ----------
	static bool Visible (Text text) {
		if (!text.isActiveAndEnabled || string.IsNullOrEmpty (text.text) || Math.Abs (text.transform.position.x) > Screen.width / 2) return false;
		for (Transform t = text.transform; t != null; t = t.parent) {
			CanvasGroup g = t.gameObject.GetComponent<CanvasGroup> ();
			if (g != null && g.alpha < 0.01f) return false;
		}
		return true;
	}

	public string Look () {
		StringBuilder sb = new StringBuilder ();
		sb.AppendLine ("scene: " + Engine.activeScene);
		foreach (Animator a in UnityEngine.Object.FindObjectsOfType<Animator> ()) sb.AppendLine ("animator " + a.name + ": " + a.state);
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text> ().Where (Visible)) sb.AppendLine (t.name + ": " + t.text);
		foreach (string sound in AudioSource.played) sb.AppendLine ("sound: " + sound);
		AudioSource.played.Clear ();
		Camera cam = Camera.main;
		if (cam == null) return sb.ToString ();
		sb.AppendLine ("camera field of view: " + cam.fieldOfView.ToString ("0.#", CultureInfo.InvariantCulture));
		Vector3 c = cam.transform.position;
		float halfWidth = cam.orthographicSize * Screen.width / Screen.height;
		int left = (int)Math.Ceiling (c.x - halfWidth), right = (int)Math.Floor (c.x + halfWidth);
		int top = (int)Math.Floor (c.y + cam.orthographicSize), bottom = (int)Math.Ceiling (c.y - cam.orthographicSize);
		Dictionary<(int, int), (float, char)> cells = new Dictionary<(int, int), (float, char)> ();
		foreach (Renderer r in UnityEngine.Object.FindObjectsOfType<Renderer> ().Where (r => r.enabled && r.sharedMaterial != null)) {
			Vector3 p = r.transform.position;
			(int, int) cell = ((int)Math.Floor (p.x + 0.5f), (int)Math.Floor (p.y + 0.5f));
			float front = p.z - r.transform.lossyScale.z / 2f;
			if (!cells.TryGetValue (cell, out (float, char) drawn) || front < drawn.Item1) cells[cell] = (front, r.sharedMaterial.name[0]);
		}
		if (cells.Count == 0) return sb.ToString ();
		sb.Append ("world  x:");
		for (int x = left; x <= right; x++) sb.Append (x.ToString ().PadLeft (3));
		sb.AppendLine ();
		for (int y = top; y >= bottom; y--) {
			sb.Append (("y " + y).PadLeft (9));
			for (int x = left; x <= right; x++) sb.Append ("  " + (cells.TryGetValue ((x, y), out (float, char) d) ? d.Item2 : ' '));
			sb.AppendLine ();
		}
		return sb.ToString ();
	}
}
