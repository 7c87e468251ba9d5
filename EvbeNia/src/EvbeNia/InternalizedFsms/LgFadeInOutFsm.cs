using System;
using UnityEngine;
using EvbeNia.FsmManagement;
using EvbeNia.Networking;
using EvbeNia.UI;

namespace EvbeNia.InternalizedFsms
{
    /// <summary>
    /// Singleton full-screen fade done by changing the alpha of a black material on a named plane;
    /// runs one fade, then stops itself.
    /// </summary>
    public class LgFadeInOutFsm : LgFsm
    {
        private static LgFadeInOutFsm onlyInstance;
        private FadeState fadeState;
        private GameObject planeObject;
        private Material fadeMat;

        public LgFadeInOutFsm(String name, String planeObjectName)
            : base(name)
        {
            //check to make sure that there isnt already an instance
            LgBaseClass.DebugAssert((onlyInstance == null),
                "Can't create multiple LgFadeInOut");

            onlyInstance = this;
            // The plane must already exist in the scene when this is constructed, since its
            // material is taken immediately.
            planeObject = GameObject.Find(planeObjectName);

            LgBaseClass.DebugAssert((planeObject != null), "Cant locate fade plane!");

            fadeMat = planeObject.renderer.material;
            fadeMat.SetColor("_Color", Color.black);
            fadeState = new FadeState(this);
        }

        /// <summary>
        /// Clearing the singleton lets a new instance be created without tripping the constructor
        /// assert.
        /// </summary>
        public override void Destroy()
        {
            //  set the instance to null so that the singleton can be replaced
            onlyInstance = null;
            base.Destroy();
        }

        /// <summary>
        /// Use Start(bool, float); the fade needs a direction and a duration.
        /// </summary>
        public override void Start()
        {
            LgBaseClass.DebugAssert(false, "This Start() not supported");
        }

        /// <summary>
        /// Starts the fade in or out.
        /// </summary>
        /// <param name="bFadeIn">A flag whether or not to fade in, if false then fade out.</param>
        /// <param name="fadeTime">Time in seconds it takes to fade in or out.</param>
        public void Start(Boolean bFadeIn, Single fadeTime)
        {
            //	Start this machine
            base.Start();

            // These are set before SwapState because EnterState reads fadeIn to choose the
            // starting alpha.
            fadeState.fadeIn = bFadeIn;
            fadeState.fadeTime = fadeTime;
            //	Swap directly to the fade state to execute it
            this.SwapState(fadeState);
        }

        public Single GetCurrentAlpha()
        {
            return FadeState.curAlpha;
        }

        /// <summary>
        /// The machine is fading exactly while it has a state, since finishing swaps to null.
        /// </summary>
        public Boolean IsFading()
        {
            Boolean b = false;
            if (CurrentState != null) b = true;
            return b;
        }

        public class FadeState : LgFsmState
        {
            protected LgFadeInOutFsm mainFsm;

            Single delta = 0.0f;

            public Single fadeTime = 0.0f;
            public Boolean fadeIn;

            /// <summary>
            /// Static, so every FadeState shares one value; it holds the applied alpha, not the
            /// eased progress.
            /// </summary>
            public static Single curAlpha;

            public FadeState(LgFsm parent)
                : base(parent)
            {
                mainFsm = (LgFadeInOutFsm)parent;
            }

            public override void DoPhysicsUpdate()
            {
                delta += GetDeltaTime();

                if (delta < fadeTime)
                {
                    Single factor = delta;

                    // Hermite easing of normalized time. At half of fadeTime, progress is 0.5, and
                    // a fade-in then shows alpha 0.5.
                    curAlpha = Mathfx.Hermite(0.0f, 1.0f, Mathf.Clamp(factor / fadeTime, 0.0f, 1.0f));

                    Color newColor = Color.black;

                    if (fadeIn)
                        newColor.a = 1 - curAlpha;
                    else
                        newColor.a = curAlpha;

                    // Stores the applied alpha so GetCurrentAlpha reports what is on screen for
                    // both directions.
                    curAlpha = newColor.a;
                    mainFsm.fadeMat.SetColor("_Color", newColor);
                }
                else
                {
                    //  Fade is finished, single cycle only
                    mainFsm.SwapState(null);
                }
            }

            public override void EnterState()
            {
                delta = 0.0f;
                Color newColor = Color.black;

                // Fade out starts clear and fade in starts opaque black.
                if (fadeIn == false)
                    newColor.a = 0.0f;
                else
                    newColor.a = 1.0f;

                curAlpha = newColor.a;
                mainFsm.fadeMat.SetColor("_Color", newColor);
                mainFsm.planeObject.active = true;
            }

            /// <summary>
            /// Leaving the state stops the whole machine, so another Start call is needed for each
            /// fade.
            /// </summary>
            public override void ExitState()
            {
                //  Stop the fsm since animation done
                mainFsm.Stop();
            }
        }
    }
}
