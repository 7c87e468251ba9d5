/*
 * Runs one area-of-effect instance as a small state machine. The constructor registers it with
 * BaAoEManager in either the instant or the regular list. Start subscribes it to LgFsmManager and
 * enters InitState, which spawns a marker GameObject at the epicentre, plays particles for its
 * type and swaps straight to ActiveState. ActiveState adds up frame time and calls Destroy once
 * the total passes the data's duration; Destroy removes it from the same list and destroys the
 * marker. The getters hand AoEData values to callers.
 */
using UnityEngine;
using EvbeNia.FsmManagement;

public enum AoEType
{
	Explosion = 0,
	Catapult,
	Fire,
}

[System.Serializable]
public class BaAoEFsm : LgFsm
{
	private InitState initState;
	private ActiveState activeState;

	private AoEData aoeData;
	
	private GameObject areaOfEffect;
	
	private bool isInstant = false;

	/// <summary>
	/// The instant flag picks the BaAoEManager list, and Destroy reads the same flag so removal
	/// matches registration.
	/// </summary>
	public BaAoEFsm(string name, AoEData data, bool instant) : base( name) 
	{
		aoeData = data;
		isInstant = instant;
		
		initState = new InitState(this);
		activeState = new ActiveState(this);
		if(isInstant)
			BaAoEManager.AddInstantEffect(this);
		else
			BaAoEManager.AddEffect(this);
	}

	override public void Destroy()
	{
		if(isInstant)
			BaAoEManager.RemoveInstantEffect(this);
		else
			BaAoEManager.RemoveEffect(this);
		Object.Destroy(areaOfEffect);
		base.Destroy();
	}

	override public void Start()
	{
		LgFsmManager.onlyInstance.AddListener(this);
		SwapState(initState);
	}

	override public void Stop()
	{
		LgFsmManager.onlyInstance.RemoveListener(this);
	}
	
	
	public bool InRangeOfEffect(Vector3 position)
	{
		bool inRange = false;
		// Only the x axis is compared: with epicentre x 10 and max distance 3, x 13 is in range
		// and x 13.1 is not.
		if(Mathf.Abs(position.x - aoeData.ThisPosition.x) <= aoeData.ThisMaxDistForEffect)
		{
			inRange = true;
		}
			
		return inRange;
	}
	
	public float GetMaxDist()
	{
		return aoeData.ThisMaxDistForEffect;
	}
	
	public float GetKnockbackAmount()
	{
		return aoeData.ThisKnockback;
	}
	
	public float GetDamage()
	{
		return aoeData.ThisDamage;
	}
	
	public Vector3 GetEpicenterOfEffect()
	{
		return aoeData.ThisPosition;
	}
	
	public AoEType GetDamageType()
	{
		return aoeData.ThisType;
	}
	
	public AoEData GetAoEData()
	{
		return aoeData;
	}
	
	#region InitState
	protected class InitState : LgFsmState
	{
		protected BaAoEFsm mainFsm;

		private float deltaTime; 

		public InitState(LgFsm parent) : base (parent)
		{
			mainFsm = (BaAoEFsm)parent; 
		}

		public override void DoUpdate()
		{
		}

		public override void EnterState()
		{
			mainFsm.areaOfEffect = new GameObject(mainFsm.aoeData.ThisType.ToString() + " : AreaOfEffect");
			// ThisSize sets the x and y scale, while depth is fixed at 20.
			mainFsm.areaOfEffect.transform.localScale = new Vector3(mainFsm.aoeData.ThisSize.x,mainFsm.aoeData.ThisSize.y, 20f);
			mainFsm.areaOfEffect.transform.position = mainFsm.aoeData.ThisPosition;
			switch(mainFsm.aoeData.ThisType)
			{
			case AoEType.Explosion:
				BaLevelFsm.smallExplosionImpactParticles.PlayParticleAtPosition(mainFsm.areaOfEffect.transform.position);
				break;
			case AoEType.Fire:
				// Fire particles are emitted one unit above the path height at the epicentre, for
				// 8 seconds.
				BaLevelFsm.groundFireParticles.EmitAtPositionForDuration(new Vector3(mainFsm.areaOfEffect.transform.position.x, BaLevelFsm.GetPathHeight(mainFsm.areaOfEffect.transform.position)+1f, mainFsm.areaOfEffect.transform.position.z), 8.0f);
				break;
			case AoEType.Catapult:
				BaLevelFsm.boulderImpactParticles.PlayParticleAtPosition(mainFsm.areaOfEffect.transform.position);
				break;
			}
			mainFsm.SwapState(mainFsm.activeState);

		}

		public override void ExitState()
		{
		}

	}
	#endregion

	
	#region ActiveState
	protected class ActiveState : LgFsmState
	{
		protected BaAoEFsm mainFsm;

		private float deltaTime; 


		public ActiveState(LgFsm parent) : base (parent)
		{
			mainFsm = (BaAoEFsm)parent; 
		}

		public override void DoUpdate()
		{
			// The check runs before this frame's time is added, so destruction happens on the
			// update after the total first exceeds the duration.
			if(deltaTime > mainFsm.aoeData.ThisDuration)
				mainFsm.Destroy();
			deltaTime+=GetDeltaTime();
		}

		public override void EnterState()
		{
			deltaTime = 0.0f;
		}

		public override void ExitState()
		{
		}

	}
	#endregion

}
