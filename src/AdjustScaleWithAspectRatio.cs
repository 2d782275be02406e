using UnityEngine;

/// <summary>
/// Scales its object down on screens narrower than referenceAspect (width over height), in
/// proportion to how much narrower they are.
/// </summary>
public class AdjustScaleWithAspectRatio : MonoBehaviour {
	public float referenceAspect = 0.5625f;

	private Vector3 originalScale;
	private bool scaleRead;

	public void AdjustScale () {
		if (!scaleRead) {
			originalScale = transform.localScale;
			scaleRead = true;
		}

		float aspect = CanvasHelper.GetMainGameViewSize ().x / CanvasHelper.GetMainGameViewSize ().y;
		transform.localScale = originalScale * Mathf.Min (1f, aspect / referenceAspect);
	}
}
