using EvbeNia;
using EvbeNia.FsmManagement;

//Melee enemies are expected to be cannon fodder
//with no actual gimmicks
//However they will not always possess
//the ability to attack the player

public abstract class BaMeleeFsm : BaEnemyFsm
{
    /// <summary>
    /// Used for enemies that reach the castle. Damage is dealt once per completed attack cycle.
    /// </summary>
    protected EnemyMeleeAttackState meleeAttackState;

    protected float meleeDamage;

    protected string myAttackAnimation;

    public BaMeleeFsm(string name)
        : base(name)
    {
        meleeAttackState = new EnemyMeleeAttackState(this);
    }

    #region States
    protected class EnemyMeleeAttackState : AnimationListenerState
    {
        protected BaMeleeFsm mainFsm;

        private float deltaTime;

        public EnemyMeleeAttackState(LgFsm parent)
            : base(parent)
        {
            mainFsm = (BaMeleeFsm)parent;
        }

        public override void DoUpdate()
        {
            deltaTime += GetDeltaTime();
        }

        public override void AnimationCallback(int frame)
        {

        }

        //Damage the castle and attack again
        public override void AnimationComplete(bool bWIllLoop)
        {
            // Damage lands when the animation ends, not on a hit frame, so leaving the state
            // mid-swing deals nothing for that cycle.
            mainFsm.InflictDamageOntoCastle(mainFsm.meleeDamage);
            // Restarting the animation keeps the attack and damage repeating until something swaps
            // the state.
            mainFsm.an.Play(mainFsm.myAttackAnimation);
        }

        public override void EnterState()
        {
            deltaTime = 0f;

            // The attack sound plays only once on entry, not on each repeat.
            LgAudioManager.PlaySfx("EnemyMeleeAttack");

            // The assert is followed by Play anyway, so a null animation is still passed on.
            LgBaseClass.DebugAssert(mainFsm.myAttackAnimation != null, "No attack animation set, cannot operate EnemyBaseAttackState");

            mainFsm.an.Play(mainFsm.myAttackAnimation);

            //If the animation finishes it will trigger AnimationComplete
            thisListenerObject = new LgAnimationManager.AnimationListener(
                this,
                new int[] { 2 },
                mainFsm.GetAnimationStateByName(mainFsm.myAttackAnimation),
                30,
                true
            );

            base.EnterState();
        }

        public override void ExitState()
        {
            base.ExitState();
        }
    }

    #endregion
}
