namespace DrareTor
{
    /// <summary>
    /// A character whose logic runs once per frame in Update; the physics step only keeps root motion.
    /// </summary>
    public class EnemyBase : CharacterBase
    {
        public override void FixedUpdate()
        {
            if (rootMotion.UseRootMotion) HandleRootMotion();
        }

        public virtual void Update()
        {
            if (dead || rootMotion.CutsceneMode) return;
            HandleTimeCounters();
            HandleDamage();
        }
    }
}
