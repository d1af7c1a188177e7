/*
 * Wraps an object around the world area whose corners TNBasics gives for (0,0) and (1,1): leaving
 * past one edge puts it on the opposite edge of that axis. Optional ghosts are four copies of
 * child 0, offset by the area's full width and height, so part of a sprite past an edge also
 * appears on the other side. disableRoundWorld switches wrapping off, and the ghosts, children 1
 * to 4, are activated or deactivated according to it and ghostsHidden.
 */
using QUABETO.Basics;
using UnityEngine;

public class ObjectPositioner : MonoBehaviour
{
    public bool disableRoundWorld;
    public bool ghostsHidden;
    public bool CreateGhosts;

    Vector3 lowerLeft;
    Vector3 upperRight;
    Vector3 diagonal;


    void Start()
    {
        CalculateDiagonal();

        // Ghosts are created only after CalculateDiagonal, since their offsets use diagonal.
        if (CreateGhosts)
        {
            InstantiateGhostsOnPosition();
        }
    }

    public void CalculateDiagonal()
    {
        upperRight = TNBasics.GetSpecificWorldPositionXY(new Vector2(1, 1));
        lowerLeft = TNBasics.GetSpecificWorldPositionXY(new Vector2(0, 0));
        diagonal = upperRight - lowerLeft;
    }

    void Update()
    {
        if (!disableRoundWorld)
        {
            // ghostsHidden is only read in this class, so while it is true ShowGhosts(true) runs
            // every frame.
            if (ghostsHidden)
            {
                ShowGhosts(true);
            }

            Vector3 position = transform.position;

            // The coordinate is set exactly onto the opposite edge, which is not beyond it, so the
            // other branch does not fire back in the same frame.
            if (position.x < lowerLeft.x)
            {
                position.x = upperRight.x;
                transform.position = position;
            }
            else if (position.x > upperRight.x)
            {
                position.x = lowerLeft.x;
                transform.position = position;
            }

            // The y checks reuse position, which may already carry the wrapped x, so leaving
            // through a corner wraps both axes in one frame.
            if (position.y < lowerLeft.y)
            {
                position.y = upperRight.y;
                transform.position = position;
            }
            if (position.y > upperRight.y)
            {
                position.y = lowerLeft.y;
                transform.position = position;
            }
        }
        else
        {
            if (!ghostsHidden)
            {
                ShowGhosts(false);
            }
        }        
    }

    void ShowGhosts(bool isTrue)
    {
        // Child 0 is treated as the original and children 1 to 4 as the ghosts; with fewer than
        // five children GetChild throws.
        transform.GetChild(1).gameObject.SetActive(isTrue);
        transform.GetChild(2).gameObject.SetActive(isTrue);
        transform.GetChild(3).gameObject.SetActive(isTrue);
        transform.GetChild(4).gameObject.SetActive(isTrue);
    }

    void InstantiateGhosts()
    {
        Instantiate(transform.GetChild(0), transform);
        Instantiate(transform.GetChild(0), transform);
        Instantiate(transform.GetChild(0), transform);
        Instantiate(transform.GetChild(0), transform);
    }

    void InstantiateGhostsOnPosition()
    {
        // Ghosts go right, left, up and down by the full width or height, the child order
        // PositionGhosts relies on: a 20 by 10 area puts them at ±20 on x and ±10 on y.
        Instantiate(transform.GetChild(0), transform.GetChild(0).position + Vector3.right * diagonal.x, Quaternion.identity, transform);
        Instantiate(transform.GetChild(0), transform.GetChild(0).position + -Vector3.right * diagonal.x, Quaternion.identity, transform);
        Instantiate(transform.GetChild(0), transform.GetChild(0).position + Vector3.up * diagonal.y, Quaternion.identity, transform);
        Instantiate(transform.GetChild(0), transform.GetChild(0).position + Vector3.down * diagonal.y, Quaternion.identity, transform);
    }

    /// <summary>
    /// Realigns the ghosts to child 0 using the stored diagonal, so the offsets are correct only
    /// after CalculateDiagonal has run.
    /// </summary>
    public void PositionGhosts()
    {
        transform.GetChild(1).position = transform.GetChild(0).position + Vector3.right * diagonal.x;
        transform.GetChild(2).position = transform.GetChild(0).position + -Vector3.right * diagonal.x;
        transform.GetChild(3).position = transform.GetChild(0).position + Vector3.up * diagonal.y;
        transform.GetChild(4).position = transform.GetChild(0).position + Vector3.down * diagonal.y;
    }
}
