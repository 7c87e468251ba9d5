/*
 * Animates a scene's background: flags, four trees, a scrolling water texture and three drifting
 * clouds. The constructor finds every object by name, gathers Animation components into per-group
 * arrays, scatters the clouds, starts all animations and builds the single MainState. Start then
 * swaps to that state. Each frame its DoUpdate scrolls the water, moves and wraps the clouds, and
 * at random intervals calls PlayAnims for one group. onlyInstance holds at most one live instance
 * between construction and Destroy.
 */
using System.Collections;
using EvbeNia.FsmManagement;
using UnityEngine;
using EvbeNia;

public class BaEnvironmentFsm : LgFsm
{
    //-------------------------------------------------------------------------
    /// <summary>
    /// One and only instance of this class
    /// </summary>
    private static BaEnvironmentFsm onlyInstance;

    /// <summary>
    /// State that handles main fsm
    /// </summary>
    private MainState mainState;
    
    /// <summary>
    /// Scene root that is searched for the MaxExtents child, which sets where clouds wrap.
    /// </summary>
    private GameObject environment;
    /// <summary>
    /// World position of Cloud_0 as placed in the scene; clouds that wrap are sent back to this x.
    /// </summary>
    private Vector3 cloudStartPos;
    /// <summary>
    /// Clouds whose world x passes this value are wrapped; it lies 125 units beyond MaxExtents on
    /// x.
    /// </summary>
    private Vector3 cloudEndPos;
    
    /// <summary>
    /// Twenty components, a root bone plus four child bones for each of four flags, all driven as
    /// group 0 of PlayAnims.
    /// </summary>
    private Animation[] flagAnims;
    /// <summary>
    /// Each tree array holds a root bone and two child bones; treeAnim0 to treeAnim3 are groups 1
    /// to 4 of PlayAnims.
    /// </summary>
    private Animation[] treeAnim0;
    private Animation[] treeAnim1;
    private Animation[] treeAnim2;
    private Animation[] treeAnim3;

    /// <summary>
    /// Renderer whose material texture offset DoUpdate advances along x each frame.
    /// </summary>
    private MeshRenderer waterAnimation;

    /// <summary>
    /// Exactly three clouds; DoUpdate indexes 0 to 2 directly and pairs each with one of the cloud
    /// speed fields.
    /// </summary>
    private GameObject[] cloudObjects;
    
    
    //=========================================================================
    class MainState : LgFsmState 
    {
        protected BaEnvironmentFsm mainFsm;
        /// <summary>
        /// Seconds since the last random animation retrigger, not the frame delta.
        /// </summary>
        private float deltaTime;
        /// <summary>
        /// Random wait, between 0.5 and 5 seconds, before the next retrigger.
        /// </summary>
        private float nextRandTime;

        /// <summary>
        /// Per-cloud speeds in units per second along local x, each drawn from 3.5 to 10.
        /// </summary>
        private float cloud1Speed;
		private float cloud2Speed;
		private float cloud3Speed;
		
        public MainState(LgFsm parent)  : base(parent)
        {
            // The cast relies on the parent being a BaEnvironmentFsm; the constructor passes
            // itself.
            mainFsm = (BaEnvironmentFsm)parent;
        }
        
        public override void DoUpdate()
        {
            deltaTime += this.GetDeltaTime();

            // Once the wait has passed, the timer restarts, a new wait is drawn and one group is
            // picked; only a draw of 0 to 4 matches a group in PlayAnims, and -1 is never drawn,
            // so one tick never touches all groups.
            if(deltaTime >= nextRandTime)
            {
                deltaTime = 0f;
                nextRandTime = LgBaseClass.RandomFloat(0.5f, 5f);
                mainFsm.PlayAnims(LgBaseClass.RandomInt(0,6));
            }
            
            // water
            MeshRenderer mr = mainFsm.waterAnimation;
            // Scrolls 0.1 texture units per second; at 60 frames per second each frame adds about
            // 0.0017, so after 10 seconds the offset has moved by a whole texture width while y
            // stays put.
            mr.material.mainTextureOffset = new Vector2(mr.material.mainTextureOffset.x + this.GetDeltaTime()*0.1f, mr.material.mainTextureOffset.y);

            // clouds
            mainFsm.cloudObjects[0].transform.Translate(cloud1Speed * GetDeltaTime(), 0f, 0f);
            mainFsm.cloudObjects[1].transform.Translate(cloud2Speed * GetDeltaTime(), 0f ,0f);
            mainFsm.cloudObjects[2].transform.Translate(cloud3Speed * GetDeltaTime(), 0f, 0f);
            
            for(int i = 0; i < mainFsm.cloudObjects.Length; i++)
            {
                // A cloud past the end point goes back to the start x, keeping its height and
                // depth, and gets a new speed so each pass differs.
                if(mainFsm.cloudObjects[i].transform.position.x > mainFsm.cloudEndPos.x)
                {
                    mainFsm.cloudObjects[i].transform.position = new Vector3(mainFsm.cloudStartPos.x, mainFsm.cloudObjects[i].transform.position.y, mainFsm.cloudObjects[i].transform.position.z);

                    // The switch maps the array index onto the matching speed field.
                    switch(i)
                    {
                    case 0:
                        cloud1Speed = LgBaseClass.RandomFloat(3.5f,10f);
                        break;
                    case 1:
                        cloud2Speed = LgBaseClass.RandomFloat(3.5f, 10f);
                        break;
                    case 2:
                        cloud3Speed = LgBaseClass.RandomFloat(3.5f,10f);
                        break;
                    }
                }
            }
        }

