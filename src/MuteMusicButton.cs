/*
 * Forwards a tap to MusicCoordinator.instance.MusicButton_OnClick when an instance exists.
 */
using UnityEngine;

public class MuteMusicButton : MonoBehaviour {
	public void Button_OnTap () {
		if (MusicCoordinator.instance != null) {
			MusicCoordinator.instance.MusicButton_OnClick ();
		}
	}
}
