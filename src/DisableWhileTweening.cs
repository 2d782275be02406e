/*
 * Each frame, turns off interaction on the sibling Button, or failing that the CanvasGroup, for as
 * long as the assigned tweener is active and enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableWhileTweening : MonoBehaviour
{
    private Button mButton;
    private CanvasGroup mCanvas;
    public UITweener tweener;

    // Use this for initialization
    void Start()
    {
        mButton = GetComponent<Button>();
        mCanvas = GetComponent<CanvasGroup>();
    }

    // Update is called once per frame
    void Update()
    {
        // The Button wins: the CanvasGroup is set only when Start found no Button, and tweener
        // must be assigned for either branch.
        if (mButton != null)
        {
            mButton.interactable = !tweener.isActiveAndEnabled;
        }
        else if (mCanvas != null)
        {
            mCanvas.interactable = !tweener.isActiveAndEnabled;
        }
    }
}
