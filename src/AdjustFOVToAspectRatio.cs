/*
 * Sets the attached camera's field of view from the game view's aspect ratio through an editable
 * curve, clamped to the inspector's min–max range; it runs at start, on every resolution-change
 * event and every frame.
 */
using UnityEngine;
using UnityEngine.Events;

public class AdjustFOVToAspectRatio : MonoBehaviour {
	private Camera cam;
	[MinMaxRange(20f, 120f)]
	public Vector2 fovRange;
	public AnimationCurve fovRangeCurve;

	private void Start () {
		cam = GetComponent<Camera> ();
		CanvasHelper.onResolutionChange.AddListener (Adjust);
		Adjust ();
	}

	private void OnDestroy () {
		CanvasHelper.onResolutionChange.RemoveListener (Adjust);
	}

	[ContextMenu("Adjust FOV")]
	public void Adjust () {
		if (cam == null) cam = GetComponent<Camera>();

		float aspect = CanvasHelper.GetMainGameViewSize().x / CanvasHelper.GetMainGameViewSize().y;
		
		// Maps aspect 0.46 to t = 0 and 0.75 to t = 1, so a 9:16 portrait view (0.5625) gives t ≈
		// 0.35.
		float t = (aspect - 0.46f) / 0.29f;
		float fov = fovRangeCurve.Evaluate (t);
		cam.fieldOfView = Mathf.Clamp (fov, fovRange.x, fovRange.y); 
	}

	private void Update () {
		Adjust ();
	}
}
