/*
 * Each frame, lets the sibling CanvasGroup take input and block raycasts only while its alpha is
 * at least alphaCutoff, so faded elements can't be clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableWhileInvisible : MonoBehaviour
{
    private CanvasGroup mCanvas;
    [Tooltip("How visible the element should be to be interactable")]
    public float alphaCutoff = 0.01f;

    // Use this for initialization
    void Start()
    {
        mCanvas = GetComponent<CanvasGroup>();
    }

    // Update is called once per frame
    void Update()
    {
        // With no CanvasGroup found once in Start, Update does nothing.
        if (mCanvas != null)
        {
            mCanvas.interactable = (mCanvas.alpha >= alphaCutoff);
            mCanvas.blocksRaycasts = (mCanvas.alpha >= alphaCutoff);
        }
    }
}
