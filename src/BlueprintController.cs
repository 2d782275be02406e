using UnityEngine;

public class BlueprintController : MonoBehaviour
{
    public RectTransform blueprintParent;

    public GameObject[,] planSquares = new GameObject[0,0];
    public GameObject planSquare_Filled;
    public GameObject planSquare_Empty;

    // Modify to reduce seams between filled squares, otherwise rect and page transitions will appear smoother when disabled
    public bool reduceRectangleSeams;

    // Modify to toggle showing empty squares
    public bool showEmpty;

    /// <summary>
    /// Given a limited, flattened bool array of the target puzzle, generates a 2d grid representing the target puzzle's blueprint where all true squares are drawn
    /// </summary>
    public void GenerateBlueprint(bool[] targetGrid, int width, int height)
    {
        // Clean up old drawn squares
        foreach (GameObject obj in planSquares)
        {
            Destroy(obj);
        }

        // Draw blueprint squares
        planSquares = new GameObject[width, height];
        Vector2 portion = new Vector2(1f / width, 1f / height);
        // Rows run top-down so each square's upper neighbour already exists when seams are merged.
        for (int y=height-1;y>=0;y--)
        {
            for (int x=0; x<width; x++)
            {
                // The flat array is column-major: index = y + x*height, e.g. height 4, cell (2,1)
                // is 9.
                bool show = targetGrid[y + x * height];
                if (!show)
                {
                    if (showEmpty)
                    {
                        GameObject plan = Instantiate(planSquare_Empty, blueprintParent);
                        RectTransform trans = plan.GetComponent<RectTransform>();
                        trans.anchorMin = new Vector2(portion.x * x, portion.y * y);
                        trans.anchorMax = new Vector2(portion.x * (x + 1), portion.y * (y + 1));
                        planSquares[x, y] = plan;
                    }
                    continue;
                }

                // Only draw new squares as needed, atm purely vertical rectangles
                GameObject planSquare;
                RectTransform rect;
                GameObject verticalNeighbor = null;

                // If we do have a vertical neighbor
                if (y < height-1 && targetGrid[y + 1 + x * height])
                {
                    // The top row, or a cell under an empty one, always starts a new square.
                    verticalNeighbor = planSquares[x, y + 1];
                }
                // If no existing square or we're allowing seams between larger rectangles, generate new ones
                if (verticalNeighbor == null || !reduceRectangleSeams)
                {
                    planSquare = Instantiate(planSquare_Filled, blueprintParent);
                    rect = planSquare.GetComponent<RectTransform>();
                    rect.anchorMin = new Vector2(portion.x * x, portion.y * y);
                    rect.anchorMax = new Vector2(portion.x * (x + 1), portion.y * (y + 1));
                }
                // If we have an existing square and trying to reduce seams, stretch the existing square downwards
                else
                {
                    // Lowering the neighbour's bottom anchor turns it into one taller rectangle;
                    // the same object fills several cells.
                    planSquare = verticalNeighbor;
                    rect = planSquare.GetComponent<RectTransform>();
                    rect.anchorMin = new Vector2(portion.x * x, portion.y * y);
                }
                planSquares[x, y] = planSquare;
                if (reduceRectangleSeams)
                {
                    // A 1-unit overlap on each side hides the gaps between adjacent squares.
                    rect.offsetMin = new Vector2(-1, -1);
                    rect.offsetMax = new Vector2(1, 1);
                }
            }
        }
    }


}
