/*
 * Switches a piece between two sets of child objects, its normal and mirrored forms. Start shows
 * only the normal set, and each ToggleFlip plays the mirror sound when an AudioManager exists,
 * then inverts which set is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockFlipper : MonoBehaviour {
	public List<GameObject> normalBlocks;
	public List<GameObject> mirroredBlocks;
	public bool mirrored = false;

	private void Start () {
		mirrored = false;
		for (int i = 0; i < normalBlocks.Count; i++) {
			normalBlocks [i].SetActive (true);
		}
		for (int i = 0; i < mirroredBlocks.Count; i++) {
			mirroredBlocks [i].SetActive (false);
		}
	}

	public void ToggleFlip () {
		if (AudioManager.instance != null) {
			AudioManager.instance.PlayMirrorSound ();
		}
		
		mirrored = !mirrored;

		for (int i = 0; i < normalBlocks.Count; i++) {
			normalBlocks [i].SetActive (!mirrored);
		}
		for (int i = 0; i < mirroredBlocks.Count; i++) {
			mirroredBlocks [i].SetActive (mirrored);
		}
	}
}
