/*
 * Shows a group's blueprint objects only while the group sits within 0.3 units horizontally of its
 * great-grandparent, checked every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelGroup : MonoBehaviour {

    public List<GameObject>     blueprintObjects;

    bool                        isOn;
    public bool                 trackdata;

    public void ToggleBlueprints (bool on) {
        // The first object's state stands for the whole list, so the list must not be empty.
        if ((on) && (blueprintObjects[0].activeInHierarchy)) {
            return;
        }
        if ((!on) && (!blueprintObjects[0].activeInHierarchy)) {
            return;
        }
        for (int i = 0; i < blueprintObjects.Count; i++) {
            blueprintObjects[i].SetActive( on );
        }
        isOn = on;
    }

    void Update () {
        // For example, 0.2 units apart turns them on, and 0.3 or more turns them off.
        ToggleBlueprints( Mathf.Abs(transform.parent.parent.parent.position.x - transform.position.x) < 0.3f );
    }
}
