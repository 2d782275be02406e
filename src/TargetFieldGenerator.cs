/*
 * Builds, from the editor context menu, a width-by-height grid of cell positions centred
 * horizontally on this object and rising upward from it, placing a prefab cell at each position
 * under a new parent object. A rebuild first destroys the previous parent and cells. fieldGrid is
 * allocated empty. The gizmos mark only the cells whose fieldGrid slot is non-null, at the stored
 * positions.
 */
using UnityEngine;

public class TargetFieldGenerator : MonoBehaviour
{
    public int width;
    public int height;
    public static float blockFallSpeed = 30;

    public float widthSize;
    public float heightSize;

    public Transform[,] fieldGrid;
    public Vector3[,] fieldPositions;

    public GameObject[,] dropAreaVisualizationObjects;
    public GameObject dropGridCellPrefab;

    public GameObject fieldVisualizationObject;

    [ContextMenu("Create Full Field")]
    private void UpdateField()
    {
        if (fieldVisualizationObject != null)
        {
            // DestroyImmediate rather than Destroy, as the context menu can run this in edit mode,
            // where deferred destruction is not allowed.
            DestroyImmediate(fieldVisualizationObject);
        }
        // Clearing walks the size of the previous build, which the width and height may no longer
        // match.
        if (dropAreaVisualizationObjects != null)
        {
            for (int x = 0; x < dropAreaVisualizationObjects.GetLength(0); x++)
            {
                for (int y = 0; y < dropAreaVisualizationObjects.GetLength(1); y++)
                {
                    if (dropAreaVisualizationObjects[x, y] != null)
                    {
                        DestroyImmediate(dropAreaVisualizationObjects[x, y]);
                    }
                }
            }
            dropAreaVisualizationObjects = null;
        }
        // Fresh arrays drop any earlier fieldGrid contents, so every rebuild starts with an empty
        // grid.
        fieldGrid = new Transform[width, height];
        fieldPositions = new Vector3[width, height];
        dropAreaVisualizationObjects = new GameObject[width, height];

        fieldVisualizationObject = new GameObject("FieldVisObject");
        fieldVisualizationObject.transform.parent = transform;
        fieldVisualizationObject.transform.localPosition = Vector3.zero;

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // With width 4 and widthSize 1, x from 0 to 3 gives offsets -2, -1, 0 and 1, so
                // the row starts half the total width to the left of this object.
                float trueX = x * widthSize - (width * widthSize) / 2;
                float trueY = y * heightSize;
                fieldPositions[x, y] = transform.position + new Vector3(trueX, trueY, 0);
                dropAreaVisualizationObjects[x, y] = Instantiate(dropGridCellPrefab, fieldPositions[x, y], Quaternion.identity);
                dropAreaVisualizationObjects[x, y].transform.SetParent(fieldVisualizationObject.transform);
                // A z scale of 0.1 flattens each cell in depth.
                dropAreaVisualizationObjects[x, y].transform.localScale = new Vector3(1, 1, 0.1f);
            }
        }
    }

    private void OnDrawGizmos()
    {
        // fieldGrid and fieldPositions are created together in UpdateField, so this one check
        // covers both arrays.
        if (fieldPositions == null)
        {
            return;
        }

        // draw field grid if we have one, at the size it was built
        for (int x = 0; x < fieldGrid.GetLength(0); x++)
        {
            for (int y = 0; y < fieldGrid.GetLength(1); y++)
            {
                if (fieldGrid[x, y] != null)
                {
                    Gizmos.DrawSphere(fieldPositions[x, y], 0.2f);
                }
            }
        }

    }
}
