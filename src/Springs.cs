/*
 * A spring pad for objects on the player layer. On trigger enter, on every stay step and on exit,
 * ApplyAbsortion squashes the sprite in proportion to how far down the collider has pushed, and it
 * pushes the body upward. On exit, the vertical speed is clamped to a launch range and the sprite
 * eases back to its starting scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Springs : MonoBehaviour
{
    public Transform Sprite;
    public Transform ReleasedPoint, PressedPoint;
    float DistanceBetweenReleassedAndPressed;
    float DistanceBetweenPlayerFootAndBase;
    Vector3 initialScale;
    public float CineticForce = 5;
    public float forceGain = 2;
    public float RetentionPow = 4;
    public float MaxYVelocity = 50;
    public float MinYVelocity = 10;
    public AudioClip sfx;
    [Range(0, 1)]
    public float sfxVolume;
    public LayerMask playerlayer = (1 << 8);
    // Start is called before the first frame update
    public void Start()
    {
        // This is the full compression travel. Later positions are measured as a fraction of it,
        // so ReleasedPoint must sit above PressedPoint.
        DistanceBetweenReleassedAndPressed = ReleasedPoint.position.y - PressedPoint.position.y;
        initialScale = Sprite.localScale;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (playerlayer.Contains(collision.gameObject.layer))
        {
            ApplyAbsortion(collision);
            AudioSingleton.instance.PlaySFX(sfx, transform.position, sfxVolume);
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (playerlayer.Contains(collision.gameObject.layer))
        {
            ApplyAbsortion(collision);
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (playerlayer.Contains(collision.gameObject.layer))
        {
            ApplyAbsortion(collision);

            Rigidbody2D rigidbody = collision.GetComponent<Rigidbody2D>();
            // Every exit, whatever its direction, leaves the body moving upward at a speed between
            // MinYVelocity and MaxYVelocity.
            rigidbody.velocity = new Vector2(rigidbody.velocity.x, Mathf.Clamp(rigidbody.velocity.y, MinYVelocity, MaxYVelocity));

            if (Sprite.localScale.y != initialScale.y)
            {
                StopAllCoroutines();
                StartCoroutine(ReturnToNormalSpriteScale());
            }
        }
    }
    IEnumerator ReturnToNormalSpriteScale()
    {
        while (Mathf.Abs(Sprite.localScale.y - initialScale.y) > .001f)
        {
            yield return new WaitForEndOfFrame();
            Vector3 newScale = Sprite.localScale;
            // The sprite closes 5 * deltaTime of the remaining gap each frame. It is snapped to
            // the exact scale once the gap falls to 0.001 or less.
            newScale.y = Mathf.Lerp(newScale.y, initialScale.y, 5 * Time.deltaTime);
            Sprite.localScale = newScale;
        }
        yield return new WaitForEndOfFrame();
        Sprite.localScale = initialScale;
    }

    void ApplyAbsortion(Collider2D collision)
    {
        DistanceBetweenPlayerFootAndBase = collision.transform.position.y - PressedPoint.position.y;
        Vector3 newScale = Sprite.localScale;
        // The sprite scale follows the collider's height above PressedPoint. Halfway between the
        // two points, the sprite is at half its height.
        newScale.y = initialScale.y * (DistanceBetweenPlayerFootAndBase / DistanceBetweenReleassedAndPressed);
        Sprite.localScale = newScale;
        Rigidbody2D collidRB = collision.GetComponent<Rigidbody2D>();
        float force;

        // Less height left gives a stronger push. With a ratio of 0.5 and RetentionPow 4, the base
        // force is 0.5^4 = 0.0625.
        force = Mathf.Pow(1 - (DistanceBetweenPlayerFootAndBase / DistanceBetweenReleassedAndPressed), RetentionPow);

        // The gain applies only when the body would be moving upward. With the default values,
        // 0.0625 becomes 0.125, and CineticForce 5 then adds 0.625 to the y velocity on this step.
        if (collidRB.velocity.y + force > 0)
            force *= forceGain;
        collidRB.velocity += (Vector2.up * (force * CineticForce));

        // Only the upward speed is capped, so a body can fall into the spring at any speed.
        collidRB.velocity = new Vector2(collidRB.velocity.x, Mathf.Clamp(collidRB.velocity.y, float.NegativeInfinity, MaxYVelocity));
    }
}
