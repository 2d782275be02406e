/*
 * Builds, from the editor context menu, an n×n×n blank of cube prefabs under a Container child,
 * plus a matching grid of target cubes under a Target child offset 20 units in x. Each cell's
 * prefab depends on how many of its coordinates lie on the outer layer: three for corners, two for
 * edges, one for faces and none for the interior. The rotation depends on which end of each axis
 * the cell touches. Both copies of a cell receive the same coordinates and flattened index, and
 * ExecuteInEditMode lets this run outside play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CubeGenerator : MonoBehaviour
{
    public GameObject generatedBlank;
    public GameObject cubePrefab;
    public GameObject cube_1face_Prefab;
    public GameObject cube_2face_Prefab;
    public GameObject cube_3face_Prefab;
    public GameObject targetCubePrefab;
    
    public int blankSize;

    private float localPosOffset;

    [ContextMenu("Generate New Cube")]
    public void GenerateNewBlank()
    {
        // Zero or negative sizes log a warning and create nothing.
        if(blankSize <= 0)
        {
            Debug.LogWarning("Can't generate nothing");
            return;
        }
        // Each call creates a new root; earlier blanks are left in place, and generatedBlank
        // refers only to the latest one.
        generatedBlank = new GameObject("Blank" + blankSize + "x" + blankSize);
        GameObject container = new GameObject("Container");
        container.transform.SetParent(generatedBlank.transform);
        GameObject target = new GameObject("Target");
        target.transform.SetParent(generatedBlank.transform);
        target.transform.localPosition = new Vector3(20, 0, 0);

        // For a blank of size n along a given axis, the first cube is centered at -(n-1)/2, and each following cube is offset by 1
        localPosOffset = blankSize / 2f - 0.5f;
        // For blankSize 4 the offset is 1.5, so indices 0 to 3 land at -1.5, -0.5, 0.5 and 1.5,
        // centred on the container.
        for(int i =0; i<blankSize; i++)
        {
            for (int j = 0; j < blankSize; j++)
            {
                for (int k = 0; k < blankSize; k++)
                {
                    GameObject cubeToSpawn = cubePrefab;

                    // Each flag is true when that coordinate is on the first or last layer, and
                    // their count gives visfaces. For example, with size 3 the cell (0, 1, 2) has
                    // x and z true, so visfaces is 2.
                    bool x = (i == 0 || i == blankSize - 1);
                    bool y = (j == 0 || j == blankSize - 1);
                    bool z = (k == 0 || k == blankSize - 1);
                    int visfaces = 0;
                    visfaces += x ? 1 : 0;
                    visfaces += y ? 1 : 0;
                    visfaces += z ? 1 : 0;

                    // Index 0 sets the pos flag and index n-1 sets the neg flag for each axis, and
                    // these flags select the rotation below.
                    bool posX = (i == 0);
                    bool negX = (i == blankSize - 1);
                    bool posY = (j == 0);
                    bool negY = (j == blankSize - 1);
                    bool posZ = (k == 0);
                    bool negZ = (k == blankSize - 1);

                    // Interior cells, with visfaces 0, keep cubePrefab and zero rotation.
                    Vector3 spawnRotation = Vector3.zero;

                    // if we have 3 visible faces
                    if (visfaces == 3)
                    {
                        cubeToSpawn = cube_3face_Prefab;
                        // A corner that is not at index 0 on an axis is at n-1, so each else
                        // branch covers the neg end. For example, (n-1, n-1, n-1) falls through to
                        // the final zero rotation.
                        if (posX)
                        {
                            if(posY)
                            {
                                if(posZ)
                                {
                                    spawnRotation = new Vector3(90f, 180f, 0);
                                }
                                else
                                {
                                    spawnRotation = new Vector3(90f, 0, 90f);
                                }
                            }
                            else if(posZ)
                            {
                                spawnRotation = new Vector3(0, 180f, 0);
                            }
                            else
                            {
                                spawnRotation = new Vector3(0, 270, 0);
                            }
                        }
                        else if (posY)
                        {
                            if (posZ)
                            {
                                spawnRotation = new Vector3(0, 90f, 270f);
                            }
                            else
                            {
                                spawnRotation = new Vector3(90, 0, 0);
                            }
                        }
                        else if(posZ)
                        {
                            spawnRotation = new Vector3(0, 90f, 0);
                        }
                        else
                        {
                            spawnRotation = new Vector3(0, 0, 0);
                        }
                    }

                    // if we have 2 visible faces
                    else if (visfaces == 2)
                    {
                        cubeToSpawn = cube_2face_Prefab;
                        // Exactly two axes are on a boundary here. Under posX or negX, the y flags
                        // are tested first and z otherwise. When x is inside, y and z must both be
                        // boundaries, so the posY and negY branches only test posZ and treat the
                        // rest as negZ.
                        if (posX)
                        {
                            if (posY)
                            {
                                spawnRotation = new Vector3(90, 0, 90);
                            }
                            else if(negY)
                            {
                                spawnRotation = new Vector3(0, 270, 0);
                            }
                            else if (posZ)
                            {
                                spawnRotation = new Vector3(0, 270, 90);
                            }
                            else
                            {
                                spawnRotation = new Vector3(0, 0, 90);
                            }
                        }
                        else if (negX)
                        {
                            if (posY)
                            {
                                spawnRotation = new Vector3(90, 90, 0);
                            }
                            else if(negY)
                            {
                                spawnRotation = new Vector3(0, 90, 0);
                            }
                            else if (posZ)
                            {
                                spawnRotation = new Vector3(0, 90, 270);
                            }
                            else
                            {
                                spawnRotation = new Vector3(0, 0, 270);
                            }
                        }
                        else if(posY)
                        {
                            if(posZ)
                            {
                                spawnRotation = new Vector3(180f, 0, 0);
                            }
                            else
                            {
                                spawnRotation = new Vector3(90f, 0, 0);
                            }
                        }
                        else if (negY)
                        {
                            if (posZ)
                            {
                                spawnRotation = new Vector3(270f, 0, 0);
                            }
                            else
                            {
                                spawnRotation = new Vector3(0f, 0, 0);
                            }
                        }
                    }

                    // if we only have 1 visible face
                    else if (visfaces == 1)
                    {
                        cubeToSpawn = cube_1face_Prefab;
                        // Face cells have exactly one of the six flags set, so only one of these
                        // three unlinked if chains assigns a rotation.
                        if(posX)
                        {
                            spawnRotation = new Vector3(0, 0, 90);
                        }
                        else if(negX)
                        {
                            spawnRotation = new Vector3(0, 0, 270);
                        }
                        if (negY)
                        {
                            spawnRotation = new Vector3(0, 0, 0);
                        }
                        else if(posY)
                        {
                            spawnRotation = new Vector3(0, 0, 180f);
                        }
                        if (posZ)
                        {
                            spawnRotation = new Vector3(270, 0, 0);
                        }
                        else if (negZ)
                        {
                            spawnRotation = new Vector3(90, 0, 0);
                        }
                    }

                    GameObject cube = Instantiate(cubeToSpawn, container.transform);
                    // The cube and its target twin use the same centred position, so the two grids
                    // line up cell for cell inside their parents.
                    cube.transform.localPosition = new Vector3(i - localPosOffset, j - localPosOffset, k - localPosOffset);
                    cube.transform.localScale = Vector3.one;
                    cube.transform.localRotation = Quaternion.Euler(spawnRotation);
                    // Every prefab used here must carry a Cube component.
                    cube.GetComponent<Cube>().x = i;
                    cube.GetComponent<Cube>().y = j;
                    cube.GetComponent<Cube>().z = k;
                    // The index is flattened with i varying fastest, then j, then k, and ranges
                    // from 0 to n³-1. For size 3, (1, 2, 0) gives 1 + 3·(2 + 3·0) = 7 and (0, 0,
                    // 1) gives 9.
                    cube.GetComponent<Cube>().myIndex = i + blankSize * (j + blankSize * k);
                    // Target cells always use targetCubePrefab, with no face-based prefab choice
                    // and no rotation applied.
                    GameObject targetCube = Instantiate(targetCubePrefab, target.transform);
                    targetCube.transform.localPosition = new Vector3(i - localPosOffset, j - localPosOffset, k - localPosOffset);
                    targetCube.transform.localScale = Vector3.one;
                    targetCube.GetComponent<Cube>().x = i;
                    targetCube.GetComponent<Cube>().y = j;
                    targetCube.GetComponent<Cube>().z = k;
                    targetCube.GetComponent<Cube>().myIndex = i + blankSize * (j + blankSize * k);
                }
            }
        }
    }

    
}
