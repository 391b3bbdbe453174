/*
 * Adds player control to CharacterBase. Update reads the action button and sets off the current
 * Activator. FixedUpdate runs the base logic first, then walks by the axis, turning and choosing
 * the walk or idle state. The walk and the action can each be switched off by name, and a death
 * opens the RevivePanel when one exists.
 */
using UnityEngine;

namespace DrareTor
{
    /// <summary>
    /// The player: walks by an axis, sets off its Activator with the action button, has mana and
    /// resurrections; its death opens the RevivePanel.
    /// </summary>
    public class CharacterController2D : CharacterBase
    {
        /// <summary>
        /// A move of the player that EnableMove / DisableMove switch by its name.
        /// </summary>
        [System.Serializable]
        public class Move
        {
            public string name;
            public bool disable;
        }

        [System.Serializable]
        public class Walk : Move
        {
            [InputAxesListDropdown]
            public string Axis = "Horizontal";
            public float WalkSpeed = 8;
            public float WalkAceleration = 20;
            [AnimatorStatesDropdown]
            public string WalkAnimation;
        }

        [System.Serializable]
        public class Action : Move
        {
            [InputAxesListDropdown, Tooltip("Button that actuates the Activator.")]
            public string Button = "Action";
        }

        [System.Serializable]
        public class Mana
        {
            public float _Mana = 100;
            public float maxMana = 100;
        }

        [System.Serializable]
        public class Ressurrection
        {
            [ReadOnlyInPlayMode]
            public int ressurectionTimesInThisLevel;
            [Tooltip("Gems of the first resurrection; it doubles with each one.")]
            public int cost = 10;
        }

        /// <summary>
        /// These names are what EnableMove and DisableMove match against.
        /// </summary>
        public Walk walk = new Walk { name = "Walk" };
        public Action action = new Action { name = "Action" };
        public Mana mana = new Mana();
        public Ressurrection ressurrection = new Ressurrection();

        /// <summary>
        /// What the action button sets off; the Actuable's trigger sets and clears it.
        /// </summary>
        [System.NonSerialized]
        public Actuable Activator;

        void Update()
        {
            // Read in Update because a button-down lasts a single frame, and a physics step might
            // not run on it.
            if (dead || rootMotion.CutsceneMode || action.disable) return;
            if (Activator != null && Input.GetButtonDown(action.Button))
            {
                Activator.Actuate();
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Returning while stunned keeps the knockback velocity from TakeDamage from being
            // overwritten by walking.
            if (dead || rootMotion.UseRootMotion || rootMotion.CutsceneMode || stunned) return;

            float axis = walk.disable ? 0 : Input.GetAxis(walk.Axis);
            // Turns only when the axis sign differs from facing; an axis of 0 keeps the current
            // facing.
            if (axis != 0 && axis > 0 != facingRight)
            {
                Flip(axis > 0);
            }
            CrossFade(axis != 0 ? walk.WalkAnimation : idle.IdleAnimation);
            // Eases x speed toward the target. With WalkSpeed 8, acceleration 20 and a 0.02 s
            // step, t is 0.4, so from rest the first step gives 3.2.
            velocity = new Vector2(Mathf.Lerp(velocity.x, axis * walk.WalkSpeed, walk.WalkAceleration * Time.deltaTime), velocity.y);
        }

        public override void Die()
        {
            base.Die();
            // A death with no RevivePanel in the scene only plays the die state.
            if (RevivePanel.instance != null)
            {
                RevivePanel.instance.Call();
            }
        }

        public void EnableMove(string name)
        {
            SetMove(name, false);
        }

        public void DisableMove(string name)
        {
            SetMove(name, true);
        }

        void SetMove(string name, bool disable)
        {
            // An unknown name changes nothing; every move with a matching name is set.
            foreach (Move move in new Move[] { walk, action })
            {
                if (move.name == name) move.disable = disable;
            }
        }
    }
}
