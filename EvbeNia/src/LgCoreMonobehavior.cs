/*
 * Unity component that forwards its MonoBehaviour lifecycle messages to the LgCore singleton. Each
 * forward is skipped while LgCore.onlyInstance is null.
 */
using System;
using EvbeNia;
using EvbeNia.FileIO;
using EvbeNia.DeviceCommunication;
using UnityEngine;

public class LgCoreMonobehavior : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Holds whichever instance ran Awake most recently.
	/// </summary>
	public static MonoBehaviour onlyInstance = null;
	
	public LgCoreMonobehavior () { }
	
	void Awake()
	{
		// Set before the core check, so the component is reachable even when no core exists.
		onlyInstance = this;
		if (LgCore.onlyInstance != null)
		{
		    LgCore.onlyInstance.DoAwake();
		}
	}
	
	void Start ()
	{
		if (LgCore.onlyInstance != null)
		{
		    LgCore.onlyInstance.DoStart();
		}
	}
	
	void OnDisable()
	{
		if (LgCore.onlyInstance != null)
		{
		    LgCore.onlyInstance.DoDisable();
		}
	}
	
	void OnEnable()
	{
		if (LgCore.onlyInstance != null)
		{
		    LgCore.onlyInstance.DoEnable();
		}
	}
		
	void Update()
	{
		if (LgCore.onlyInstance != null)
		{
		    LgCore.onlyInstance.DoUpdate();
		}
	}
	
	void LateUpdate()
	{
		if (LgCore.onlyInstance != null)
		{
		    LgCore.onlyInstance.DoLateUpdate();
		}
	}
	
	void FixedUpdate()
	{
		if (LgCore.onlyInstance != null)
		{
		    LgCore.onlyInstance.DoFixedUpdate();
		}
	}
	
	void OnGUI()
	{
		if (LgCore.onlyInstance != null)
		{
		    LgCore.onlyInstance.DoOnGUI();
		}
	}
	
	void OnApplicationPause(Boolean paused)
	{
		if (LgCore.onlyInstance != null)
		{
		    // The paused flag from Unity is passed through unchanged.
		    LgCore.onlyInstance.DoOnApplicationPause(paused);
		}
	}
	
	void OnApplicationQuit()
	{
		if (LgCore.onlyInstance != null)
		{
		    LgCore.onlyInstance.DoOnApplicationQuit();
		}
	}
}
