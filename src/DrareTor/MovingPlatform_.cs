/*
 * Moves a Rigidbody2D platform through the positions in Nodes by setting its velocity toward the
 * current target node on each physics step. It picks the next target once the distance to the
 * current one starts to grow. ActivatePlatform, or the StartNow flag checked in FixedUpdate,
 * starts the motion. StartToNextNode and StartToPreviousNode move TargetNode and hand control to
 * each other to bounce at the ends. At an end the platform wraps around when ClosedCircuit is set,
 * or stops and fires CallOnDisable when DisableOnLastNode is set. Objects on PlayerLayer that
 * carry a WalkerBase get MovingPlatform set to this platform while they touch it.
 */
using UnityEngine;

namespace DrareTor
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class MovingPlatform_ : MonoBehaviour
    {
        public enum Direction
        {
            ToNext,
            ToPrevious
        }

        public Vector3[] Nodes;
        public Direction direction;
        public bool StartNow;
        public bool pausePlatform;
        /// <summary>
        /// True only while ActivatePlatform picks the first target, so starting from an end node
        /// bounces or wraps instead of stopping at once.
        /// </summary>
        bool bypassDisableOnLastNode;
        public bool DisableOnLastNode;
        public bool ClosedCircuit;
        [ReadOnlyInPlayMode]
        public int TargetNode;
        public LayerMask PlayerLayer;
        public CallFunction[] CallOnDisable;
        [HideInInspector]
        public Rigidbody2D rb;
        [HideInInspector]
        public Animator an;

        public float speed = 5;
        [ReadOnlyInPlayMode]
        public Vector3 RbDeltaPosition;
        [ReadOnlyInPlayMode]
        public Vector3 DeltaPosition;
        [ReadOnlyInPlayMode]
        protected Quaternion DeltaRotation;
        [ReadOnlyInPlayMode]
        public Vector2 RbLastPosition;
        [ReadOnlyInPlayMode]
        public Vector3 LastPosition;

        [ReadOnlyInPlayMode]
        public bool started;

        [ReadOnlyInPlayMode]
        public Vector2 DifferencePositionAtStart;
        [ReadOnlyInPlayMode]
        public float DistanceOnLastFrame;
        [ReadOnlyInPlayMode]
        public float currentDistance;

        void Start()
        {
            rb = GetComponent<Rigidbody2D>();
            an = GetComponent<Animator>();
        }

        /// <summary>
        /// Clears a pause, then returns if the platform is already moving. Otherwise it advances
        /// TargetNode once in the current direction; for example, TargetNode 0 going ToNext targets
        /// node 1.
        /// </summary>
        public void ActivatePlatform()
        {
            if (pausePlatform)
                pausePlatform = false;

            if (started)
                return;

            // Cleared so FixedUpdate does not call this again on the next step.
            StartNow = false;
            bypassDisableOnLastNode = true;
            if (direction == Direction.ToNext)
            {
                StartToNextNode();
            }
            else
            {
                StartToPreviousNode();
            }
            bypassDisableOnLastNode = false;
        }

        /// <summary>
        /// Keeps started and TargetNode, so ActivatePlatform resumes toward the same node.
        /// </summary>
        public void PausePlatform()
        {
            pausePlatform = true;
            rb.velocity = Vector2.zero;
        }

        void FixedUpdate()
        {
            // Deltas are updated before the node check, so they stay current even when the
            // platform cannot move.
            RbDeltaPosition = rb.position - RbLastPosition;
            DeltaPosition = transform.position - LastPosition;
            RbLastPosition = rb.position;
            LastPosition = transform.position;

            if (Nodes.Length < 2)
                return;

            if (StartNow)
                ActivatePlatform();

            if (started && !pausePlatform)
            {
                // The direction was fixed when the target was chosen, so the platform is not
                // re-aimed on each step.
                rb.velocity = DifferencePositionAtStart.normalized * speed;

                Vector2 difference = Nodes[TargetNode] - (Vector3)rb.position;
                currentDistance = difference.magnitude;

                // Overshoot test: the distance shrinks while approaching, so growth means the node
                // was passed. For example, distances of 3, 1.5 and 0.2 followed by 1.1 trigger the
                // switch. Each new target resets DistanceOnLastFrame to infinity, so the first
                // comparison never switches.
                if (currentDistance > DistanceOnLastFrame)
                {
                    if (direction == Direction.ToNext)
                    {
                        StartToNextNode();
                    }
                    else
                    {
                        StartToPreviousNode();
                    }
                }
                else
                {
                    DistanceOnLastFrame = currentDistance;
                }
            }
        }

        /// <summary>
        /// Past the last index the platform stops, reverses or wraps. With 3 nodes and an open
        /// circuit, TargetNode 3 goes back to 2, and StartToPreviousNode then targets node 1 with
        /// the direction flipped.
        /// </summary>
        void StartToNextNode()
        {
            TargetNode++;
            if (TargetNode >= Nodes.Length)
            {
                if (!bypassDisableOnLastNode && DisableOnLastNode)
                {
                    TargetNode = Nodes.Length - 1;
                    StopPlatform();
                    return;
                }

                if (!ClosedCircuit)
                {
                    direction = Direction.ToPrevious;
                    TargetNode--;
                    StartToPreviousNode();
                    return;
                }
                else
                {
                    TargetNode = 0;
                }
            }

            DifferencePositionAtStart = Nodes[TargetNode] - (Vector3)rb.position;
            DistanceOnLastFrame = float.PositiveInfinity;
            started = true;
        }

        /// <summary>
        /// Passes false to every CallOnDisable entry after halting; started false makes FixedUpdate
        /// skip motion.
        /// </summary>
        public void StopPlatform()
        {
            started = false;
            rb.velocity = Vector2.zero;
            CallFunction.CallAll(CallOnDisable, false);
        }

        /// <summary>
        /// Mirror of StartToNextNode: below index 0 it stops at node 0, reverses toward node 1, or
        /// wraps to the last node.
        /// </summary>
        void StartToPreviousNode()
        {
            TargetNode--;
            if (TargetNode <= -1)
            {
                if (!bypassDisableOnLastNode && DisableOnLastNode)
                {
                    TargetNode = 0;
                    StopPlatform();
                    return;
                }
                if (!ClosedCircuit)
                {
                    TargetNode++;
                    direction = Direction.ToNext;
                    StartToNextNode();
                    return;
                }
                else
                {
                    TargetNode = Nodes.Length - 1;
                }
            }

            DifferencePositionAtStart = Nodes[TargetNode] - (Vector3)rb.position;
            DistanceOnLastFrame = float.PositiveInfinity;
            started = true;
        }

        /// <summary>
        /// Links the walker to this platform; OnCollisionExit2D clears the link when contact ends.
        /// </summary>
        public void OnCollisionEnter2D(Collision2D collision)
        {
            if (PlayerLayer.Contains(collision.gameObject.layer))
            {
                WalkerBase wb = collision.gameObject.GetComponent<WalkerBase>();
                if (wb != null)
                {
                    wb.MovingPlatform = this;
                }
            }
        }

        public void OnCollisionExit2D(Collision2D collision)
        {
            if (PlayerLayer.Contains(collision.gameObject.layer))
            {
                WalkerBase wb = collision.gameObject.GetComponent<WalkerBase>();
                if (wb != null)
                {
                    wb.MovingPlatform = null;
                }
            }
        }
    }
}
