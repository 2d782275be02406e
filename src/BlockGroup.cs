/*
 * Manages one draggable piece made of child Block objects on a BlockField grid. Awake runs Spawn
 * to cache the children and their tagged visuals, and Start wires the DragDropItem callbacks.
 * While dragging, the piece highlights the cells its children would occupy; OnDrop then either
 * destroys it or registers it with the field and snaps it to cell centres. The field can then move
 * it down with FallOne calls, which write the children's cells into the shared fieldGrid as
 * unplaced, and OnFallEnd snaps the piece and marks those cells placed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlockGroup : MonoBehaviour
{
    public BlockField parentBlockField;

    //Visuals
    public List<GameObject> blueprintVisuals;
    public List<GameObject> builtVisuals;

    //State
    private bool built = false;

    //Cached block arrays
    private Block[] childBlocks;

    private Vector2Int gridPos;

    private Vector2Int[] childGridPositions;

    //Positions
    private Vector3 offsetFromChildrenInWorldSpace = new Vector3();
    private Vector3 childPosOffset;

    private Collider dragCollider = null;

    public bool isSelected = false;

    private Color originalHighlightColor = new Color();
    private Color selectedColor = new Color();

    public Light gridLight;

    //FX
    public ParticleSystem buildParticles;
    public ParticleSystem destroyParticles;

    // Fall
    private bool isFalling = true;
    private float frameDistLeftToFall = -1; // This variable is initialized the first time it is needed within the Update call and resets after Update completes
    // This creates a smooth FallOne sequence where the first address a cumulative fall dist over multiple frames

    void Awake()
    {
        // Spawn must run before Start, which reads childBlocks[0] to compute the offset.
        Spawn();
        dragCollider = GetComponent<Collider>();
        gridLight = GetComponentInChildren<Light>();
    }

    void Start()
    {
        GetComponent<DragDropItem>().onDrag = OnDrag;
        GetComponent<DragDropItem>().onDrop = OnDrop;
        // Clears only the isSelected flag; material colours set by SelectGroup stay until
        // UnselectGroup runs.
        GetComponent<DragDropItem>().nonClickInteraction = () =>
        {
            isSelected = false;
        };
        gridLight.enabled = false;
        offsetFromChildrenInWorldSpace = transform.position - childBlocks[0].transform.position;
    }

    void Update()
    {
        // Resets the per-frame fall budget so that the first FallOne call in the next frame
        // recomputes it from that frame's deltaTime.
        frameDistLeftToFall = -1;

        // Ensure angle snaps to 90 degree increments each frame
        Vector3 oldEulerAngle = transform.localEulerAngles;
        // Mathf.Round rounds each Euler component to the nearest whole degree, so drift such as
        // 89.9997 after Rotate becomes 90.
        transform.localEulerAngles = new Vector3(Mathf.Round(oldEulerAngle.x), Mathf.Round(oldEulerAngle.y), Mathf.Round(oldEulerAngle.z));
    }
    public void OnDrag()
    {
        gridLight.enabled = true;
        // An invalid position clears any earlier highlight and skips recomputing cells, so
        // childGridPositions keeps its last valid values.
        if (!GroupInValidPos())
        {
            parentBlockField.ClearHighlightedSpaces();
            return;
        }
        for (int i = 0; i < childBlocks.Length; i++)
        {
            childBlocks[i].worldGridPos = parentBlockField.GridPositionFromWorld(childBlocks[i].transform.position);
            childGridPositions[i] = childBlocks[i].worldGridPos;
        }
        parentBlockField.HighlightGroupPosition(childGridPositions);
    }

    public void OnDrop()
    {
        gridLight.enabled = false;
        if(!GroupInValidPos())
        {
            Destroy(gameObject);
            return;
        }
        dragCollider.enabled = false;
        parentBlockField.ClearHighlightedSpaces();
        parentBlockField.AddGroupToGrid(this);
        GetComponent<DragDropItem>().draggable = false;
        SnapToGrid();
        if(AudioManager.instance != null)
        {
            AudioManager.instance.PlayBuildSound();
        }
    }

    void SnapToGrid()
    {
        // Child 0 is recorded before snapping, and the parent is then shifted by the same x and y
        // that child 0 moved, with z unchanged. For example, if child 0 snaps from x 2.3 to 2.0,
        // the offset is 0.3 and the parent moves from 5.3 to 5.0.
        Vector3 posBefore = childBlocks[0].transform.position;
        for(int i=0; i<childBlocks.Length; i++)
        {
            childBlocks[i].worldGridPos = parentBlockField.GridPositionFromWorld(childBlocks[i].transform.position);
            childBlocks[i].transform.position = parentBlockField.WorldPosFromGrid(childBlocks[i].worldGridPos);
            childGridPositions[i] = childBlocks[i].worldGridPos;
        }
        Vector3 posAfter = childBlocks[0].transform.position;
        offsetFromChildrenInWorldSpace = posBefore - posAfter;
        transform.position -= new Vector3(offsetFromChildrenInWorldSpace.x, offsetFromChildrenInWorldSpace.y, 0);

        for (int i = 0; i < childBlocks.Length; i++)
        {
            childBlocks[i].ResetRelativePosition();
        }
    }

    public void Spawn()
    {
        GetComponent<DragDropItem>().draggable = true;
        // At least one Block is required, since childBlocks[0] is read below.
        childBlocks = transform.GetComponentsInChildren<Block>();
        parentBlockField = FindObjectOfType<BlockField>();
        childGridPositions = new Vector2Int[childBlocks.Length];
        childPosOffset = transform.position - childBlocks[0].transform.position;

        // Set up child blocks visuals
        blueprintVisuals = new List<GameObject>();
        builtVisuals = new List<GameObject>();
        // Passing true includes inactive objects, which is needed because SetVisualsState
        // deactivates one of the two visual sets.
        Transform[] childTransforms = GetComponentsInChildren<Transform>(true);
        foreach (Transform trans in childTransforms)
        {
            if (trans.tag == "BuiltVisObject")
            {
                builtVisuals.Add(trans.gameObject);
            }
            if (trans.tag == "BlueprintVisObject")
            {
                blueprintVisuals.Add(trans.gameObject);
            }
        }
        // Requires at least one BuiltVisObject child; its colour is stored so UnselectGroup can
        // restore it.
        originalHighlightColor = builtVisuals[0].GetComponent<Renderer>().material.color;
        selectedColor = Color.white;
        SetVisualsState(false);
    }

    public float FallOne()
    {
        isFalling = true;
        // If per frame fallspeed isn't cached, calculate it
        if (frameDistLeftToFall == -1)
        {
            frameDistLeftToFall = BlockField.blockFallSpeed * Time.deltaTime;
        }

        // Initialize falldist components for determining block group's individual fall distance 
        // as the distance a block falls is always determined by the distance to the next block (or empty) space below it
        float dynamicFallDist = -frameDistLeftToFall;
        // Each call steps at most one cell. fallDist is the world y gap between child 0's cell and
        // the cell below, and Mathf.Max keeps whichever step is nearer zero. For example, with
        // blockFallSpeed 10 and deltaTime 0.05 the budget is 0.5; with a gap of -1 the group moves
        // -0.5 and 0 is left. With a budget of 1.5 it moves -1 and returns 0.5.
        float currentBlockPosY = parentBlockField.WorldPosFromGrid(childBlocks[0].worldGridPos).y;
        float threshold = parentBlockField.WorldPosFromGrid(childBlocks[0].worldGridPos - new Vector2Int(0, 1)).y;
        float fallDist = threshold - currentBlockPosY;
        float fallDelta = Mathf.Max(dynamicFallDist, fallDist);
        transform.position += new Vector3(0, fallDelta, 0);

        // Updates current calculated frameDist for use
        frameDistLeftToFall += fallDelta;
        frameDistLeftToFall = Mathf.Max(0, frameDistLeftToFall);
        for (int i = 0; i < childBlocks.Length; i++)
        {
            childBlocks[i].worldGridPos = parentBlockField.GridPositionFromWorld(childBlocks[i].transform.position);
            childGridPositions[i] = childBlocks[i].worldGridPos;
        }
        UpdateBlockField(false);
        return frameDistLeftToFall;
    }

    public void OnFallEnd()
    {
        SetVisualsState(true);
        // isFalling makes the settle steps run once after each run of FallOne calls. Because it
        // starts true, a piece that never fell still settles on its first call.
        if (isFalling)
        {
            isFalling = false;
            parentBlockField.ClearHighlightedSpaces();
            SnapToGrid();
            UpdateBlockField(true);
            parentBlockField.OnBlocksSettled();
        }
    }

    public void RotateBlockGroupCounterClockwise()
    {
        transform.Rotate(0f, 0f, 90f);
        offsetFromChildrenInWorldSpace = transform.position - childBlocks[0].transform.position;
    }

    public void RotateBlockGroupClockwise()
    {
        transform.Rotate(0f, 0f, -90f);
        offsetFromChildrenInWorldSpace = transform.position - childBlocks[0].transform.position;
    }

    private bool GroupInValidPos()
    {
        for (int i = 0; i < childBlocks.Length; i++)
        {
            Vector2Int testPos = parentBlockField.GridPositionFromWorld(childBlocks[i].transform.position);
            // The range check comes first so fieldGrid is never indexed outside the grid. A group
            // with no children counts as valid.
            if (!parentBlockField.CheckPosWithinGrid(testPos))
            {
                return false;
            }
            else if (parentBlockField.fieldGrid[testPos.x, testPos.y].transform != null)
            {
                return false;
            }
        }
        return true;
    }

    private void UpdateBlockField(bool placed)
    {
        // Clears any previous references
        for (int y = 0; y < parentBlockField.height; y++)
        {
            for (int x = 0; x < parentBlockField.width; x++)
            {
                // Only cells whose block is a direct child of this group are reset, so other
                // groups' entries survive and the cells this group has left are emptied before the
                // new ones are written.
                if (parentBlockField.fieldGrid[x, y].transform != null && parentBlockField.fieldGrid[x, y].transform.parent == transform)
                {
                    parentBlockField.fieldGrid[x, y] = new BlockField.BlockFieldItem();
                }
            }
        }
        foreach (Block block in childBlocks)
        {
            Vector2Int blockGridPos = block.worldGridPos;
            // Every child's worldGridPos must lie inside the grid, because the array is indexed
            // directly.
            parentBlockField.fieldGrid[blockGridPos.x, blockGridPos.y].transform = block.transform;
            parentBlockField.fieldGrid[blockGridPos.x, blockGridPos.y].placed = placed;
        }
    }

    public void DestroyGroup()
    {
        // Clears any previous references
        for (int y = 0; y < parentBlockField.height; y++)
        {
            for (int x = 0; x < parentBlockField.width; x++)
            {
                if (parentBlockField.fieldGrid[x, y].transform != null && parentBlockField.fieldGrid[x, y].transform.parent == transform)
                {
                    parentBlockField.fieldGrid[x, y] = new BlockField.BlockFieldItem();
                }
            }
        }
        parentBlockField.RemoveGroupFromGrid(this);
        Destroy(gameObject);
    }

    public void SetVisualsState(bool built)
    {
        // The two lists are paired by index, so blueprintVisuals needs at least as many entries as
        // builtVisuals.
        for (int i = 0; i < builtVisuals.Count; i++)
        {
            builtVisuals[i].SetActive(built);
            blueprintVisuals[i].SetActive(!built);
        }
    }

    public void SelectGroup()
    {
        isSelected = true;
        for (int i = 0; i < builtVisuals.Count; i++)
        {
            builtVisuals[i].GetComponent<Renderer>().material.color = selectedColor;
        }
    }

    public void UnselectGroup()
    {
        isSelected = false;
        for (int i = 0; i < builtVisuals.Count; i++)
        {
            builtVisuals[i].GetComponent<Renderer>().material.color = originalHighlightColor;
        }
    }

    public bool ContainsGridPoint(Vector2 point)
    {
        foreach (Vector2Int pos in childGridPositions)
        {
            // A point counts as inside when it is within 0.1 of a child cell. For example, (3.05,
            // 2) matches (3, 2) but (3.5, 2) does not.
            if (Vector2.Distance(pos, point) <= 0.1)
            {
                return true;
            }
        }
        return false;
    }

    public Vector2Int[] ChildGridPositions()
    {
        // Returns the cached array itself, so any change the caller makes alters this group's
        // stored positions.
        return childGridPositions;
    }


}
