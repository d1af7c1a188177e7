/*
 * Keeps a singleton that spawns asteroids as its children at random points between the world
 * positions TNBasics returns for (0,0) and (1,1), scaling their child sprites by defaultScale
 * times size. SpawnAsteroids and DemoAsteroids first clear existing children and recompute those
 * corners, so GetRandomCoordinates relies on CalculateDiagonal having run. AsteroidCollider calls
 * SpawnNewAsteroids to split a hit asteroid and CheckRemaining to top up the count and refresh the
 * score through GameManager. Ctrl+Q respawns the field at runtime.
 */
using QUABETO.Basics;
using UnityEngine;

public class AsteroidManager : MonoBehaviour
{
    public static AsteroidManager Instance { get; private set; }
    public GameObject AsteroidPrefab;
    public float defaultScale = 0.2f;
    public int asteroidCount;
    public int minimumAsteroidCount;
    Vector3 upperRight;
    Vector3 lowerLeft;
    public int remaining;

    public int smallAsteroids;
    public int mediumAsteroids;

    void Awake()
    {
        // A second instance removes only this component and returns, leaving Instance pointing at
        // the first manager.
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }
        else
        {
            Instance = this;
        }
    }

    void Start()
    {
        SpawnAsteroids(asteroidCount);
    }

    void Update()
    {
        // GetKey on the modifier and GetKeyDown on Q make the respawn fire once per Q press while
        // Control is held.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Q))
        {
            SpawnAsteroids(asteroidCount);
        }
    }

    public void CalculateDiagonal()
    {
        upperRight = TNBasics.GetSpecificWorldPositionXY(new Vector2(1, 1));
        lowerLeft = TNBasics.GetSpecificWorldPositionXY(new Vector2(0, 0));
    }

    public void SpawnAsteroids(int initialCount)
    {
        ClearChildren();

        CalculateDiagonal();
        // The loop always spawns exactly minimumAsteroidCount asteroids, whatever initialCount is.
        // The first initialCount keep the prefab's size and the rest are forced to size 1. With
        // minimumAsteroidCount 5 and initialCount 3 that gives three prefab-sized and two size-1
        // asteroids, while initialCount 8 still gives only five.
        for (int i = 0; i < minimumAsteroidCount; i++)
        {
            if (i < initialCount)
            {
                GameObject instantiatedAsteroid = Instantiate(AsteroidPrefab, GetRandomCoordinates(), Quaternion.identity, transform);
                foreach (Transform child in instantiatedAsteroid.transform)
                {
                    // Scale goes on each child, not the root; with defaultScale 0.2 and size 3
                    // each child becomes 0.6 on every axis.
                    child.localScale = defaultScale * instantiatedAsteroid.GetComponent<AsteroidMover>().size * Vector3.one;
                }
            }
            else
            {
                GameObject instantiatedAsteroid = Instantiate(AsteroidPrefab, GetRandomCoordinates(), Quaternion.identity, transform);
                // Size is set before AsteroidMover.Start runs on the next frame, so Start's speed
                // calculation divides by 1.
                instantiatedAsteroid.GetComponent<AsteroidMover>().size = 1;
                foreach (Transform child in instantiatedAsteroid.transform)
                {
                    child.localScale = defaultScale * Vector3.one;
                }
            }
        }
    }

    public void DemoAsteroids(int initialCount)
    {
        ClearChildren();

        CalculateDiagonal();
        // Index 0 is one size-7 asteroid, indices below initialCount keep the prefab size, the
        // next mediumAsteroids are size 2 and the rest size 1. With initialCount 3,
        // mediumAsteroids 2 and smallAsteroids 4, that makes one size-7, two prefab-sized, two
        // size-2 and four size-1 asteroids.
        for (int i = 0; i < initialCount + mediumAsteroids + smallAsteroids; i++)
        {
            if (i < 1)
            {
                GameObject instantiatedAsteroid = Instantiate(AsteroidPrefab, GetRandomCoordinates(), Quaternion.identity, transform);
                instantiatedAsteroid.GetComponent<AsteroidMover>().size = 7;
                // AsteroidMover.Start calls UpdateSizeSpeed again, so the speed set here is
                // replaced by a fresh random one for the same size.
                instantiatedAsteroid.GetComponent<AsteroidMover>().UpdateSizeSpeed();
                foreach (Transform child in instantiatedAsteroid.transform)
                {
                    child.localScale = defaultScale * instantiatedAsteroid.GetComponent<AsteroidMover>().size * Vector3.one;
                }
            }
            else if(i < initialCount)
            {
                GameObject instantiatedAsteroid = Instantiate(AsteroidPrefab, GetRandomCoordinates(), Quaternion.identity, transform);
                foreach (Transform child in instantiatedAsteroid.transform)
                {
                    child.localScale = defaultScale * instantiatedAsteroid.GetComponent<AsteroidMover>().size * Vector3.one;
                }
            }
            else if(i < initialCount + mediumAsteroids)
            {
                GameObject instantiatedAsteroid = Instantiate(AsteroidPrefab, GetRandomCoordinates(), Quaternion.identity, transform);
                instantiatedAsteroid.GetComponent<AsteroidMover>().size = 2;
                instantiatedAsteroid.GetComponent<AsteroidMover>().UpdateSizeSpeed();
                foreach (Transform child in instantiatedAsteroid.transform)
                {
                    child.localScale = defaultScale * instantiatedAsteroid.GetComponent<AsteroidMover>().size * Vector3.one;
                }
            }
            else
            {
                GameObject instantiatedAsteroid = Instantiate(AsteroidPrefab, GetRandomCoordinates(), Quaternion.identity, transform);
                instantiatedAsteroid.GetComponent<AsteroidMover>().size = 1;
                instantiatedAsteroid.GetComponent<AsteroidMover>().UpdateSizeSpeed();
                foreach (Transform child in instantiatedAsteroid.transform)
                {
                    child.localScale = defaultScale *  Vector3.one;
                }
            }
        }
    }

    /// <summary>
    /// Adds one asteroid of the given size at a random point. Its children are not rescaled, so
    /// they keep the prefab's scale whatever the size.
    /// </summary>
    void SpawnNewAsteroid(float size)
    {
        GameObject instantiatedAsteroid = Instantiate(AsteroidPrefab, GetRandomCoordinates(), Quaternion.identity, transform);
        instantiatedAsteroid.GetComponent<AsteroidMover>().size = size;
        instantiatedAsteroid.GetComponent<AsteroidMover>().UpdateSizeSpeed();
    }

    Vector3 GetRandomCoordinates()
    {
        // The float overload of Random.Range includes both ends, so a spawn can sit exactly on an
        // edge of the area stored by the last CalculateDiagonal call.
        float x = Random.Range(lowerLeft.x, upperRight.x);
        float y = Random.Range(lowerLeft.y, upperRight.y);
        return new Vector3(x, y, 0f);
    }

    public void SpawnNewAsteroids(bool defaultMode, Transform oldAsteroid, float size)
    {
        int n = 2;
        // Both branches give 2 since n is 2, so every split makes two fragments on the old
        // asteroid's position, each one size smaller: size 3 gives two size-2 fragments.
        int amount = defaultMode ? 2 : n;

        for (int i = 0; i < amount; i++)
        {
            GameObject instantiatedAsteroid = Instantiate(AsteroidPrefab, oldAsteroid.position, Quaternion.identity, transform);
            // No UpdateSizeSpeed call here; each fragment's Start computes its speed from the
            // reduced size.
            instantiatedAsteroid.GetComponent<AsteroidMover>().size = size - 1;
            foreach (Transform child in instantiatedAsteroid.transform)
            {
                child.localScale = defaultScale * instantiatedAsteroid.GetComponent<AsteroidMover>().size * Vector3.one;
            }
        }
    }

    public void CheckRemaining(bool ignoreDestroyed)
    {
        // Setting ignoreDestroyed subtracts one for an asteroid that has had Destroy called but
        // stays a child until the frame ends: 4 children with true gives remaining 3.
        remaining = transform.childCount - (ignoreDestroyed ? 1 : 0);

        if (remaining < minimumAsteroidCount)
        {
            // Only one size-3 asteroid is added per call, however far the count is below
            // minimumAsteroidCount.
            SpawnNewAsteroid(3);
        }

        GameManager.Instance.UpdateScore();
    }

    void ClearChildren()
    {
        // Children are collected into an array before destroying so the transform is not changed
        // while it is being enumerated. DestroyImmediate removes them at once, so the spawning
        // that follows starts from an empty parent.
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
            DestroyImmediate(child.gameObject);
        }
    }
}
