/*
 * Lets the player push a box sideways after a delay. Collision callbacks record the player, the
 * contact normal and a TempBool press flag, and set started. FixedUpdate keeps X frozen until the
 * player has pushed into the box horizontally for Delay seconds, then frees X so physics moves it.
 * The dragging animation plays meanwhile.
 */
using UnityEngine;
using DrareTor;

public class DragableBox : MonoBehaviour
{
    public AudioClip[] sfx;
    public float SfxVolume;

    public LayerMask playerlayer;
    public LayerMask groundLayer;

    [GetComponentHere(true, true)]
    public Rigidbody2D rb;
    [GetComponentHere(true, true)]
    public Animator an;

    public bool started;

    public TempBool pressedByPlayer;

    private CharacterController2D player;

    public Vector2 collisionNormal;

    public float Delay = 1;
    /// <summary>
    /// Counts Delay down in fixed-step time and resets whenever pushing stops; with Delay 1 and a
    /// 0.02 s step, X unlocks after 50 pushing steps.
    /// </summary>
    public float _Delay = 1;

    void Start()
    {
        _Delay = Delay;
    }

    public void FixedUpdate()
    {
        if (started)
        {
            // The normal must be within about 18 degrees of horizontal, so contacts from above or
            // below don't count, and the player must be moving toward the box.
            bool pushing = pressedByPlayer
                && player != null
                && Mathf.Abs(collisionNormal.x) > 0.95f
                && ((player.velocity.x > 0 && transform.position.x > player.transform.position.x) || (player.velocity.x < 0 && transform.position.x < player.transform.position.x));

            if (pushing)
            {
                if (Mathf.Abs(player.velocity.x) > 0.000002f)
                {
                    if (player.velocity.x > 0)
                    {
                        transform.ScaleXSign(1);
                    }
                    else
                    {
                        transform.ScaleXSign(-1);
                    }
                    an.SetBool("dragging", true);

                    _Delay -= Time.fixedDeltaTime;

                    if (_Delay > 0)
                    {
                        rb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
                    }
                    else
                    {
                        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
                    }
                }
                else
                {
                    rb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
                    an.SetBool("dragging", false);
                    _Delay = Delay;
                }
            }
            else
            {
                rb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
                an.SetBool("dragging", false);
                _Delay = Delay;
                // FixedUpdate then does nothing until a later player collision callback sets
                // started again.
                started = false;
            }
        }
    }


    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (playerlayer.Contains(collision))
        {
            pressedByPlayer.set(true);
            player = collision.gameObject.GetComponent<CharacterController2D>();
            started = true;
        }

    }

    void OnCollisionStay2D(Collision2D collision)
    {
        if (playerlayer.Contains(collision))
        {
            // Only Stay records the normal, so right after Enter the check uses the last stored
            // normal.
            collisionNormal = collision.contacts[0].normal;
            pressedByPlayer.set(true);
            player = collision.gameObject.GetComponent<CharacterController2D>();
            started = true;
        }
    }
}
