/*
 * Stores a level as an asset: its name, tip, grid size, target cells and final-state key.
 * numBlocksFilled counts the true cells in targetGrid.
 */
using UnityEngine;

public class TargetStateDataObject : ScriptableObject
{
    public string levelName;
    public string levelTip;

    public int width;
    public int height;

    public bool[] targetGrid;
    public int[] finalStateKey;

    public int numBlocksFilled()
    {
        int num = 0;
        foreach (bool t in targetGrid)
        {
            if (t)
            {
                num++;
            }
        }
        return num;
    }
}
