/*
 * Bat that sleeps until a target enters its wake trigger, plays its wake move, then returns to its
 * start and sleeps again once the camera is far from where it started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace DrareTor
{
    public class Bat : CharacterBase
    {
        [System.Serializable]
        public class Wake
        {
            public TriggerBox Trigger;
            public MoveAnimation animation;
        }
        public Wake wake;
        public override void Start()
        {
            base.Start();
        }
        [ReadOnlyInPlayMode]
        public bool waked = false;
        [ReadOnlyInPlayMode]
        public Vector3 StartPosition;
        /// <summary>
        /// The start position is saved once in Awake, so every reset returns the bat to its spawn
        /// point.
        /// </summary>
        void Awake()
        {
            StartPosition = this.transform.position;
        }
        /// <summary>
        /// Puts the bat back to sleep; Unity calls this on enable and the reset coroutine calls it
        /// directly.
        /// </summary>
        public override void OnEnable()
        {
            waked = false;
            CrossFade(idle.IdleAnimation);

        }
        public override void FixedUpdate()
        {
            // Root motion runs before the dead and cutscene checks, so it keeps moving the bat in
            // those states.
            if (rootMotion.UseRootMotion) HandleRootMotion();
            if (dead || rootMotion.CutsceneMode) return;

            HandleTimeCounters();
            CheckToWake();

        }
        void CheckToWake()
        {
            if (!waked && CheckTrigger(wake.Trigger))
            {
                wake.animation.Play();
                waked = true;
                StartCoroutine(WaitPlayerToRespawn());

            }
        }
        IEnumerator WaitPlayerToRespawn()
        {
            yield return new WaitForSeconds(wake.animation.duration);

            // After the wake animation, waits until the main camera is at least 20 units from the
            // start position; if the bat dies meanwhile it is not reset.
            while (Vector3.Distance(StartPosition, Camera.main.transform.position) < 20)
            {
                print(Vector3.Distance(transform.position, Camera.main.transform.position));
                yield return new WaitForEndOfFrame();
                if (dead) yield break;
            }
            transform.position = StartPosition;
            this.OnEnable();

        }

    }

}
