/*
 * Moves a camera toward a target object on each physics step. The camera closes only a fraction of
 * the horizontal and vertical gap, and that fraction depends on distance. The result is then
 * clamped to optional X and Y bounds. Start stores the camera and target, can snap the camera onto
 * the target's position and rotation, and then swaps into the one following state, whose physics
 * update does all the movement. The Lock methods set bounds that this state reads on every step.
 */
using System;
using UnityEngine;
using EvbeNia.FsmManagement;
using EvbeNia.Networking;
using EvbeNia.UI;

namespace EvbeNia.InternalizedFsms
{
    [Serializable]
    public class LgBasicCameraRigFsm : LgFsm
    {
        /// <summary>
        /// Fractions of the x/y gap the camera covers per physics step; MinAttenuation and
        /// MaxAttenuation are the endpoints that the following state blends between.
        /// </summary>
        public float MinAttenuation = 0.1f;
        public float MaxAttenuation = 0.25f;
        public float DistanceForMaxAttenuation = 80f;

        protected LgCamRigFollowingState FollowingState;
        protected Camera camera;
        protected GameObject moveToObject;
        protected GameObject lookAtObject;

        /// <summary>
        /// Each bound is ignored until its paired flag is set by the matching Lock method; within
        /// this class nothing clears a flag once it is set.
        /// </summary>
        protected Single MinYLock;
        protected Boolean bMinYLock;

        protected Single MinXLock;
        protected Boolean bMinXLock;

        protected Single MaxYLock;
        protected Boolean bMaxYLock;

        protected Single MaxXLock;
        protected Boolean bMaxXLock;

        public LgBasicCameraRigFsm(String name)
            : base(name)
        {
            bMinYLock = false;
            bMaxYLock = false;
            bMinXLock = false;
            bMaxXLock = false;
            // This state instance is built once and reused by every Start; its smoothing memory is
            // reset each time it is entered.
            FollowingState = new LgCamRigFollowingState(this);
        }

        public override void Start()
        {
            // Only the overloads that supply a camera and a target are usable; this one asserts.
            LgBaseClass.DebugAssert(false, "This start() format not supported.");
        }

        public void Start(Camera cam, GameObject moveTo, GameObject lookAt)
        {
            Start(cam, moveTo, lookAt, true, true);
        }

        public void Start(Camera cam, GameObject moveTo, GameObject lookAt, Boolean initPos, Boolean initOrientation)
        {
            //	Start this state machine
            base.Start();

            camera = cam;
            moveToObject = moveTo;
            lookAtObject = lookAt;

            //  force initialize position
            if (initPos)
            {
                camera.transform.position = moveToObject.transform.position;
            }

            if (initOrientation)
            {
                camera.transform.rotation = moveToObject.transform.rotation;
            }

            // Swapping in the following state resets lastAttenuation, so smoothing starts from
            // zero after every Start.
            this.SwapState(FollowingState);
        }

        public override void Stop()
        {
            // The following state reads these fields on every physics step, so a new Start is
            // required before it runs again.
            camera = null;
            moveToObject = null;
            lookAtObject = null;
            base.Stop();
        }

        public void LockMinY(Single value)
        {
            MinYLock = value;
            bMinYLock = true;
        }
        public void LockMinX(Single value)
        {
            MinXLock = value;
            bMinXLock = true;
        }
        public void LockMaxY(Single value)
        {
            MaxYLock = value;
            bMaxYLock = true;
        }
        public void LockMaxX(Single value)
        {
            MaxXLock = value;
            bMaxXLock = true;
        }

        public class LgCamRigFollowingState : LgFsmState
        {
            private LgBasicCameraRigFsm cameraFsm;
            private Single lastAttenuation;

            public LgCamRigFollowingState(LgFsm parent)
                : base(parent)
            {
                // The cast assumes the parent is this rig type; any other FSM makes it throw
                // InvalidCastException.
                cameraFsm = (LgBasicCameraRigFsm)parent;
            }

            public override void DoUpdate()
            {
            }

            public override void DoPhysicsUpdate()
            {
                Vector3 diffPos = cameraFsm.moveToObject.transform.position -
                    cameraFsm.camera.transform.position;

                // Uses squared distance over squared range, so the factor grows quadratically: at
                // 40 units with a range of 80 it is 1600/6400 = 0.25, not 0.5, and it reaches 1 at
                // 80 units or more.
                Single atten = diffPos.sqrMagnitude / (cameraFsm.DistanceForMaxAttenuation * cameraFsm.DistanceForMaxAttenuation);
                atten = Mathf.Clamp(atten, 0.0f, 1.0f);

                Single finalAtten = Mathfx.Lerp(cameraFsm.MinAttenuation, cameraFsm.MaxAttenuation, atten);

                // Mathf.Lerp(a, b, 0.1) gives 0.9a + 0.1b, which damps frame-to-frame jumps; on
                // the first step after entry, a target of 0.25 gives 0.225.
                finalAtten = Mathf.Lerp(finalAtten, lastAttenuation, 0.1f);
                // z is never scaled, so the camera closes the whole depth gap in one step while x
                // and y ease in.
                diffPos.x *= finalAtten;
                diffPos.y *= finalAtten;

                lastAttenuation = finalAtten;

                cameraFsm.camera.transform.Translate(diffPos, Space.World);
                Vector3 lockedPos = cameraFsm.camera.transform.position;

                // Min bounds are applied before max bounds, so if a min lock exceeds its max lock,
                // the max value wins.
                if (cameraFsm.bMinYLock)
                {
                    lockedPos.y = Mathf.Max(lockedPos.y, cameraFsm.MinYLock);
                }
                if (cameraFsm.bMaxYLock)
                {
                    lockedPos.y = Mathf.Min(lockedPos.y, cameraFsm.MaxYLock);
                }
                if (cameraFsm.bMinXLock)
                {
                    lockedPos.x = Mathf.Max(lockedPos.x, cameraFsm.MinXLock);
                }
                if (cameraFsm.bMaxXLock)
                {
                    lockedPos.x = Mathf.Min(lockedPos.x, cameraFsm.MaxXLock);
                }
                cameraFsm.camera.transform.position = lockedPos;
            }

            public override void DoPausedUpdate()
            {
            }

            public override void EnterState()
            {
                lastAttenuation = 0.0f;
            }

            public override void ExitState()
            {
            }
        }

    }
}
