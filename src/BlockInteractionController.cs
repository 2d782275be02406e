using UnityEngine;

public class BlockInteractionController : MonoBehaviour
{
    GameObject intialClickedObject;
    private BlockGroup selectedGroup;

    public AudioClip selectSound;
    public AudioClip deselectSound;
    public AudioClip destroySound;

    void Update()
    {
        if(!BlockField.interactiveActive)
        {
            return;
        }
#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS)
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                RaycastHit hit = new RaycastHit();
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    intialClickedObject = hit.transform.gameObject;
                }
            }
        }
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                RaycastHit hit = new RaycastHit();
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    if (hit.transform.tag == "BuiltVisObject" && hit.transform.gameObject == intialClickedObject)
                    {
                        if(hit.transform.gameObject.GetComponentInParent<BlockGroup>().isSelected)
                        {
                            Remove(hit.transform.gameObject.GetComponentInParent<BlockGroup>());
                        }
                        else
                        {
                            if(selectedGroup != null)
                            {
                                selectedGroup.UnselectGroup();
                            }
                            Select(hit.transform.gameObject.GetComponentInParent<BlockGroup>());
                            selectedGroup = hit.transform.gameObject.GetComponentInParent<BlockGroup>();
                            if (AudioManager.instance != null)
                            {
                                AudioManager.instance.PlaySFXClip(selectSound, false);
                            }
                        }
                    }
                    else if(selectedGroup != null)
                    {
                        selectedGroup.UnselectGroup();
                        selectedGroup = null;
                        if (AudioManager.instance != null)
                        {
                            AudioManager.instance.PlaySFXClip(deselectSound, false);
                        }
                    }
                }
                else if (selectedGroup != null)
                {
                    selectedGroup.UnselectGroup();
                    selectedGroup = null;
                    if (AudioManager.instance != null)
                    {
                        AudioManager.instance.PlaySFXClip(deselectSound, false);
                    }
                }
            }
        }
#endif
    }

    public void Select(BlockGroup group)
    {
        group.SelectGroup();
    }

    public void Remove(BlockGroup group)
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlaySFXClip(destroySound, false);
        }
        group.DestroyGroup();
    }
}
