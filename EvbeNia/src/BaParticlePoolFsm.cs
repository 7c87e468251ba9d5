/*
 * Pools particle-effect objects cloned from the first child of a named parent object, and hands
 * them out through tickets or as fire-and-forget plays. BaParticleInstance wraps one pooled object
 * and its systems. Idle instances wait deactivated in a stack, and busy ones sit in a list from
 * oldest to newest use. When none is free, a request takes the oldest busy instance and may leave
 * its ticket starving. RunningState runs only while tickets or busy particles exist: it ages timed
 * tickets, recycles finished unticketed particles, refills starving tickets, and swaps to the null
 * state once all are back.
 */
using System.Collections.Generic;
using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.Audio;

/// <summary>
/// Wraps one pooled effect object; isActive mirrors the last Play or Stop call, not whether any
/// particle is still alive.
/// </summary>
public class BaParticleInstance
{
    
    private GameObject particleObject;  
    private ParticleSystem[] particles;
    public bool isActive;
    
    public BaParticleInstance(GameObject myGameObject)
    {
        this.particleObject = myGameObject;
        // GetComponentsInChildren includes systems on the object itself, so Play, Stop and
        // StillEmitting drive every system of the effect together.
        this.particles = particleObject.GetComponentsInChildren<ParticleSystem>();
    }

    public void SetParentAndPosition(Transform parentTransform, Vector3 localPosition)
    {
        // Reparenting before setting localPosition makes the position relative to the new parent,
        // so an effect attached to an anchor follows it.
        particleObject.transform.parent = parentTransform;
        particleObject.transform.localPosition = localPosition;
    }
    
    public void SetWorldPosition(Vector3 worldPosition)
    {
        particleObject.transform.position = worldPosition;
    }
    
    public bool StillEmitting()
    {
        // IsAlive(false) checks each system alone; children are already in the array, so the loop
        // covers them all. An object without systems reports false at once.
        foreach (ParticleSystem ps in particles)
        {
            if (ps.IsAlive(false))
            {
                return true;
            }
        }
        
        return false;
    }
    
    public void Play()
    {
        isActive = true;
        foreach (ParticleSystem ps in particles)
        {
            // Clear before Play discards leftover particles, so a reused instance restarts instead
            // of continuing a previous burst.
            ps.Clear();
            ps.Play();
        }
    }
    
    public void Stop()
    {
        isActive = false;
        foreach (ParticleSystem ps in particles)
        {
            // Stop halts emission but lets live particles fade, so StillEmitting stays true until
            // they die.
            ps.Stop();
        }
    }
    
    public ParticleSystem[] GetParticles()
    {
        return particles;
    }
    
    public GameObject GetGameObject()
    {
        return particleObject;
    }
}

/// <summary>
/// This is a FinateStateMachine that manages granting tickets to particle pools.
/// It can be set up in multiple different ways, when started, but cannot change
/// once started.
/// </summary>
public class BaParticlePoolFsm : LgFsm
{
    /// <summary>
    /// Seconds between RunningState sweeps for finished unticketed particles.
    /// </summary>
    private const float CHECK_COMPLETED_FREQUENCY = 0.25f;
    
    private RunningState runningState;
    private GameObject parentGameObject;
    /// <summary>
    /// Idle instances; every pushed instance is deactivated and popping reactivates it.
    /// </summary>
    private Stack<BaParticleInstance> availableParticles;
    /// <summary>
    /// Busy instances, oldest first: additions append, and reuse takes index 0 and re-appends, so
    /// reuse rotates round-robin.
    /// </summary>
    private List<BaParticleInstance> activeParticles;
    /// <summary>
    /// True only when no system of the prototype loops; only such pools have unticketed particles
    /// recycled by the sweep.
    /// </summary>
    private bool allOneShot;
    private bool share;
    
    private List<BaParticleTicket> activeTickets;
    private float recycleTime = CHECK_COMPLETED_FREQUENCY;
    /// <summary>
    /// Largest startLifetime among the prototype's systems; timed tickets stop emitting this long
    /// before they expire so particles can die out.
    /// </summary>
    private float maxLifetime;   
    /// <summary>
    /// Set when a ticket lost or never got a particle; RunningState then tries to serve every
    /// ticket without one.
    /// </summary>
    private bool particleNeeded;
    
    public BaParticlePoolFsm(string name) : base(name)
	{
        runningState    = new RunningState(this);
        availableParticles = new Stack<BaParticleInstance>();
        activeParticles = new List<BaParticleInstance>();
        activeTickets = new List<BaParticleTicket>();
	}
    
