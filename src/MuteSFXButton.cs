/*
 * Forwards a tap to AudioManager.instance.ToggleMute when an instance exists.
 */
using UnityEngine;

public class MuteSFXButton : MonoBehaviour {
	public void Button_OnTap () {
		if (AudioManager.instance != null) {
			AudioManager.instance.ToggleMute ();
		}
	}
}
