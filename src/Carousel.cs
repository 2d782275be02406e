using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays out carouselItems side by side, slides them so activePage sits at the origin, and turns
/// drags, flicks, arrows and pip taps into page changes. Init must run before Update relies on
/// wide, levelGroups and pagePips.
/// </summary>
public class Carousel : MonoBehaviour
{
	public GameObject carouselArea;
	public bool interactionActive;

	public List<RectTransform> carouselItems;

	// Item position calculation
	private float wide;

	// Mouse input tracking
	private float mousePositionStartX;
	private float mousePositionEndX;
	private float dragAmount;
	private float dragSpeedOffset;

	// Location of screen
	private float screenPosition;
	private float lastScreenPosition;


	// Screen to move to
	private float lerpTimer;
	private float lerpTo;
	public float lerpTime;

	// For the current focus;
	public int activePage;
	private int targetPage;

	// Minimum drag amount to trigger a page switch
	public int swipeThreshold;

	// Can Swipe
	private bool canSwipe;
	private bool childrenDisabled;

	public int childDisableThreshold = 30; // The amount the player must drag the carousel before disabling children (for dragging over plants)
	public int spaceBetweenProfileImages = 30;

	
	// Center scale
	public Vector3 centerScale;
	public Vector3 unselectedScale;

	// Multiplier for drag speed
	public float speedMultiplier = 0.2f;



	// Minimum and Maximum touch point on the Y axis to trigger the carousel;
	public Vector2 swipeAreaOnYAxis;

	// UI Values
	public Transform pagePipsLineBG;
	public Transform pagePipsLine;
	public GameObject pagePipPrefab;
	public GameObject pagePipBGPrefab;
	public int pagesPerPip;

	public List<LevelGroup> levelGroups = new List<LevelGroup>();

	public List<GameObject> pagePips = new List<GameObject>();


	void Start()
	{
		interactionActive = true;

		// Screen area for a swipe to trigger
		swipeThreshold = Mathf.FloorToInt(Screen.width * 0.2f);

		// Only touch 0 is read, so extra fingers are switched off to keep that touch the one being
		// tracked.
		Input.multiTouchEnabled = false;
	}

	/// <summary>
	/// Delayed Start // Initialization
	/// </summary>
	public void Init()
	{
		// Only tested upscaling from 1920x1080 Results may vary with resolution changes
		wide = carouselItems[0].rect.width;

		// Setup first Pip
		pagePips.Add(Instantiate(pagePipBGPrefab, pagePipsLine));
		pagePips[0].GetComponent<Button>().onClick.AddListener(() => Pip_OnTap(pagePips[0]));
		pagePips[0].GetComponent<PagePip>().page = 0;

		// Set screen positions of profile images
		for (int i = 1; i < carouselItems.Count; i++)
		{
			carouselItems[i].anchoredPosition = new Vector2((wide + spaceBetweenProfileImages) * i, 0);

			// One pip every pagesPerPip pages, each jumping to the first page of its group; with 7
			// items and pagesPerPip 3, pips point at pages 0, 3 and 6. pagesPerPip must not be
			// zero.
			if (i % pagesPerPip == 0)
			{
				pagePips.Add(Instantiate(pagePipBGPrefab, pagePipsLine));
				// The listener runs later, so it captures this fixed index rather than reading
				// pagePips.Count at tap time.
				int pipRef = pagePips.Count - 1;
				pagePips[pipRef].GetComponent<Button>().onClick.AddListener(() => Pip_OnTap(pagePips[pipRef]));
				pagePips[pipRef].GetComponent<PagePip>().page = i;
			}

		}

		lerpTimer = 0;

		// Add LevelGroup components to a list for iteration
		for (var i = 0; i < carouselItems.Count; i++)
		{
			levelGroups.Add(carouselItems[i].GetComponent<LevelGroup>());
		}
		// This must run after levelGroups is filled; before that the range check makes it do
		// nothing.
		UpdateActivePage(0);
	}

	/// <summary>
	/// On tapping one of the pips
	/// </summary>
	/// <param name="sender"></param>
	public void Pip_OnTap(GameObject sender)
	{
		// Taps are ignored while the current drag has reached the swipe threshold, so a long drag
		// that ends on a button does not also trigger it.
		if (Mathf.Abs(dragAmount) >= swipeThreshold)
			return;

		int pipIndex = sender.GetComponent<PagePip>().page;
		activePage = pipIndex;
		lerpTimer = 0f;
		UpdateActivePage(activePage);
	}

