/*
 * Keeps the level list's horizontal scroll position across sessions. Update copies the
 * ScrollRect's normalized position into a static field each frame. That field is written to
 * PlayerPrefs on pause, quit or SaveScrollPos, and ResetScroll reads it back into the ScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;

public class RememberScrollPosition : MonoBehaviour {

	private ScrollRect sr;
	private static float scrollPos;

	private void Start () {
		sr = GetComponent<ScrollRect> ();
	}

	public void ResetScroll () {
		if (sr == null) sr = GetComponent<ScrollRect>();
		scrollPos = PlayerPrefs.GetFloat ("LevelScrollPos", 0f);
		Debug.Log (scrollPos);
		sr.horizontalNormalizedPosition = scrollPos;
	}

	public void SaveScrollPos () {
		PlayerPrefs.SetFloat ("LevelScrollPos", scrollPos);
	}

	private void Update () {
		scrollPos = sr.horizontalNormalizedPosition;
	}

	void OnApplicationPause(bool pause) {
		PlayerPrefs.SetFloat ("LevelScrollPos", scrollPos);
	}

	void OnApplicationQuit () {
		PlayerPrefs.SetFloat ("LevelScrollPos", scrollPos);
	}
}
