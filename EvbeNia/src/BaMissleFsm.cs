using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// Base for ranged enemies. They stop short of the wall and shoot missles at the castle through
/// BaArrowManager instead of walking up to it.
/// </summary>
public abstract class BaMissleFsm : BaEnemyFsm
{
    /// <summary>
    /// The frame of the attack animation on which the missle leaves the hand.
    /// </summary>
    private const int RELEASE_FRAME = 15;

    /// <summary>
    /// Shoots once per cycle of the attack animation, on its release frame.
    /// </summary>
    protected MissleAttackState missleAttackState;

    /// <summary>
    /// Written by BaInfernalSkeletonFsm. The castle damage of a shot is set by BaArrowManager from
    /// missleType, not from this value.
    /// </summary>
    protected float missleDamage;

    protected ArrowType missleType;

    protected string myAttackAnimation;

    public BaMissleFsm(string name)
        : base(name)
    {
        missleAttackState = new MissleAttackState(this);
    }

    /// <summary>
    /// Fires one missle from chest height at a point scattered around ArrowOriginRef, the castle's
    /// own firing point. The missle hurts the castle when it lands there.
    /// </summary>
    protected void FireMissle()
    {
        GameObject origin = LgBaseClass.FindGameObject("ArrowOriginRef");
        BaArrowManager.onlyInstance.FireEnemyArrow(missleType,
                                                   myGameObject.transform.position + new Vector3(0f, 4.25f, 0f),
                                                   new Vector3(LgBaseClass.RandomFloat(.8f, 1.2f) * origin.transform.position.x, LgBaseClass.RandomFloat(.8f, 1.2f) * origin.transform.position.y, origin.transform.position.z));
    }

    #region States
    protected class MissleAttackState : AnimationListenerState
    {
        protected BaMissleFsm mainFsm;

        public MissleAttackState(LgFsm parent)
            : base(parent)
        {
            mainFsm = (BaMissleFsm)parent;
        }

        public override void AnimationCallback(int frame)
        {
            mainFsm.FireMissle();
        }

        // The clip is restarted by hand so the enemy keeps shooting until something swaps the state.
        public override void AnimationComplete(bool bWIllLoop)
        {
            mainFsm.an.Play(mainFsm.myAttackAnimation);
        }

        public override void EnterState()
        {
            mainFsm.an.Play(mainFsm.myAttackAnimation);
            thisListenerObject = new LgAnimationManager.AnimationListener(
                this,
                new int[] { RELEASE_FRAME },
                mainFsm.GetAnimationStateByName(mainFsm.myAttackAnimation),
                30,
                true
            );

            base.EnterState();
        }
    }
    #endregion
}
