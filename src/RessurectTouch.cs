/*
 * Any collider carrying a CharacterController2D that enters this trigger makes this the static
 * Instance; Resurect then moves GameManager's player here, zeroes its velocity and stun times,
 * refills life to MaxLife, clears stunned and dead, counts the revival and cross-fades to idle.
 */
using DrareTor;
using UnityEngine;

/// <summary>
/// Checkpoint: the last one the player touched is where it comes back to life.
/// </summary>
public class RessurectTouch : MonoBehaviour
{
    public static RessurectTouch Instance;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.GetComponent<CharacterController2D>() != null)
        {
            Instance = this;
        }
    }

    public void Resurect()
    {
        CharacterController2D player = GameManager.instance.Player;
        player.transform.position = transform.position;
        player.velocity = Vector2.zero;
        player.damage.life = player.damage.MaxLife;
        player.StunExpirationTime = 0;
        player.StunnedExpirationTime = 0;
        player.stunned = false;
        player.dead = false;
        player.ressurrection.ressurectionTimesInThisLevel++;
        player.CrossFade(player.idle.IdleAnimation);
    }
}
