// Stand-in for Unity's UI and event modules: UnityEngine.UI (Text, Image, Button, ScrollRect),
// UnityEngine.EventSystems (EventSystem, PointerEventData, the pointer and drag handler interfaces),
// UnityEngine.Events (UnityEvent, UnityAction) and UnityEngine.SceneManagement (SceneManager).
// Nothing is drawn; the host delivers taps and drags and prints the texts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events {
	public delegate void UnityAction ();

	[Serializable]
	public class UnityEvent {
		readonly List<UnityAction> calls = new List<UnityAction> ();
		public void AddListener (UnityAction call) { calls.Add (call); }
		public void RemoveListener (UnityAction call) { calls.Remove (call); }
		public void Invoke () { foreach (UnityAction call in calls.ToArray ()) call (); }

		/// <summary>A copy whose listeners point at remapped targets, as Instantiate does.</summary>
		internal UnityEvent CopyWith (Func<object, object> remap) {
			UnityEvent copy = (UnityEvent)Activator.CreateInstance (GetType (), true);
			foreach (UnityAction call in calls) {
				object target = remap (call.Target);
				copy.calls.Add (ReferenceEquals (target, call.Target) ? call : (UnityAction)Delegate.CreateDelegate (typeof (UnityAction), target, call.Method));
			}
			return copy;
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}

	public class Button : Behaviour {
		[Serializable] public class ButtonClickedEvent : Events.UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent ();
		public bool interactable = true;

		/// <summary>Interactable, enabled, and no CanvasGroup above it turns interaction or raycasts off.</summary>
		public bool IsInteractable () {
			if (!interactable || !isActiveAndEnabled) return false;
			for (Transform t = transform; t != null; t = t.parent) {
				CanvasGroup g = t.gameObject.GetComponent<CanvasGroup> ();
				if (g != null && g.enabled && (!g.interactable || !g.blocksRaycasts)) return false;
			}
			return true;
		}
	}

	public class ScrollRect : Behaviour {
		public float horizontalNormalizedPosition;
		public float verticalNormalizedPosition = 1f;
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		public static EventSystem current;
		public int pixelDragThreshold = 10;
		void Awake () { current = this; }
	}

	public class BaseEventData { }

	public class PointerEventData : BaseEventData {
		public Vector2 position;
		public Vector2 delta;
		public PointerEventData (EventSystem eventSystem) { }
	}

	public interface IPointerDownHandler { void OnPointerDown (PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp (PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick (PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag (PointerEventData eventData); }
	public interface IDragHandler { void OnDrag (PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag (PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement {
	/// <summary>Loads at the end of the frame: the objects not kept are destroyed and the scene is built anew.</summary>
	public static class SceneManager {
		public static void LoadScene (string sceneName) { Engine.RequestScene (sceneName); }
		public static AsyncOperation LoadSceneAsync (string sceneName) { return Engine.RequestScene (sceneName); }
	}
}