    public void Start(string parentObject, int maxParticles, bool share)
    {
        base.Start();
        
        this.share = share;
        this.parentGameObject= LgBaseClass.FindGameObject(parentObject);
        // The first child is the prototype and is itself pooled, so the pool holds maxParticles
        // instances: with 4, the prototype plus 3 clones. A value of 1 or less leaves only the
        // prototype.
        GameObject protoParticle = parentGameObject.transform.GetChild(0).gameObject;
        
        // Replacing the stack drops instances from any earlier Start; their objects are not
        // destroyed here.
        availableParticles= new Stack<BaParticleInstance>();
        PushToAvailable(new BaParticleInstance(protoParticle));
        
        allOneShot = true;
        maxLifetime = 0f;
        // Loop and lifetime are read from the prototype alone; every clone is instantiated from
        // it.
        foreach (ParticleSystem ps in protoParticle.GetComponentsInChildren<ParticleSystem>())
        {
            if (ps.loop)
            {
                allOneShot = false;
            }
            if (ps.startLifetime > maxLifetime)
            {
                maxLifetime = ps.startLifetime;
            }
        }
        
        for (int i = 1; i < maxParticles; ++i)
        {
            GameObject newParticleGameObject = (GameObject)GameObject.Instantiate(protoParticle);
            PushToAvailable(new BaParticleInstance(newParticleGameObject));
            // Clones sit under the pool parent at its origin, the same place returned instances go
            // back to.
            newParticleGameObject.transform.parent = parentGameObject.transform;
            newParticleGameObject.transform.localPosition = Vector3.zero;
        }

        // Starts idle. No update work happens until a ticket is granted or a particle is played.
        SwapState(null);
    }
    
    
    /// <summary>
    /// A ticket represents the right to use a particle until it is requested
    /// to return the ticket or it times out. 
    /// </summary>
    public class BaParticleTicket : IParticleTicket
    {
        /// <summary>
        /// When set, position is local to this anchor; when null, it is a world position.
        /// </summary>
        Transform anchorTransform;
        Vector3 position;
		/// <summary>
		/// Seconds left; counted down by RunningState only when hasLifeSpan is set.
		/// </summary>
		public float remainingLife;
        /// <summary>
        /// A duration of exactly zero makes the ticket last until ReturnTicket; any other value,
        /// even a negative one, makes it timed.
        /// </summary>
        public bool hasLifeSpan;
        public BaParticleInstance attachedParticle;
        public BaParticlePoolFsm myPool;
		
        public BaParticleTicket(BaParticlePoolFsm pool, Transform anchorTransform, Vector3 position, float duration)
        {
            this.anchorTransform= anchorTransform;
            this.position       = position;
            this.myPool         = pool;
            this.attachedParticle = null;
            this.remainingLife = duration;
            if (this.remainingLife == 0f)
            {
                this.hasLifeSpan = false;
            }
            else
            {
                this.hasLifeSpan = true;
            }
        }

        public void TakeParticle()
        {
            // Asserts when empty but still clears, leaving the ticket starving until the pool
            // gives it another instance.
            if (attachedParticle == null)
            {
                LgBaseClass.DebugAssert(false, "Attempting to Remove a particle from a ticket that has no attached particle");
            }
            this.attachedParticle= null;
        }
        
        public bool IsVisible()
        {
            return true;
        }

		public void GiveParticle(BaParticleInstance particle)
		{
        	// Asserts on a second give but still replaces the attached instance.
        	if (attachedParticle != null)
            {
                LgBaseClass.DebugAssert(false, "Attempting to Add a particle to a ticket that already has attached particle");
            }
            this.attachedParticle = particle;
			// With an anchor the instance is reparented to it; without one only the world position
			// changes and the current parent is kept.
			if (anchorTransform != null)
			{
                attachedParticle.SetParentAndPosition(anchorTransform, position);
			}
			else
			{
                attachedParticle.SetWorldPosition(position);
			}
		}
        
        public void ReturnTicket()
        {
            // Forwards to the pool so the attached instance, if any, goes back to the stack and
            // the ticket stops being tracked.
            myPool.ReturnTicket(this);
        }
        
        public ParticleSystem[] GetParticles()
        {
            // Forwards to the attached instance, which is null while the ticket waits for one.
            return attachedParticle.GetParticles();
        }
        
        public GameObject GetGameObject()
        {
            return attachedParticle.GetGameObject();
        }
    }

    void PushToAvailable(BaParticleInstance item)
    {
        // Deactivation keeps idle instances hidden until PopFromAvailable reactivates them.
        item.GetGameObject().SetActive(false);
        availableParticles.Push(item);
    }
    
    BaParticleInstance PopFromAvailable()
    {
        // Stack.Pop throws on an empty stack, so each caller checks availableParticles.Count
        // first.
        BaParticleInstance approved = availableParticles.Pop();
        approved.GetGameObject().SetActive(true);
        return approved;
    }
    
