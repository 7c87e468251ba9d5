using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;

#if UNITY_EDITOR
using UnityEditor;
#endif

#region Android

public abstract class LgEtceteraApiHandlerFsm : LgPersistentFsm
{
	public int loadingIndicatorCount = 0;
	
	public LgEtceteraApiHandlerFsm() : base("LgEtceteraApiHandlerFsm")
	{
	}

	public virtual ILgEtceteraApi GetApi()
	{
		LgBaseClass.DebugAssert(false, "This must be implemented by the base class");
		return null;
	}

	public virtual void _ShowLoading(bool bShow)
	{
		LgBaseClass.DebugAssert(false, "This must be implemented by the base class");
	}
}

#endregion

/// <summary>
/// LG etcetera wrapper.
/// 
/// This handles the platform API calls, and passes on the information to listeners.
/// </summary>
public class LgEtceteraWrapper : LgManager
{
	#region variables

	// The api handler for the particular platform that the app is running on
	LgEtceteraApiHandlerFsm systemSpecificFsm = null;

	#endregion variables

	#region Constructors
	
	public LgEtceteraWrapper()
		: base("LgEtceteraWrapper")
	{
		LgBaseClass.DebugAssert(_onlyInstance == null, "Dont multiply create this class");
		_onlyInstance = this;

		systemSpecificFsm = new LgEtceteraAndroidFsm();
		
		LgBaseClass.DebugAssert(systemSpecificFsm != null,
							"Couldn't implement an api handling FSM for this platform!");

		systemSpecificFsm.Start();
	}
	#endregion

	#region Events and Accessors/Mutators
	// Used to handle firing events, or accessing non-standard ways of operation

	public static LgEtceteraWrapper onlyInstance
	{
		get
		{
			LgBaseClass.DebugAssert(_onlyInstance != null,
									"Referenced LgEtceteraWrapper before initializing it!");
			return _onlyInstance;
		}
		private set { _onlyInstance = value; }
	}

	public static ILgEtceteraApi GetApi()
	{
		return onlyInstance.systemSpecificFsm.GetApi();
	}

	public void FireReturnedFromWeb()
	{	
		object[] listeners_ = eventListeners.GetElementArray();
		foreach (ILgEtceteraListener lelistener in listeners_)
		{
			lelistener.ReturnedFromWeb();
		}
	}
	
	public void FireRatingComplete()
	{
		object[] listeners_ = eventListeners.GetElementArray();
		foreach (ILgEtceteraListener lelistener in listeners_)
		{
			lelistener.RatingComplete();
		}
	}
	
	public void FireMailComposerComplete()
	{
		object[] listeners_ = eventListeners.GetElementArray();
		foreach (ILgEtceteraListener lelistener in listeners_)
		{
			lelistener.MailComposerComplete();
		}
	}
	
	public void FireSMSComposerComplete()
	{
		object[] listeners_ = eventListeners.GetElementArray();
		foreach (ILgEtceteraListener lelistener in listeners_)
		{
			lelistener.SMSComposerComplete();
		}
	}
	#endregion Events and Accessors/Mutators
	
	/// <summary>
	/// LG - Singleton class. This only allows one instance of this class to exist at any time
	/// so we dont duplicate the class on accident.
	/// </summary>
	static LgEtceteraWrapper	_onlyInstance;
}
