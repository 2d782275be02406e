using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Tells listeners when the screen size changes. One sits in each scene; onResolutionChange is
/// static, so listeners outlive it.
/// </summary>
public class CanvasHelper : MonoBehaviour {
	public static UnityEvent onResolutionChange = new UnityEvent ();

	private Vector2 lastSize;

	public static Vector2 GetMainGameViewSize () {
		return DragDetector.GetMainGameViewSize ();
	}

	private void Start () {
		lastSize = GetMainGameViewSize ();
	}

	private void Update () {
		if (GetMainGameViewSize () != lastSize) {
			lastSize = GetMainGameViewSize ();
			onResolutionChange.Invoke ();
		}
	}
}
