using System;
using System.Collections.Generic;

using UnityEngine;

using EvbeNia;
using EvbeNia.ExternalIntegration;
using EvbeNia.LGJSON;

/// <summary>
/// The base WaybackIt class, meant to be extended by a WaybackIt subclass that uses this class.
/// </summary>
public abstract class BaW3Instance : LgBaseClass {
	
	/// <summary>
	/// The instance of <see cref="LgLANDEVO"/> being used to connect to Wayback and pull down data.
	/// </summary>
	protected LgLANDEVO w3Instance;
	
	/// <summary>
	/// The WaybackIt assigned application id.  It is required for all API calls to WaybackIt and defines the
	/// individual game.
	/// </summary>
	protected int applicationIdentifier;
	
	/// <summary>
	/// The WaybackId assigned publisher id.  It is required for all API calls to WaybackIt.
	/// </summary>
	protected int publisherIdentifier;
	
	/// <summary>
	/// The version of the game on the PLAY website, to allow for version comparison between when the game was
	/// downloaded and what is currently on the PLAY server.
	/// </summary>
	protected string buildVersion;
	
	/// <summary>
	/// If there is an implicit data tree (e.g. PurpleStragglers), put it here for later reference.
	/// </summary>
	protected string implicitPath;
	
	/// <summary>
	/// Flag indicating if we've used a saved tree or not.
	/// </summary>
	protected bool isInitialized;
	
	/// <summary>
	/// Flag indicating if we should use a constant tree we shipped with the app.
	/// </summary>
	protected bool useConstantLocalTree;
	
	/// <summary>
	/// Used to allow for timed execution of a function or set of functions to allow the LGJSON loading to complete.
	/// Does not like coroutines (which would normally be used for something like this.)
	/// </summary>
	protected List<Action<int>> UpdateFunctionList;

	/// <summary>
	/// Holds a list of indices to indicate which member of the list above we wish to remove when we are done with the
	/// above structure.  It can not be modified while we iterate over the structure above.
	/// </summary>
	protected List<int> UpdateFunctionRemovalList;
	
	/// <summary>
	/// Starts a session only when none exists yet, so several instances can share one.
	/// </summary>
	public BaW3Instance(int appID, int pubID, string buildVersion) {
		applicationIdentifier = appID;
		publisherIdentifier = pubID;
		this.buildVersion = buildVersion;
		
		implicitPath = string.Empty;
		isInitialized = false;
		useConstantLocalTree = false;
		UpdateFunctionList = new List<Action<int>>();
		UpdateFunctionRemovalList = new List<int>();
		
		w3Instance = new LgLANDEVO(appID, pubID);
		if (!LgLANDEVO.InSession()) {
			w3Instance.Request_CreateSession();
		}
	}
	
	/// <summary>
	/// Convenience function to cut down on the text required to rotate between the two tree options, along with the
	/// UserPrefs persistence.
	/// </summary>
	/// <param name='playerPrefName'>
	/// The name of the UserPrefs file to save to/read from.
	/// </param>
	/// <param name='defaultTree'>
	/// The JSON tree string (PLAY format) that we are reading in.
	/// </param>
	protected void LoadLocalTree(string playerPrefName, string defaultTree) {
		// A saved tree in player prefs wins; the shipped default is used only when none was saved.
		string treePref = PlayerPrefs.GetString(playerPrefName, string.Empty);
		if (treePref == string.Empty) {
			useConstantLocalTree = true;
			w3Instance.AddJSONTree(defaultTree);
		} else {
			w3Instance.AddJSONTree(treePref);
		}
	}
	
	// are we running with an implicit tree?
	public bool IsInitialized() { return isInitialized; }
	
	/// <summary>
	/// Gets an instace to the underlying WaybackIt (LANDEVO) class in case we need to do
	/// specialized queries.
	/// </summary>
	/// <returns>
	/// Instance of <see cref="LgLANDEVO"/>
	/// </returns>
	public LgLANDEVO GetW3Instance() { return w3Instance; }

	/// <summary>
	/// Update this instance by firing off any functions we've added with <see cref="AddUpdateFunction"/>
	/// and then clearing the lists.
	/// </summary>
	public virtual void DoUpdate() {
		// firstly we are going to free up the callers to add to our master update list while we are working!
		foreach(Action<int> action in UpdateFunctionList.ToArray()) {
			// IndexOf finds the first equal delegate, so the same action added twice gets the
			// earlier index.
			action( UpdateFunctionList.IndexOf(action) );
		}
		
		// we are purposefully *not* using Clear
		// we don't want to remove any functions that the caller added while we were iterating over the function list
		// we also don't want to delete all removals and have the index point to the wrong action!
		UpdateFunctionRemovalList.Sort();
		for (int i = UpdateFunctionRemovalList.Count - 1; i >= 0; --i) {
			UpdateFunctionList.RemoveAt(UpdateFunctionRemovalList[i]);
		}
		UpdateFunctionRemovalList.Clear();
	}
	
	/// <summary>
	/// Call this to have an action (e.g. 'delegate like') called later when the app
	/// instance has finished initializing.  The action should take one parameter,
	/// which is the index of the action in the list to allow the action to remove itself.
	/// </summary>
	public virtual void AddUpdateFunction(Action<int> action) {
		// The action receives its index and is expected to add that index to
		// UpdateFunctionRemovalList to stop being called.
		UpdateFunctionList.Add(action);
	}
	
	/// <summary>
	/// Call this to actually initialize the LGJSON tree on the object.  When it is
	/// finished, set any external members to this instance to keep track of your instance.
	/// See BaWaybackIt.Initialize for a working example.
	/// </summary>
	public virtual void Initialize() {
		
	}
}