    /// <summary>
    /// Public interface to request and get a ticket to use a particle
    /// </summary>
    public IParticleTicket RequestTicket(Vector3 worldPosition)
    {
        // A null anchor makes the position world space.
        return RequestTicket(null, worldPosition);
    }

    /// <summary>
    /// Public interface to request and get a ticket to use a particle
    /// </summary>
    public IParticleTicket RequestTicket(Transform anchorTransform, Vector3 localPosition)
    {
        // Duration 0 yields an untimed ticket, so the caller must return it.
        return GrantTicket(anchorTransform, localPosition, 0);
    }
    
    public void EmitAtPositionForDuration(Vector3 worldPosition, float durationInSeconds)
    {
        // The ticket is not handed back; being timed, RunningState returns it. With duration 3 and
        // maxLifetime 1, emission runs for about 2 s, stops, and the ticket is returned after 3 s.
        GrantTicket(null, worldPosition, durationInSeconds);
    }
    
    /// <summary>
    /// Some Effects don't use the ticket system.  They don't care about the return time of the particle
    /// or anything like that.  They just set it off.
    /// </summary>
    public void PlayParticleAtPosition(Vector3 worldPosition)
    {
        // A free instance is used when one exists; otherwise the oldest busy one is restarted
        // here, and any ticket holding it is left without a particle and flagged for refill.
        if (availableParticles.Count > 0 )
        {
            BaParticleInstance singleUseParticle = PopFromAvailable();
            singleUseParticle.SetWorldPosition(worldPosition);
            singleUseParticle.Play();
            activeParticles.Add(singleUseParticle);
        }
        else
        {
            BaParticleInstance inUseParticle = activeParticles[0];
            activeParticles.RemoveAt(0);
            BaParticleTicket holdingTicket = FindAttachedTicket(inUseParticle);
            if (holdingTicket != null)
            {
                holdingTicket.TakeParticle();
                particleNeeded = true;
            }
            inUseParticle.Stop();
            inUseParticle.SetWorldPosition(worldPosition);
            inUseParticle.Play();
            activeParticles.Add(inUseParticle);
        }

        // Wakes the update loop so this particle can later be recycled and robbed tickets
        // refilled.
        if (IsNullState())
        {
            SwapState(runningState);
        }
    }
    
    IParticleTicket GrantTicket(Transform anchorTransform, Vector3 localPosition, float duration)
    {
    	 BaParticleTicket ticket = new BaParticleTicket(this, anchorTransform, localPosition, duration);
        // The ticket is tracked before it is served so FindAttachedTicket and the refill pass can
        // see it.
        activeTickets.Add(ticket);
        
         if (availableParticles.Count > 0)
        {
            GiveTicketAvailableParticle(ticket);
        }
        else if (ticket.IsVisible())
        {
            GiveTicketInUseParticle(ticket, true);
        }
        else
        {
            particleNeeded = true;
        }
        
        if (IsNullState())
        {
            SwapState(runningState);
        }

        return ticket;
    }
    
    BaParticleTicket FindAttachedTicket(BaParticleInstance particle)
    {
        // Linear scan; an instance is given only when freshly popped or after its old holder is
        // cleared, so at most one ticket matches. Returns null for unticketed instances.
        foreach(BaParticleTicket ticket in activeTickets)
        {
            if (ticket.attachedParticle == particle)
            {
                return ticket;
            }
        }
        
        return null;
    }

    void ReturnParticleToAvailablePool(BaParticleInstance particle)
    {
        // Stopping and reparenting to the pool parent detaches an instance from any anchor it
        // followed.
        activeParticles.Remove(particle);
        PushToAvailable(particle);
        particle.Stop();
        particle.SetParentAndPosition(parentGameObject.transform, Vector3.zero);
    }

    void GiveTicketAvailableParticle(BaParticleTicket ticket)
    {
    	BaParticleInstance particle = PopFromAvailable();
        // Clears the starving flag whenever any ticket receives a free instance.
        particleNeeded = false;
        ticket.GiveParticle(particle);
        activeParticles.Add(particle);
        particle.Play();
    }
    
    void GiveTicketInUseParticle(BaParticleTicket ticket, bool takeFromVisible)
    {
        //If there is no particle available it is because they are all in use
        BaParticleInstance particle = activeParticles[0];
        // The oldest instance moves to the end even when it is not handed over, so later calls
        // keep rotating through the list.
        activeParticles.RemoveAt(0);
        
        // Find the ticket holding this particle: 
        BaParticleTicket theOldTicket = FindAttachedTicket(particle);
        
        // Hands over if no ticket holds the instance, if the caller allows taking from visible
        // holders, or if the holder is not visible. GrantTicket passes true; the refill pass
        // passes share, so with share false a starving ticket only gets instances no ticket holds.
        if (theOldTicket == null || takeFromVisible || (!theOldTicket.IsVisible()))
        {
            if (theOldTicket != null)
            {
                theOldTicket.TakeParticle();
                // The robbed ticket now needs a particle, so the refill pass must run again.
                particleNeeded = true;
            }
            ticket.GiveParticle(particle);
            particle.Play();
        }
        
        activeParticles.Add(particle);
    }
    
