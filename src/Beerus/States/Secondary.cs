/*
 * Opening state of the orb skill. It plays the cast animation, marks one executable skill, spends
 * Ki, and then hands off to SecondaryCast, which fires the orbs.
 */
using EntityStates;
using static DBZUtils.Utils;

namespace Beerus
{
    internal class Secondary : DBZUtils.DBZAreaIndicatorCastEnter
    {
        public override void OnEnter()
        {
            // Set before base.OnEnter, so the base state starts with a duration of 0.25 seconds.
            duration = 0.25f;
            base.OnEnter();

            // The skill count and the 0.15 Ki cost are only applied when both components exist.
            // Without them, the state continues without spending Ki.
            if (skillBehaviour && kiBehaviour)
            {
                skillBehaviour.SetExecutableSkills(1);
                kiBehaviour.ConsumeKi(0.15f);
            }
        }
        protected override void PlayAnimation()
        {
            // orbOver is cleared on entry. SecondaryCast uses the same bool as its animatorBool.
            animator.SetBool("orbOver", false);
            this.PlayAnimation("FullBody, Override", "orb", "M2", this.duration);
        }

        protected override void SetNextState()
        {
            this.outer.SetNextState(new SecondaryCast());
        }

        public override void OnExit()
        {
            base.OnExit();
        }
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return EntityStates.InterruptPriority.Skill;
        }
    }
}
