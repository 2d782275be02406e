using UnityEngine;

/// <summary>
/// Holds world rotation fixed regardless of parent; in local mode only the local z turn is kept.
/// </summary>
public class KeepRotation : MonoBehaviour {

    public bool useLocal;
    Quaternion originalRotation;

	// Use this for initialization
	void Start () {
        originalRotation = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
        if (useLocal) {
            transform.rotation = originalRotation;
            transform.localEulerAngles = new Vector3( 0, 0, transform.localEulerAngles.z );
        } else {
            transform.rotation = Quaternion.identity;
        }
	}
}
