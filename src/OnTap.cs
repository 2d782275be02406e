/*
 * Invokes the onTap event when this object's collider is clicked.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnTap : MonoBehaviour {

	public UnityEvent onTap;

    void OnMouseDown() {
        onTap.Invoke();
    }
}