        public override void EnterState()
        {
            // Each entry restarts the timer and draws fresh cloud speeds.
            deltaTime = 0f;
            nextRandTime = LgBaseClass.RandomFloat(0.5f, 5f);
            cloud1Speed = LgBaseClass.RandomFloat(3.5f, 10f);
            cloud2Speed = LgBaseClass.RandomFloat(3.5f, 10f);
            cloud3Speed = LgBaseClass.RandomFloat(3.5f, 10f);
        }
        public override void ExitState()
        {
        }
    }
    
    //-------------------------------------------------------------------------
    public BaEnvironmentFsm( string name) : base( name ) 
    {
        // Asserts that no other instance is live; Destroy clears onlyInstance so a new one can be
        // built afterwards.
        LgCore.DebugAssert( onlyInstance == null, "Can't create multiple BaEnvironmentFsm" );
        onlyInstance = this;

        // Must be found before cloudEndPos, which reads its MaxExtents child.
        environment = LgBaseClass.FindGameObject("Environment");

        #region Add flag animations
        // One list is reused for every group; ToArray returns a new array, so the later Clear
        // calls leave the arrays already built intact.
        ArrayList anims = new ArrayList();
        GameObject tmp = LgBaseClass.FindGameObject("MainFlagLeftRootBone_01");
        anims.Add(tmp.GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone02").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone03").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone04").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone05").GetComponent<Animation>());

        tmp = LgBaseClass.FindGameObject("MainFlagRightRootBone_01");
        anims.Add(tmp.GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone06").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone07").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone08").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone09").GetComponent<Animation>());

        tmp = LgBaseClass.FindGameObject("Upgrade4FlagLeftRootBone_01");
        anims.Add(tmp.GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone10").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone11").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone12").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone13").GetComponent<Animation>());

        tmp = LgBaseClass.FindGameObject("Upgrade4FlagRightRootBone_01");
        anims.Add(tmp.GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone16").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone17").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone18").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone19").GetComponent<Animation>());
        
        flagAnims = (Animation[])anims.ToArray(typeof(Animation));
        #endregion
        
        #region Add trees
        // Each tree gets its own array because PlayAnims plays a different clip name on each.
        anims.Clear();
        // TREES
        tmp = LgBaseClass.FindGameObject("Tree1RootBone_0");
        anims.Add(tmp.GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone22").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone23").GetComponent<Animation>());
		
        treeAnim0 = (Animation[])anims.ToArray(typeof(Animation));
        
        anims.Clear();
        tmp = LgBaseClass.FindGameObject("Tree2RootBone_0");
        anims.Add(tmp.GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone26").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone27").GetComponent<Animation>());
		
        treeAnim1 = (Animation[])anims.ToArray(typeof(Animation));
        
        anims.Clear();
        tmp = LgBaseClass.FindGameObject("Tree3RootBone_0");
        anims.Add(tmp.GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone14").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone15").GetComponent<Animation>());
		
        treeAnim2 = (Animation[])anims.ToArray(typeof(Animation));

        anims.Clear();
        tmp = LgBaseClass.FindGameObject("Tree3RootBone_01");
        anims.Add(tmp.GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone28").GetComponent<Animation>());
        anims.Add(LgBaseClass.FindChildObject(tmp, "Bone29").GetComponent<Animation>());
		
        treeAnim3 = (Animation[])anims.ToArray(typeof(Animation));	
        #endregion
        
        #region Clouds
        cloudObjects = new GameObject[3] {
            LgBaseClass.FindGameObject("Cloud_0"), 
            LgBaseClass.FindGameObject("Cloud_01"),
            LgBaseClass.FindGameObject("Cloud_02"),};
        
        // Read before SetInitialCloudLocations moves the clouds, so it holds Cloud_0's scene
        // position, not a random one.
        cloudStartPos = LgBaseClass.FindGameObject("Cloud_0").transform.position;
        cloudEndPos = LgBaseClass.FindChildObject(environment, "MaxExtents").transform.position;
        cloudEndPos.x += 125f;
        
        #endregion
        
        #region Animate water
        waterAnimation = LgBaseClass.FindGameObject("water2_20").GetComponent<MeshRenderer>();
        #endregion

        // Runs after both bounds are known, as it places clouds between them.
        SetInitialCloudLocations();
        // Passing -1 starts every group at once with random speeds.
        PlayAnims(-1);
        
        // Built here but only entered when Start swaps to it.
        mainState = new MainState(this);
    }
    
    //-------------------------------------------------------------------------
    public override void Destroy()
    {
        onlyInstance = null;
        base.Destroy();
    }
    
    //-------------------------------------------------------------------------
    public override void Start() 
    {
        base.Start();

        // Enters MainState, after which its DoUpdate drives all motion.
        SwapState(mainState);
    }
   
    //-------------------------------------------------------------------------
    public void PlayAnims(int specificIndex) 
    {
        // -1 selects every group; 0 to 4 select one group; any other value does nothing.
        if(specificIndex == 0 || specificIndex == -1)
        {
            foreach (Animation anim in flagAnims) 
            {
                // Loop mode is set on both the component and each of its states.
                anim.wrapMode = WrapMode.Loop;
                foreach (AnimationState state in anim) 
                {
                    // Flag speeds stay positive, from 0.5 to 1.5, so flags always play forward at
                    // varied paces.
                    state.speed = LgBaseClass.RandomFloat(0.5f, 1.5f);
                    state.wrapMode = WrapMode.Loop;
                }
                // Play runs only when the clip is not already playing, so a retrigger changes
                // speed without restarting the clip.
                if (!anim.IsPlaying("FlagAnim")) 
                    anim.Play("FlagAnim");
            }
        }
        
        if(specificIndex == 1 || specificIndex == -1)
        {
            foreach (Animation anim in treeAnim0) 
            {
                anim.wrapMode = WrapMode.Loop;
                foreach (AnimationState state in anim) 
                {
                    // Tree speeds range from -1.5 to 1.5, so a bone may play backward or almost
                    // freeze.
                    state.speed = LgBaseClass.RandomFloat(-1.5f, 1.5f);
                    state.wrapMode = WrapMode.Loop;
                }
                if (!anim.IsPlaying("Tree1")) anim.Play("Tree1");
            }
        }
        
        if(specificIndex == 2 || specificIndex == -1)
        {
            foreach (Animation anim in treeAnim1) 
            {
                anim.wrapMode = WrapMode.Loop;
                foreach (AnimationState state in anim) 
                {
                    state.speed = LgBaseClass.RandomFloat(-1.5f, 1.5f);
                    state.wrapMode = WrapMode.Loop;
                }
                if (!anim.IsPlaying("Tree2")) anim.Play("Tree2");
            }
        }
        
        if(specificIndex == 3 || specificIndex == -1)
        {
            foreach (Animation anim in treeAnim2) 
            {
                anim.wrapMode = WrapMode.Loop;
                foreach (AnimationState state in anim) 
                {
                    state.speed = LgBaseClass.RandomFloat(-1.5f, 1.5f);
                    state.wrapMode = WrapMode.Loop;
                }
                if (!anim.IsPlaying("Tree3")) anim.Play("Tree3");
            }        
        }
        
        if(specificIndex == 4 || specificIndex == -1)
        {
            foreach (Animation anim in treeAnim3) 
            {
                anim.wrapMode = WrapMode.Loop;
                foreach (AnimationState state in anim) 
                {
                    state.speed = LgBaseClass.RandomFloat(-1.5f, 1.5f);
                    state.wrapMode = WrapMode.Loop;
                }
                if (!anim.IsPlaying("Tree4")) anim.Play("Tree4");
            }        
        }
    }
    
    public void SetInitialCloudLocations()
    {
        foreach(GameObject cloud in cloudObjects)
        {
            // Gives each cloud a random x between the start and end points, so they do not begin
            // lined up; with a start of -50 and an end of 200, x may land anywhere in that span.
            cloud.transform.position = new Vector3(LgBaseClass.RandomFloat(cloudStartPos.x, cloudEndPos.x), cloud.transform.position.y, cloud.transform.position.z);
        }
    }
}
