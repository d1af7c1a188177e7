/*
 * Builds a grid of bricks as children of this object, in edit mode too. A build runs on Awake,
 * when the generateFormation inspector flag is ticked, or when other code calls GenerateFormation.
 * Each build clears the old children, optionally randomizes the layout and material set, and
 * places bricks column by column with jitter and an offset on odd rows. It then resets
 * totalBricksCount and remaininBricksCount, which BrickController decrements as bricks are
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class BrickFormationCreator : MonoBehaviour
{

    public GameObject brickPrefab;
    public GameObject referencePrefab;
    [SerializeField] bool generateFormation;
    public bool randomValues;
    public int brickHealth;
    public int rows;
    public int columns;
    [SerializeField] float distance;
    public float yDistance;
    [SerializeField] float randomization;
    public float rowDifference;
    public List<Material> materialSet;
    public int materialType;
    public int totalBricksCount = 18;
    public int remaininBricksCount = 18;
    public float xSize;
    public static BrickFormationCreator Instance { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // A duplicate does not return after this, so GenerateFormation still runs for it
            // before the component is removed at the end of the frame.
            Destroy(this);
        }
        else
        {
            Instance = this;
        }

        GenerateFormation();
    }

    void Update()
    {
        if (generateFormation)
        {
            GenerateFormation();
            generateFormation = false;
        }
    }

    public void GenerateFormation()
    {
        if (randomValues)
        {
            // Random.Range(0, 3) returns an int from 0 to 2 and the division is integer, so
            // rowDifference is 0 for 0 or 1 and 1 for 2.
            rowDifference = Random.Range(0, 3) / 2;
            materialType = Random.Range(0, 5);
            // yDistance comes out as 0.5 or 1. The tighter 0.5 spacing allows rows 3 to 6 instead
            // of only 3, and a zero offset allows columns 7 to 9 instead of 7 to 8.
            yDistance = Random.Range(1, 3) / 2f;
            int extraRow = yDistance == 0.5f ? 3 : 0;
            int extraColumn = rowDifference == 0 ? 1 : 0;
            rows = Random.Range(3, 4 + extraRow);
            columns = Random.Range(7, 9 + extraColumn);
        }

        ClearChildren();
        totalBricksCount = 0;
        int materialStep = 0;
        // xSize spans the first to last column plus the odd-row offset: 8 columns, distance 1 and
        // rowDifference 1 give 8, and the grid is shifted left by half of that.
        xSize = CalculateXSize();
        for (int column = 0; column < columns; column++) // x
        {
            for (int row = 0; row < rows; row++) // y
            {
                float x_jitter = Random.Range(-randomization, randomization);
                float y_jitter = Random.Range(-randomization, randomization);
                GameObject instantiatedBrick = Instantiate(brickPrefab,
                    transform.position - new Vector3(xSize / 2, 0, 0) + new Vector3(column * distance + x_jitter + rowDifference * (row % 2), 
                    -(row * yDistance) + y_jitter, 0), 
                    Quaternion.identity, gameObject.transform); // To center; (Size * Distance - Distance) / 2
                // Materials come in sets of five. materialType picks the set and materialStep
                // cycles through its entries, so materialType 2 uses indices 10 to 14, and
                // materialSet needs at least materialType * 5 + 5 entries.
                instantiatedBrick.GetComponent<SpriteRenderer>().sharedMaterial = materialSet[materialStep % 5 + materialType * 5];
                instantiatedBrick.GetComponent<BrickController>().health = brickHealth;
                materialStep++;
                totalBricksCount++;
            }
        }
        
        remaininBricksCount = totalBricksCount;
    }

    float CalculateXSize()
    {
        return (columns - 1) * distance + rowDifference;
    }

    float CalculateYSize()
    {
        return (rows - 1) * yDistance + rowDifference;
    }

    void ClearChildren()
    {
        int i = 0;
        // Array to hold all child obj
        GameObject[] allChildren = new GameObject[transform.childCount];

        // Find all child obj and store to Array
        foreach (Transform child in transform)
        {
            allChildren[i] = child.gameObject;
            i++;
        }

        // Now destroy them
        foreach (GameObject child in allChildren)
        {
            // DestroyImmediate is used because this component also runs in edit mode, where
            // deferred Destroy is not available.
            DestroyImmediate(child.gameObject);
        }
    }
}
