using UnityEngine;
using UnityEngine.EventSystems;

public class DragDetector : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public float dragThreshold;
    public float dragAmount;

    private OrbitCamera orbitCamera;

    private Vector2 lastMousePos;
    private float x, y;

    private float aspectRatio;
    
    //Set when the drag stays below the threshold
    public bool canCut;


    // Start is called before the first frame update
    void Start()
    {
        orbitCamera = FindObjectOfType<OrbitCamera>();
        aspectRatio = GetMainGameViewSize().y / GetMainGameViewSize().x;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if(!GameController.cameraActive)
        {
            return;
        }
        dragAmount = 0;
        x = 0;
        y = 0;
    }

    public void OnDrag(PointerEventData data)
    {
        if (!GameController.cameraActive)
        {
            return;
        }
#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS)
        x += Input.touches[0].deltaPosition.x * (5.0f / Screen.width);
        y -= Input.touches[0].deltaPosition.y * (5f * aspectRatio / Screen.height);
#endif
        dragAmount = Mathf.Abs(x) + Mathf.Abs(y);
        if (dragAmount >= dragThreshold)
        {
            orbitCamera.dragging = true;
        }
        canCut = dragAmount < dragThreshold;
    }

    void SetDraggedPosition(PointerEventData data)
    {
        if (!GameController.cameraActive)
        {
            return;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        orbitCamera.dragging = false;
    }

    public static Vector2 GetMainGameViewSize()
    {
        return new Vector2(Screen.width, Screen.height);
    }
}