	/// <summary>
	/// Decrement Page on tapping left button
	/// </summary>
	public void LeftButton_OnTap()
	{
		if (Mathf.Abs(dragAmount) >= swipeThreshold)
			return;

		// activePage may leave the valid range here; Update clamps it and UpdateActivePage ignores
		// out-of-range pages.
		activePage--;
		lerpTimer = 0f;
		UpdateActivePage(activePage);
	}

	/// <summary>
	/// Increment Page on tapping right button
	/// </summary>
	public void RightButton_OnTap()
	{
		if (Mathf.Abs(dragAmount) >= swipeThreshold)
			return;

		activePage++;
		lerpTimer = 0f;
		UpdateActivePage(activePage);
	}

	/// <summary>
	/// If the cursors position is valid for carousel to activate
	/// </summary>
	/// <param name="cursorPos"></param>
	/// <returns></returns>
	bool CursorPosValid(Vector2 cursorPos)
	{
		// The y limits are fractions of screen height, both exclusive; 0.2 and 0.8 on a 1080 pixel
		// screen accept y between 216 and 864.
		return cursorPos.y > Screen.height * swipeAreaOnYAxis.x && cursorPos.y < Screen.height * swipeAreaOnYAxis.y;
	}

	private void Update()
	{
		if (!interactionActive)
			return;

		// Simple error correction
		if (activePage < 0)
			activePage = 0;
		else if (activePage >= carouselItems.Count)
			activePage = carouselItems.Count - 1;

		// Calculate where the carousel needs to be moved
		lerpTo = -CarouselItemPosition(activePage);

		// Hooky way to manage lerping
		lerpTimer += Time.deltaTime;
		float percentage = lerpTimer / lerpTime;
		// Smoothstep easing: a quarter of the time maps to 0.15625 and half maps to 0.5. Because
		// lastScreenPosition is overwritten each frame, each step eases from the previous frame's
		// position rather than a fixed start.
		percentage = percentage * percentage * (3f - 2f * percentage);
		if (lerpTimer > lerpTime)
		{
			lerpTimer = lerpTime;
		}
		else
		{
			screenPosition = Mathf.Lerp(lastScreenPosition, lerpTo, percentage);
			lastScreenPosition = screenPosition;
		}

		Vector2 cursorPos = GetCursorPosition();

		// When stating a drag
		if (GetCursorPressBegan() && CursorPosValid(cursorPos))
		{
			canSwipe = true;
			dragAmount = 0;
			mousePositionStartX = cursorPos.x;
			mousePositionEndX = cursorPos.x;
		}

		// On dragging the cursor
		if (GetCursorHeld() && CursorPosValid(cursorPos) && canSwipe)
		{

			float previousCursorPos = mousePositionEndX;
			mousePositionEndX = cursorPos.x;
			// Flick speed in pixels per second, scaled by speedMultiplier; 10 pixels in 0.016 s at
			// 0.2 gives 125.
			dragSpeedOffset = (mousePositionEndX - previousCursorPos) * speedMultiplier / Time.deltaTime;

			dragAmount = mousePositionEndX - mousePositionStartX;
			// The drag is measured from the press point and added to the resting position.
			screenPosition = lastScreenPosition + dragAmount;
		}

		// Stop children from taking input when dragging
		if (Mathf.Abs(dragAmount + dragSpeedOffset) > childDisableThreshold)
		{
			childrenDisabled = true;
		}

		// When cursor is released
		if (GetCursorPressEnded())
		{

			// Full swipe
			if (Mathf.Abs(dragAmount + dragSpeedOffset) >= swipeThreshold && canSwipe)
			{
				canSwipe = false;
				// Keeping the released position makes the eased move start where the finger left
				// the carousel.
				lastScreenPosition = screenPosition;
				OnSwipeComplete();
				lerpTimer = 0f;
			}
			else
			{
				// A short drag eases back to the active page from where it was released.
				lastScreenPosition = screenPosition;
				lerpTimer = 0f;
			}
			childrenDisabled = false;
			dragAmount = 0f;
			dragSpeedOffset = 0f;
		}

		// Page scaling calculations
		targetPage = activePage;
		// While the drag is still held past the threshold, the neighbouring page is previewed:
		// scaling, pips and blueprints follow targetPage, and activePage only changes on release.
		// A leftward, negative drag previews the next page.
		if (Mathf.Abs(dragAmount) > swipeThreshold && canSwipe)
		{
			if (dragAmount < 0)
			{
				targetPage++;
				UpdateActivePage(targetPage);
			}
			else
			{
				targetPage--;
				UpdateActivePage(targetPage);
			}
		}

		// Set the pages/ child game objects' scale and block status
		for (int i = 0; i < carouselItems.Count; i++)
		{
			// Page i sits (wide + spacing) * i from screenPosition, and lerpTo is minus the active
			// page's offset; with wide 800 and spacing 30, page 2 is centred when screenPosition
			// reaches -1660.
			carouselItems[i].anchoredPosition = new Vector2(screenPosition + (wide + spaceBetweenProfileImages) * i, 0);

			// Lerping by Time.deltaTime * 5 each frame approaches the target scale without landing
			// on it exactly.
			if (i != targetPage)
			{
				// Scaling
				carouselItems[i].localScale = Vector3.Lerp(carouselItems[i].localScale, unselectedScale, Time.deltaTime * 5);

				// Block Raycasts so pagination buttons arent blocked
				carouselItems[i].GetComponent<CanvasGroup>().blocksRaycasts = false;
			}
			else
			{
				// Upscale
				carouselItems[i].localScale = Vector3.Lerp(carouselItems[i].localScale, centerScale, Time.deltaTime * 5);
				// Only the focused page takes raycasts, and not while a drag has disabled
				// children.
				carouselItems[i].GetComponent<CanvasGroup>().blocksRaycasts = true && childrenDisabled == false;
			}
		}

		// Sets the current on screen pip to be large and other pips to return to default size
		for(int i = 0; i < pagePips.Count; i++)
		{
			// A pip's first child is shown only when targetPage equals that pip's page exactly, so
			// pages between pip starts highlight no pip.
			pagePips[i].transform.GetChild(0).gameObject.SetActive(targetPage == pagePips[i].GetComponent<PagePip>().page);
		}
	}

