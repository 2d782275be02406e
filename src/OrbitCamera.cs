using UnityEngine;

/// <summary>
/// Camera component that DragDetector flags while a drag past its threshold is in progress.
/// </summary>
public class OrbitCamera : MonoBehaviour {
	public bool dragging;
}
