using UnityEngine;
using UnityEngine.EventSystems;

public class AdjustDragThreshold : MonoBehaviour {
	public int dragThreshold;
	public int baseThreshold = 25;
	public int baseDPI = 160;

	private void Start () {
		// Integer division steps the scale. At 320 dpi the threshold is 50, at 479 still 50. Below
		// 160 dpi, or when Screen.dpi reports 0, the base threshold is kept.
		dragThreshold = baseThreshold * Mathf.Max (1, (int)Screen.dpi / baseDPI);
		Debug.LogWarning ("DPI:" + Screen.dpi);
		EventSystem.current.pixelDragThreshold = dragThreshold;
	}
}