	/// <summary>
	/// Turn on blueprint for the currently visibile page and disables all others to save performance.
	/// </summary>
	/// <param name="page"></param>
	private void UpdateActivePage(int page)
	{
		// Enables the page and its two neighbours and disables every other group; page 0 keeps
		// only pages 0 and 1 on.
		if (page < 0 || page >= levelGroups.Count)
			return;

		// Keep currently interactable page and nearby pages blueprints active
		levelGroups[page].ToggleBlueprints(true);
		if (page > 0)
			levelGroups[page - 1].ToggleBlueprints(true);
		if (page + 1 < levelGroups.Count)
			levelGroups[page + 1].ToggleBlueprints(true);

		// Disable all context menus and remove blueprints on pages not in focus
		for (int i = 0; i < levelGroups.Count; i++)
		{
			if (i != page && i != page - 1 && i != page + 1)
			{
				levelGroups[i].ToggleBlueprints(false);
			}
		}
	}

	/// <summary>
	/// Calculates the middle position of the screen for paging
	/// </summary>
	/// <param name="i"></param>
	/// <returns></returns>
	float CarouselItemPosition(int i)
	{
		return (wide + spaceBetweenProfileImages) * i;
	}

	/// <summary>
	/// When swiped
	/// </summary>
	private void OnSwipeComplete()
	{
		// Positive means the finger moved right, which goes back a page. activePage is not
		// range-checked here; Update clamps it.
		float newTargetPosition = dragAmount + dragSpeedOffset;

		// decrement page
		if (newTargetPosition > 0)
		{
			activePage--;
		}
		// increment page
		else if (newTargetPosition < 0)
		{
			activePage++;
		}

		lerpTimer = 0;
	}

	/// <summary>
	/// Get target position
	/// </summary>
	/// <returns></returns>
	Vector2 GetCursorPosition()
	{
		if (Input.touchCount > 0)
			return Input.GetTouch(0).position;
		// No touch yields (0,0), but the press and drag checks also require a touch, so this value
		// never starts or moves a drag.
		return Vector2.zero;
	}

	/// <summary>
	/// Helper method for begining a cursor drag
	/// </summary>
	/// <returns></returns>
	bool GetCursorPressBegan()
	{
		return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
	}

	/// <summary>
	/// Helper method for checking when cursor is iniated
	/// </summary>
	/// <returns></returns>
	bool GetCursorHeld()
	{
		return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved;
	}

	/// <summary>
	/// Helper method for checking when cursor is released
	/// </summary>
	/// <returns></returns>
	bool GetCursorPressEnded()
	{
		return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended;
	}
}