    public  void ReturnTicket(BaParticleTicket ticket)
    {
        // A starving ticket has nothing to give back and is only removed from tracking.
        if (ticket.attachedParticle != null)
        {
            ReturnParticleToAvailablePool(ticket.attachedParticle);
        }
        activeTickets.Remove(ticket);
    }

    /// <summary>
    /// This is the default state for this Fsm. It just executes 
    /// the Update Method to keep the Particle Pools working.
    /// </summary>
    private class RunningState :  LgFsmState
    {
        protected BaParticlePoolFsm mainFsm;
        private	float    	checkTime;
        
        /// Get a Reference to the proper manager.
        public RunningState(LgFsm parent) : base(parent)
        {
            mainFsm = (BaParticlePoolFsm)parent;
        }
           
        // Do the Update call for the Monobehaviour pattern.
		public override void DoUpdate()
		{
			// Send Update to all of the tickets
            for( int i = mainFsm.activeTickets.Count -1; i >= 0; i--)
            {
                // Iterating backward lets ReturnTicket remove the current ticket without skipping
                // the next; untimed tickets are left alone.
                if (mainFsm.activeTickets[i].hasLifeSpan)
                {
                    mainFsm.activeTickets[i].remainingLife -= GetDeltaTime();
                    if (mainFsm.activeTickets[i].attachedParticle != null)
                    {
                        // Emission stops once remaining life is at or below maxLifetime, so
                        // emitted particles can finish before expiry; above that, a stopped
                        // instance is restarted.
                        if ( mainFsm.activeTickets[i].remainingLife - mainFsm.activeTickets[i].myPool.maxLifetime <= 0)
                        {
                            if (mainFsm.activeTickets[i].attachedParticle.isActive)
                            {
                                mainFsm.activeTickets[i].attachedParticle.Stop();
                            }
                        }
                        else
                        {
                            if (!mainFsm.activeTickets[i].attachedParticle.isActive)
                            {
                                mainFsm.activeTickets[i].attachedParticle.Play();
                            }
                        }
                    }

                    // Checked even without an instance, so a starving timed ticket still expires.
                    if (mainFsm.activeTickets[i].remainingLife <= 0)
                    {
                        mainFsm.activeTickets[i].ReturnTicket();
                    }
                }
            }

            // Check to see if there are particles that are finished
            if (checkTime > mainFsm.recycleTime)
            {
                // Only pools whose systems never loop are swept; a finished instance still held by
                // a ticket stays with it.
                if (mainFsm.allOneShot)
                {
                    for( int i = mainFsm.activeParticles.Count -1; i >= 0; i--)
                    {
                        if (!mainFsm.activeParticles[i].StillEmitting() && mainFsm.FindAttachedTicket(mainFsm.activeParticles[i]) == null)
                        {
                            mainFsm.ReturnParticleToAvailablePool(mainFsm.activeParticles[i]);
                        }
                    }
                }
                // With 0.1 s frames checkTime reads 0.1, 0.2, 0.3, and the fourth frame sweeps and
                // resets; a sweep frame adds no time.
                checkTime = 0;
            }
            else
            {
                checkTime += GetDeltaTime();
            }
            
            // see if any tickets need a particle and there is one available (common) or one is in use
            if (mainFsm.particleNeeded)
            {
                // Tickets without an instance are gathered first, then served from the most
                // recently granted one backward.
                List<BaParticleTicket> starvingTickets = new List<BaParticleTicket>();
                foreach (BaParticleTicket ticket in mainFsm.activeTickets)
                {
                    if (ticket.attachedParticle== null && ticket.IsVisible())
                    {
                       starvingTickets.Add(ticket);
                    }
                }

                for(int i = starvingTickets.Count -1 ; i >= 0; i--)
                {
                    if (mainFsm.availableParticles.Count > 0)
                    {
                        mainFsm.GiveTicketAvailableParticle(starvingTickets[i]);
                    }
                    else
                    {
                        // share decides whether starving tickets may take instances from other
                        // tickets or only from unticketed ones.
                        mainFsm.GiveTicketInUseParticle(starvingTickets[i], mainFsm.share);
                    }
                }
            }

            if (mainFsm.activeTickets.Count == 0 && mainFsm.activeParticles.Count == 0)
            {
                // The null state stops updates until the next grant or play swaps RunningState
                // back in.
                mainFsm.SwapState(null);
            }
		}

        public override void EnterState()
        {
            // Each entry starts a fresh sweep interval.
            checkTime = 0;
        }
        
        public override void ExitState()
        {
        }
    }
}
