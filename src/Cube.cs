/*
 * Holds one cell's coordinates and flattened index inside a generated blank, and toggles its
 * selection overlay and removed state.
 */
using UnityEngine;

public class Cube : MonoBehaviour
{
    public int x;
    public int y;
    public int z;

    public int myIndex;

    public bool isSelected;

    public bool isRemoved = false;

    public Texture selectedTexture;
    public Texture normalTexture;

    public Renderer selectRen;

    public Renderer blockRen;


    // Start is called before the first frame update
    void Start()
    {
        Unselect();
    }

    public void Select()
    {
        isSelected = true;
        if(selectRen != null)
        {
            selectRen.enabled = true;
        }
        
    }

    public void Unselect()
    {
        isSelected = false;
        if (selectRen != null)
        {
            selectRen.enabled = false;
        }
    }

    /// <summary>
    /// Unlike Select and Unselect, this method requires selectRen and blockRen to be set and a
    /// Collider to be present.
    /// </summary>
    public void Remove()
    {
        isRemoved = true;
        GetComponent<Collider>().enabled = false;
        blockRen.enabled = false;
        selectRen.enabled = false;
    }

}
