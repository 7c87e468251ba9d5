/*
 * Fires a volley of five arrows spread across a screen position. FireVolley passes the position to
 * the single FiringState only while that state is current. DoUpdate then releases one arrow
 * through BaArrowManager every 0.08 s until five have gone, and then waits for the next call.
 */
using System;
using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;

public class BaVolleyBehaviorFsm : LgFsm
{
    #region Class Members
    private FiringState firingState;
    #endregion Class Members

    #region Constructors
    public BaVolleyBehaviorFsm(String name) : base(name)
    {
        this.firingState = new FiringState(this);
    }
    #endregion Constructors 

    #region Overridden Functions
    #endregion Overridden Functions

    #region Fsm and State Overridden Functions


    public override void Start()
    {
        base.Start();

        this.SwapState(this.firingState);
    }

    /// <summary>
    /// Calls made while any other state is current are ignored.
    /// </summary>
    public void FireVolley(Vector2 screenPos)
    {
        if (this.CurrentState == this.firingState)
        {
            this.firingState.Fire(screenPos);
        }
    }

    public override void Stop()
    {
        base.Stop();
    }

    #endregion

    #region Class Functions

    #endregion Class Functions

    #region Firing State
    public class FiringState : LgFsmState
    {
        #region Class Members
        protected BaVolleyBehaviorFsm mainFsm;

        // Arrow Firing Proceduce Vars
        private int curCount;
        private float curTime;
        private bool toFire;

        private Vector2 firePos;
        #endregion Class Members

        #region Constructors
        public FiringState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaVolleyBehaviorFsm)parent;
        }
        #endregion Constructors

        #region Overridden Functions
        #endregion Overridden Functions

        #region Fsm and State Overridden Functions
        public override void EnterState()
        {
            base.EnterState();

            //Fire Arrow Vars Pointing down
            curCount = 1;
            curTime = 0.0f;
            toFire = false;
            firePos = Vector3.zero;
        }

        public void Fire(Vector2 screenPos)
        {
            //Fire Arrow Vars pointing down
            this.toFire = true;
            this.curCount = 1;
            // Starting curTime at the interval makes the first arrow leave on the next update.
            // Calling again mid-volley restarts the count at the new position.
            this.curTime = 0.08f;
            this.firePos = screenPos;
        }

        public override void DoUpdate()
        {
            if (this.toFire == true)
            {
                //Fire Arrows Based on Timer and Counter Values
                this.curTime += GetDeltaTime();
                if (this.curTime >= 0.08f)
                {
                    // The x position lerps from firePos.x + 0.075 to firePos.x − 0.075 with the
                    // factor (curCount − 1) / 4. Arrow 1 gets 0 (x + 0.075), arrow 3 gets 0.5 (x)
                    // and arrow 5 gets 1 (x − 0.075). Random jitter of ±0.02 in x and ±0.01 in y
                    // is added.
                    BaArrowManager.onlyInstance.FireArrow(ArrowType.BasicArrows, new Vector2(LgMath.InterpOnType(InterpType.Lerp, this.firePos.x + 0.075f, this.firePos.x - 0.075f, (this.curCount - 1) / 4.0f) + UnityEngine.Random.Range(-0.02F, 0.02F), this.firePos.y + UnityEngine.Random.Range(-0.01F, 0.01F)));
                    // Subtracting the interval keeps leftover time for the next arrow. At most one
                    // arrow fires per update.
                    this.curTime -= 0.08f;
                    this.curCount += 1;
                }

                //State stops being updated if both counts goes past 5
                if (this.curCount > 5)
                {
                    // After the fifth arrow curCount is 6, so the volley ends and the counter
                    // resets.
                    this.curCount = 1;
                    this.toFire = false;
                }
            }

            base.DoUpdate();
        }

        public override void ExitState()
        {
            base.ExitState();
        }
        #endregion
    }
    #endregion Firing State

}
