using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This script is used for seting up all enemies behaviour
public class EnemyBase : MonoBehaviour
{
    public Transform groudCheck; // vefifies if the enemy is touching the ground
    public Transform wallCheck; // vefifies if the enemy is touching the wall
    public LayerMask layerGround; // defines wich layer is considered the ground

    public float speed; // enemy speed
    public int health; // enemy health
    public Type enemyType; // verify the enemy type

    protected Animator anim; // enemys animation
    protected Rigidbody2D rb; // enemy rigidbody
    protected SpriteRenderer sprite; // enemy sprite

    protected bool faceRight; // determine wich direction the enemy is facing
    protected bool isOnWall; // verify if the enemy is touching the wall
    protected bool isOnFloor; // verify if the enemy is touching the floor
    protected bool isAlive = true; // verify if the enemy is alive

    public enum Type
    { // defines each type of enemy
        patrol,
        flying,
        archer
    }


    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        sprite = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if(groudCheck != null)
        { // verify if is on ground
            // Linecast converts to true when it hits a collider between the enemy and the check
            // point.
            isOnFloor = Physics2D.Linecast(transform.position, groudCheck.position, layerGround);
        }
        if(wallCheck != null)
        { // verify if is on wall
            // Walls are detected on layerGround as well.
            isOnWall = Physics2D.Linecast(transform.position, wallCheck.position, layerGround);
        }
    }

    public void TakeDamage(int damageValue)
    { // enemy taking damage
        // After death further hits are ignored, so health is not reduced again.
        if (isAlive)
        { // the enemy is alive it always receives damage
            health -= damageValue;
            // Started by name, so renaming DamageEffect would stop the flash without any compile
            // error.
            StartCoroutine("DamageEffect"); // call the enemy red effect
            if (health <= 0)
            { // if health reaches below 0 then is dead
                isAlive = false;
                // Destroy removes the object at the end of the frame, which also stops the flash
                // coroutine.
                DestroyEnemy();

            }
        }
    }

    protected IEnumerator DamageEffect()
    { // changes the enemy color effect
        // Each pass shows red for 0.1 s and then white for 0.1 s.
        for (float i = 0f; i < 0.3f; i += 0.1f)
        { // repeat 3 times, for interval of 0.1 seconds in between, for make the red effect
            sprite.color = Color.red;
            yield return new WaitForSeconds(0.1f);
            sprite.color = Color.white;
            yield return new WaitForSeconds(0.1f);
        }
    }

    protected void DestroyEnemy()
    { // destroy the enemy
        Destroy(gameObject);
    }

    public void Flip()
    { // runs enemy flip
        // faceRight starts false and must stay in step with the sign of localScale.x, since both
        // are toggled only here.
        faceRight = !faceRight;
        Vector3 flipX = transform.localScale;
        flipX.x *= -1;
        transform.localScale = flipX;
    }
}
