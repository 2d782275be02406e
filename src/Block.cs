/*
 * Records a block's starting local position so ResetRelativePosition can restore it, and each
 * frame rounds its local Euler angles to whole degrees.
 */
using UnityEngine;

public class Block : MonoBehaviour {
	public Vector2 relativeLocalPos;
	public Vector2Int worldGridPos;

	private void Start () {
		relativeLocalPos = new Vector2(transform.localPosition.x, transform.localPosition.y);
	}
	public void ResetRelativePosition () {
		transform.localPosition = relativeLocalPos;
	}

	private void Update () {
		// Qaternions sometimes have imperfect floats, round the angles when updating
		Vector3 angles = transform.localEulerAngles;
		transform.localEulerAngles = new Vector3 (Mathf.Round (angles.x), Mathf.Round (angles.y), Mathf.Round (angles.z));
	}
}
