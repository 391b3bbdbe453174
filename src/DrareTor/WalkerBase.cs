/*
 * Drives a ground-walking character on each physics step. Unless root motion takes over, or the
 * character is dead or in cutscene mode, it updates stun state, probes for ground and walls,
 * probes for a drop ahead, then walks. The probes write grounded, FacingWall and facingAbyss,
 * which HandleWalk reads in the same step, so this order matters. Detection boxes are stored for a
 * right-facing character and mirrored on x when facing left.
 */
using UnityEngine;

namespace DrareTor
{
	public class WalkerBase : CharacterBase
	{
		[System.Serializable]
		public class Walk
		{
			public float WalkSpeed = 5;
			public float WalkAceleration = 20;
			public LayerMask GroundLayer = 1;
			public LayerMask WallLayer = 1;
			[Tooltip("The animation to be played when walking.")]
			[AnimatorStatesDropdown()]
			public string WalkAnimation;
			[Tooltip("Is used to makes the player decelerate when stop walking.")]
			public float WalkDeceleration;

			[Tooltip("If true it makes the charecter slow down it's velocity when is on damage or Hitted if false sets the velocity to zero.")]
			public bool WalkOnDamage;
			public AudioClip LandSfx;
			[Range(0, 1)]
			public float LandSfxVolume = 1;
			public bool disable;

			/// <summary>
			/// Box offset from the character's position, stored as if facing right.
			/// </summary>
			[HideInInspector]
			public Bounds AbyssDetectionArea;

		}

		public Walk walk;
		[HideInInspector]
		public float GroundDetectorRadius = 0.2f;
		/// <summary>
		/// Offset from the character's position; unlike the boxes, it is not mirrored when facing
		/// left.
		/// </summary>
		[HideInInspector]
		public Vector3 GroundDetectionPoint;
		[HideInInspector]
		public Bounds WallDetectorArea;

		[ReadOnlyInPlayMode]
		public MovingPlatform_ MovingPlatform;

		[ReadOnlyInPlayMode]
		public bool grounded;
		[ReadOnlyInPlayMode]
		public float WalkIntensity = 1;
		[ReadOnlyInPlayMode]
		public bool facingAbyss = false;
		[ReadOnlyInPlayMode]
		public bool FacingWall = false;



		public override void OnDrawGizmos()
		{
			base.OnDrawGizmos();
		}

		protected virtual void WaitDamageFall()
		{
			// Ends a stun only once the character stands on ground.
			if (grounded && stunned)
			{
				stunned = false;
			}
		}

		public override void FixedUpdate()
		{
			if (rootMotion.UseRootMotion)
			{
				HandleRootMotion();
				return;
			}
			if (dead || rootMotion.CutsceneMode)
				return;

			HandleTimeCounters();
			HandleDamage();
			HandleGroundAndWallDetection();
			HandleAbyssDetection();
			HandleWalk();
		}

		protected override void HandleTimeCounters()
		{
			// Stun is forced on until StunExpirationTime. It clears only when grounded and past
			// StunnedExpirationTime, so a walker stays stunned while airborne.
			if (Time.time < StunExpirationTime)
			{ // if time stun is smaller than the expiration time then is stunned
				stunned = true;
			}
			else if (grounded && Time.time > StunnedExpirationTime)
			{
				stunned = false;
			}
		}

		protected virtual void HandleAbyssDetection()
		{
			// The drop is detected when no GroundLayer collider overlaps the box. Facing left, x
			// is negated: min (0.5,-1) and max (1,-0.5) become corners (-0.5,-1) and (-1,-0.5),
			// which OverlapArea accepts as opposite corners.
			facingAbyss = !Physics2D.OverlapArea(transform.position + (facingRight ? walk.AbyssDetectionArea.min : new Vector3(-walk.AbyssDetectionArea.min.x, walk.AbyssDetectionArea.min.y, 0)),
			transform.position + (facingRight ? walk.AbyssDetectionArea.max : new Vector3(-walk.AbyssDetectionArea.max.x, walk.AbyssDetectionArea.max.y, 0)),
			walk.GroundLayer);

			if (facingAbyss && HilightOverlapAreas)
			{
				walk.AbyssDetectionArea.DrawBox(transform.position, !facingRight, new Color(1, 0.5f, 0));
			}
		}

		protected virtual void HandleGroundAndWallDetection()
		{
			var PreviousGrounded = grounded;

			grounded = Physics2D.OverlapCircle(GroundDetectionPoint + transform.position, GroundDetectorRadius, walk.GroundLayer);

			// The sound plays only on the step where grounded turns from false to true.
			if (grounded && PreviousGrounded == false && walk.LandSfx != null)
			{ // if is grounded and wasn't on the ground, then is playing landing sfx
				AudioSingleton.instance.PlaySFX(walk.LandSfx, transform.position, walk.LandSfxVolume);
			}

			// Any WallLayer collider inside the mirrored area counts as a wall.
			FacingWall = Physics2D.OverlapArea(transform.position + (facingRight ? WallDetectorArea.min : new Vector3(-WallDetectorArea.min.x, WallDetectorArea.min.y, 0)),
			transform.position + (facingRight ? WallDetectorArea.max : new Vector3(-WallDetectorArea.max.x, WallDetectorArea.max.y, 0)),
			walk.WallLayer);
		}

		protected override void HandleDamage()
		{
		}


		#region ---------------------------------------------------- WALK ----------------------------------------------------
		protected virtual void HandleWalk()
		{
			if (stunned && !walk.WalkOnDamage)
				return;

			if (grounded)
			{
				// Turning around sets no velocity on that step.
				if (FacingWall || facingAbyss)
				{
					Flip(!facingRight);
				}
				else
				{
					CrossFade(walk.WalkAnimation, 0);
					// The lerp factor is WalkAceleration times deltaTime. With 20 and 0.02 that is
					// 0.4, so x velocity goes from 0 to 2 toward a target of 5. Velocity.y is kept
					// as it is.
					velocity = new Vector2(Mathf.Lerp(velocity.x, facingRight ? walk.WalkSpeed : -walk.WalkSpeed, walk.WalkAceleration * Time.deltaTime), velocity.y);
				}
			}

		}

		#endregion
		public void SetWalkIntensity(float factor)
		{
			WalkIntensity = factor;
		}
	}
}
