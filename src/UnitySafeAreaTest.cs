using UnityEngine;

public class UnitySafeAreaTest : MonoBehaviour
{
    public Canvas refCanvas;
    private RectTransform rectTrans;
    public float aspectRatioCutoff = 0.47f;

    [ContextMenu("Adjust Safe Area")]
    public void AdjustSafeArea()
    {
        // Fetched on first use so the menu action works without setup.
        if (rectTrans == null)
        {
            rectTrans = GetComponent<RectTransform>();
        }

        // Width over height, where tall portrait screens give small values, for example 1080x2340
        // gives about 0.46.
        float aspRatio = CanvasHelper.GetMainGameViewSize().x / CanvasHelper.GetMainGameViewSize().y;
        
        // At the cutoff (0.47 unless set) or below, the anchors inset the rect from the bottom and
        // top edges. Otherwise it fills its parent.
        if (aspRatio <= aspectRatioCutoff)
        {
            // Adjust the RectTransform to make it safe if needed.
            Vector2 safeMin = new Vector2(0, 0.0379f);
            Vector2 safeMax = new Vector2(1, 0.9129f);

            rectTrans.anchorMin = safeMin;
            rectTrans.anchorMax = safeMax;
        }
        else
        {
            rectTrans.anchorMin = Vector2.zero;
            rectTrans.anchorMax = Vector2.one;
        }

        // Adjust objects with safe area compatibility 
        var objsWithRatio = GameObject.FindObjectsOfType<AdjustScaleWithAspectRatio>();
        for (int i = 0; i < objsWithRatio.Length; i++)
        {
            objsWithRatio[i].AdjustScale();
        }
    }

    [ContextMenu("Reset Safe Area")]
    public void ResetSafeArea()
    {
        if (rectTrans == null)
        {
            rectTrans = GetComponent<RectTransform>();
        }
        
        rectTrans.anchorMin = Vector2.zero;
        rectTrans.anchorMax = Vector2.one;

        // Adjust objects with safe area compatibility 
        var objsWithRatio = GameObject.FindObjectsOfType<AdjustScaleWithAspectRatio>();
        for (int i = 0; i < objsWithRatio.Length; i++)
        {
            objsWithRatio[i].AdjustScale();
        }
    }

}
