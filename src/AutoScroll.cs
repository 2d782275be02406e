using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The credits roll: ResetScroll puts its ScrollRect back at the top, then it scrolls down a
/// little each frame until it reaches the bottom.
/// </summary>
public class AutoScroll : MonoBehaviour {
	public float scrollSpeed = 0.05f;

	private ScrollRect scrollRect;

	public void ResetScroll () {
		if (scrollRect == null) scrollRect = GetComponent<ScrollRect> ();
		scrollRect.verticalNormalizedPosition = 1f;
	}

	private void Update () {
		if (scrollRect == null) scrollRect = GetComponent<ScrollRect> ();
		scrollRect.verticalNormalizedPosition = Mathf.Max (0f, scrollRect.verticalNormalizedPosition - scrollSpeed * Time.deltaTime);
	}
}
