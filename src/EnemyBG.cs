using UnityEngine;

// This script is used for moving patrol enemies
public class EnemyBG : EnemyBase
{
    /// <summary>
    /// Only patrol enemies move; the other types ignore this step.
    /// </summary>
    void FixedUpdate()
    {
        if (enemyType == Type.patrol)
        { // if the enemy is from the type patrol, he will run the beheviour
            if (isAlive)
                MoveEnemy();
            else
                rb.velocity = Vector2.zero;
        }

    }

    // move the enemy from left to right, and back
    void MoveEnemy()
    {
        if (faceRight)
        {
            // Vertical velocity is kept so gravity still acts.
            rb.velocity = new Vector2(speed, rb.velocity.y);
        }
        else
        {
            rb.velocity = new Vector2(-speed, rb.velocity.y);
        }

        // isOnFloor and isOnWall come from the latest Update, so this uses the last frame's
        // detection.
        if (!isOnFloor || isOnWall)
        { // if not touching the ground or the wall then flip, and change direction
            Flip();
            // The flags are the old direction's until the next Update looks again.
            isOnFloor = true;
            isOnWall = false;
        }
    }
}
