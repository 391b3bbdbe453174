/*
 * Moves a thrown attack collider along a straight line and back with animation curves rather than
 * physics, then destroys it. Start picks the direction from the sign of the x scale and sets the
 * end point; the coroutine eases out, hovers while hitting repeatedly, then eases back to the
 * origin or the start point.
 */
using Cinemachine;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody2D))]
public class Boomerang : DrareTor.AttackCollider, OriginReferenceInstantiator
{
    //Coisas comuns do boomerang
    public string PlayerMoveToDisable;
    public AnimationCurve GoingCurve;
    public AnimationCurve BackingCurve;
    [ReadOnlyInPlayMode]
    public float TraveledDistance;
    [ReadOnlyInPlayMode]
    public Vector3 StartPoint;
    [ReadOnlyInPlayMode]
    public Vector3 EndPoint;

    [Header("Projectile")]
    public float speed;
    public ParticleSystem particles;
    [GetComponentHere]
    public Rigidbody2D rb;
    private bool collided;
    [ReadOnlyInPlayMode]
    public Transform origin;

    [Header("Boomerang")]
    public float DistanceToBeTraveled = 10;
    public float TravelDuration = 5;
    public float WaitingTimeToReturn = 2;
    public bool returnToPlayer = true;
    [ReadOnlyInPlayMode]
    public float Direction = 1;
    public LayerMask collisionLayer = 1 << 9;
    public float DistanceFromCameraToDistroy = 30;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        rb.gravityScale = 0;
        rb = GetComponent<Rigidbody2D>();

        if (transform.localScale.x < 0)
        {
            Direction = -1;
        }
        else
        {
            Direction = 1;
        }

        StartPoint = transform.position;
        // Example: StartPoint (0,0,0), DistanceToBeTraveled 10 and a negative x scale give
        // EndPoint (-10,0,0).
        EndPoint = StartPoint + Vector3.right * DistanceToBeTraveled * Direction;
        CurrentCollidersReceivingDamage = new Dictionary<Transform, float>();

        StartCoroutine(TravelCoroutine());



    }

    IEnumerator TravelCoroutine()
    {
        float t = 0;
        // The extra 0.016 seconds lets the last step reach t / TravelDuration of at least 1; with
        // TravelDuration 5 and t 2.5 the curve is evaluated at 0.5.
        while (t < TravelDuration + 0.016f)
        {
            t += Time.deltaTime;
            transform.position = Vector3.Lerp(StartPoint, EndPoint, GoingCurve.Evaluate(t / TravelDuration));
            yield return new WaitForEndOfFrame();
        }
        rb.velocity = Vector2.zero;

        // During the hover MultiHit makes OnTriggerStay2D repeat hits on targets inside the
        // collider, spaced by HitGap.
        MultiHit = true;
        yield return new WaitForSeconds(WaitingTimeToReturn);
        MultiHit = false;
        t = 0;
        while (t < TravelDuration + 0.016f)
        {
            t += Time.deltaTime;
            // The return target is read every frame, so it follows a moving origin; without an
            // origin, or with returnToPlayer off, the boomerang returns to StartPoint.
            transform.position = Vector3.Lerp(EndPoint, (origin != null && returnToPlayer) ? origin.position : StartPoint, BackingCurve.Evaluate(t / TravelDuration));
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);

    }
    public void SetOriginReference(Transform _origin)
    {
        origin = _origin;
    }
}
