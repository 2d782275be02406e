/*
 * Holds only a page number, with no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class PagePip : MonoBehaviour {

	public int page;
}
