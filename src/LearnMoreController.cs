/*
 * Shows and hides a learn-more menu by playing named Animator states, and opens single info panels
 * over a faded background. The first show in a run starts location services. When
 * controlSSAButtons is set, showing hides the main button and main-menu ads, and hiding brings
 * them back. Following a link stores a flag in PlayerPrefs keyed by CurrentSkiller.GetSkid() and
 * asks for badges to be granted.
 */
using UnityEngine;
using Calnoro.Net;
using Calnoro.SkillArcade;

public class LearnMoreController : MonoBehaviour {

    public Animator             animator;

    public bool                 controlSSAButtons;

    public TweenAlpha           bgFadeTween;
    public SlidingPanelTween    carpenterWindow;
    public SlidingPanelTween    masonWindow;
    public SlidingPanelTween    operatorWindow;
	public SlidingPanelTween    tradesWindow;
	public SlidingPanelTween    laborerWindow;
	public SlidingPanelTween    ironworkerWindow;
	public SlidingPanelTween    naomiWindow;

    // Use this for initialization
    void Start () {
        // Forced into the hidden state at start, so the menu stays out of view until shown.
        animator.Play("LearnMoreMenuHidden");
    }

    public void ShowLearnMore () {

        if (!GlobalData.sawLocationWindowAlready) {
            LocationService.instance.StartLocationServices();
            GlobalData.sawLocationWindowAlready = true;
        }

        animator.Play("LearnMoreMenuReshow");

        if (controlSSAButtons) {
            SkillArcadeUIManager.instance.HideMainButton();
            DynamicAdManager.instance.HideMainMenuAds();
        }
    }

    public void HideLearnMorePanel () {
        animator.Play("LearnMoreMenuHide");

        if (controlSSAButtons) {
            SkillArcadeUIManager.instance.ShowMainButton();
            DynamicAdManager.instance.ShowMainMenuAds(0.25f);
        }

    }

    public void ExploredLink (string linkName) {
        // The key joins the skid, the literal ExploredLink and the link name. For example,
        // linkName Mason gives <skid>ExploredLinkMason. The stored value is always 1.
        PlayerPrefs.SetInt(CurrentSkiller.GetSkid() + "ExploredLink" + linkName, 1);
        BadgeGranter.GrantBadges();
    }

    public void ShowCarpenterWindow () {
        bgFadeTween.PlayForward();
        carpenterWindow.ShowPanel();
    }
    public void ShowMasonWindow () {
        bgFadeTween.PlayForward();
        masonWindow.ShowPanel();
    }
    public void ShowOperatorWindow () {
        bgFadeTween.PlayForward();
        operatorWindow.ShowPanel();
    }
    public void ShowTradesWindow () {
        bgFadeTween.PlayForward();
        tradesWindow.ShowPanel();
    }
    public void ShowLaborerWindow () {
        bgFadeTween.PlayForward();
        laborerWindow.ShowPanel();
    }
    public void ShowIronworkerWindow () {
        bgFadeTween.PlayForward();
        ironworkerWindow.ShowPanel();
    }
    public void ShowNaomiWindow () {
        bgFadeTween.PlayForward();
        naomiWindow.ShowPanel();
    }
}
