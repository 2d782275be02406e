/*
 * Slides a panel on and off screen along x with its TweenPosition, using the from and to x values
 * cached in Start. ShowPanel plays from the original start to the original end; HidePanel, only
 * when shown, plays from that end to the negated start, so the panel leaves on the far side. When
 * controlSSAButtons is set, showing hides the main button and ads and hiding shows them again.
 */
using UnityEngine;

public class SlidingPanelTween : MonoBehaviour {

    public TweenPosition tween;
    float originalToX;
    float originalFromX;
    public bool inCenter = false;
    public bool isTweening;

    public bool controlSSAButtons;

    // Use this for initialization
    void Start () {
        tween = GetComponent<TweenPosition>();
        originalFromX = tween.from.x;
        originalToX = tween.to.x;
    }
	
	// Update is called once per frame
	void Update () {
        isTweening = tween.enabled;
	}

    public void ShowPanel() {
        tween.from = new Vector3(originalFromX, 0);
        tween.to = new Vector3(originalToX, 0);
        tween.PlayForward_FromBeginning();
        inCenter = true;

        if (controlSSAButtons) {
            Calnoro.SkillArcade.SkillArcadeUIManager.instance.HideMainButton();                
            Calnoro.SkillArcade.DynamicAdManager.instance.HideMainMenuAds();
        }
    }

    public void HidePanel() {
        if (!inCenter) return;
        inCenter = false;

        // Example: with from -800 and to 0, show slides -800 to 0 and hide slides 0 to 800.
        tween.to = new Vector3(-originalFromX, 0);
        tween.from = new Vector3(originalToX, 0);
        tween.PlayForward_FromBeginning();

        if (controlSSAButtons) {
            Calnoro.SkillArcade.SkillArcadeUIManager.instance.ShowMainButton();
            Calnoro.SkillArcade.DynamicAdManager.instance.ShowMainMenuAds(0.5f, false);
        }
    }

    public void ResetToSide() {
        tween.from = new Vector3(originalFromX, 0);
        tween.to = new Vector3(originalToX, 0);
        tween.ResetToBeginning();
        inCenter = false;
    }

    public void Toggle() {
        if (inCenter) {
            HidePanel();
        } else {
            ShowPanel();
        }
    }
}
