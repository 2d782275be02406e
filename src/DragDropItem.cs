/*
 * Lets a player drag a block group off its slot, tap it to rotate, and drop it, reporting drag
 * frames and drops through delegates. With leaveCloneBehind set, the first drag frame leaves a
 * copy in place and detaches this object to follow the pointer. After any drag frame it ignores
 * taps, and Update eases its scale toward clonedFinalScale. Taps also rotate a linked mirror
 * object the opposite way.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragDropItem : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {

	public delegate void PointerEventDelegate ();

	public bool							leaveCloneBehind;
	bool								isClone;
	public PointerEventDelegate 		onDrag;
	public PointerEventDelegate 		onDrop;
	public PointerEventDelegate 		nonClickInteraction;

	public bool 						draggable;
	public Transform					handle;

	Collider 							colliderComponent;

	float 								currentLerpTime;
	float 								lerpTime = 0.25f;
	Vector3 							startScale;
	public Vector3						clonedFinalScale;
	Transform 							originalParent;
	public Transform					blockFieldTransform;

	// sometimes these levels require to objects to be moving correctly, this helps track their identical orientations
	public GameObject 					mirrorVersion;

	void Awake () {
		colliderComponent = GetComponent<Collider>();
		// Requires an object named BlockField; its z sets the plane the dragged item moves on.
		blockFieldTransform = GameObject.Find("BlockField").transform;
	}

	/// <summary>
	/// drag v2.0
	/// </summary>
	public void OnBeginDrag (PointerEventData eventData) {
		if (!draggable) {
			return;
		}
	}

	/// <summary>
	/// drag v2.0
	/// </summary>
	public void OnDrag (PointerEventData eventData) {
		nonClickInteraction();
		if (!draggable || !BlockField.interactiveActive){
			return;
		}

		float rotation 		= transform.rotation.eulerAngles.z;

		// toggling
		if (leaveCloneBehind) {
			originalParent = transform.parent;
			// Copied before leaveCloneBehind is cleared, so the copy left in place keeps it set
			// and can be dragged out later.
			GameObject clone = Instantiate( this.gameObject, transform.position, transform.rotation );
			clone.name = this.gameObject.name;
			clone.transform.parent = originalParent;
			clone.transform.localScale = Vector3.one;
			if (mirrorVersion != null) {
				// The mirror pairing moves to the copy that stays.
				mirrorVersion.GetComponent<DragDropItem>().mirrorVersion = clone;
			}

			startScale = transform.localScale;
			currentLerpTime = 0;
		}
		transform.parent = null;
		leaveCloneBehind = false;
		isClone = true;
		mirrorVersion = null;

		// Screen depth of a point at this item's x and y on the field's z. It is used below so the
		// item lands under the pointer on that plane, then it is lifted by its collider height.
		float planeToCameraDistance = Camera.main.WorldToScreenPoint(new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, blockFieldTransform.position.z)).z;
		transform.position = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, planeToCameraDistance));
		transform.position = transform.position + new Vector3(0f, colliderComponent.bounds.size.y, 0f);
		transform.eulerAngles = new Vector3(0f, 0f, rotation);

		onDrag();
	}

	/// <summary>
	/// drag v2.0
	/// 
	/// Note: toggling
	/// </summary>
	public void OnEndDrag (PointerEventData eventData) {
		if (!draggable || !BlockField.interactiveActive){
			return;
		}

		currentLerpTime = lerpTime;
		transform.localScale = Vector3.one;
		onDrop();
	}

	public void OnPointerClick (PointerEventData eventData) {
		if (!isClone && BlockField.interactiveActive) {
			if (AudioManager.instance != null) {
				AudioManager.instance.PlayRotateSound();
			}
			GetComponent<BlockGroup>().RotateBlockGroupClockwise();
			if (mirrorVersion != null) {
				// Counterclockwise keeps the mirror a mirror image.
				mirrorVersion.GetComponent<BlockGroup>().RotateBlockGroupCounterClockwise();
			}
		}
	}

	public void OnPointerDown (PointerEventData eventData) {
	}

	public void OnPointerUp (PointerEventData eventData) {
	}

	void Update () {
		// "fix" the scaling
		if (isClone) {
			// Smoothstep easing over lerpTime seconds: at 0.0625 s, t = 0.25 becomes 0.0625 × 2.5
			// = 0.156.
			if (transform.localScale.x < 1) {
				currentLerpTime += Time.deltaTime ;
				if (currentLerpTime > lerpTime) {
					currentLerpTime = lerpTime;
					transform.localScale = Vector3.one;
				} else {
					float t = currentLerpTime / lerpTime;
					t = t * t * (3f - 2f*t);
					transform.localScale = Vector3.Lerp(startScale, clonedFinalScale, t);
				}
			}	
		}
	}
}
