using UnityEngine;

// This script is used for making platforms from one point to another point (from A to B and backwards)
public class MovePlatform : MonoBehaviour
{
    public Transform pointA; // the point A
    public Transform pointB; // the point B
    private Vector2 nextPos; // the next position of the platform

    [SerializeField] // this command exposes a private variable in the inspector
    private float speed; // the speed of the platform moving

    /// <summary>
    /// Positions are local, so pointA, pointB and the platform are treated as being in the same
    /// parent space.
    /// </summary>
    void Start()
    {
        transform.localPosition = pointA.localPosition; // place the platform in the position A in the start
        nextPos = pointB.localPosition; // the next position is position B
    }

    // Update is called once per frame
    void Update()
    {
        Move();
    }

    void Move()
    {
        // speed is in units per second because it is scaled by deltaTime.
        transform.localPosition = Vector2.MoveTowards(transform.localPosition, nextPos, speed * Time.deltaTime);
        // The platform counts as arrived within 0.1 units, then heads back toward the other point.
        if (Vector2.Distance(transform.localPosition, nextPos) <= 0.1)
        {
            ChangeDestination();
        }
    }

    void ChangeDestination()
    { // change from one point to another
        // nextPos was copied from one of the points, so this tells which point it is heading to.
        if (nextPos != new Vector2(pointA.localPosition.x, pointA.localPosition.y))
        { // if the next position is not point A change it to point A
            nextPos = pointA.localPosition;
        }
        else
        { // otherwise change to point B
            nextPos = pointB.localPosition;
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    { // called when some object collides with the platform
        if(other.gameObject.tag == "Player")
        { // if is the player set the player as parent (for the player run walk according to the platform)
            // As a child the player moves with the platform.
            other.transform.SetParent(transform);
        }
    }

    void OnCollisionExit2D(Collision2D other)
    { // when an object leaves the platform set its parent as null
        // Only an object that rides as the platform's child loses its parent.
        if (other.transform.parent == transform)
            other.transform.SetParent(null);
    }
}
