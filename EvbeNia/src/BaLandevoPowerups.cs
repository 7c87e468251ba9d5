/*
 * Holds a single instance that serves power-up items from a category tree kept in the inherited
 * w3Instance. For editor use, InitializeFromEditor stores a category id and a fallback JSON tree
 * and queues InitializeEUpdate on the inherited update list. Each call of that callback advances a
 * small state machine: it requests the tree once the connection is idle, then marks the instance
 * initialized on success, or loads the fallback tree after an error or a 10 second timeout.
 * GetPowerup and GetPowerups turn a name and an optional subcategory into a slash-separated lookup
 * path.
 */
using System;
using UnityEngine;
using EvbeNia.ExternalIntegration.LandevoResources;

public class BaLandevoPowerups : BaW3Instance
{
	protected static BaLandevoPowerups onlyInstance;

	private float deltaTimer;
	
    	private bool needToInit;

    public static BaLandevoPowerups OnlyInstance
    {
        get {
            return onlyInstance;
        }
    }

    public BaLandevoPowerups(int appID, int pubID, string buildVersion) : base(appID, pubID, buildVersion) {
		EvbeNia.LgBaseClass.DebugAssert(onlyInstance == null,"Cannot instantiate more than one BaPowerups!");
		onlyInstance = this;


		deltaTimer = 0;
		needToInit = true;
	}

	public void LoadLocalTree() {
		LoadLocalTree("BaLandevoPowerups", "{\"Id\":85,\"DisplayName\":\"Powerups\",\"Items\":[{\"Id\":560,\"DisplayName\":\"Archer1\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":50,\"AlternateId\":\"Gold\"}]},{\"Name\":\"ShortDescription\",\"Value\":\"Archer\"}],\"Description\":\"Shoots at the horde from his tower.\"},{\"Id\":561,\"DisplayName\":\"Blacksmith1\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":75,\"AlternateId\":\"Gold\"}]},{\"Name\":\"ShortDescription\",\"Value\":\"Blacksmith\"}],\"Description\":\"Mends the castle walls between waves.\"},{\"Id\":562,\"DisplayName\":\"Bowyer1\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":100,\"AlternateId\":\"Gold\"}]},{\"Name\":\"ShortDescription\",\"Value\":\"Bowyer\"}],\"Description\":\"Restrings your bows so they recharge faster.\"},{\"Id\":563,\"DisplayName\":\"Fletcher1\",\"Attributes\":[{\"Currencies\":[{\"Id\":11,\"Value\":100,\"AlternateId\":\"Gold\"}]},{\"Name\":\"ShortDescription\",\"Value\":\"Fletcher\"}],\"Description\":\"Keeps your quivers full of special arrows.\"}]}");
	}

	/**	Editor mode functions ------------------------------------------------------------------------*/

	int idFromEditor;
	string treeFromEditor;

	public void InitializeFromEditor(int consumablesId, string catTree) {
		idFromEditor = consumablesId;
		treeFromEditor = catTree;

		UpdateFunctionList.Add(new Action<int>(InitializeEUpdate));
	}
	
	/// <summary>
	/// While needToInit is true the request is still unsent. After it is sent, isDone with no error
	/// completes, while an error or deltaTimer above 10 seconds falls back to treeFromEditor. The
	/// timer also runs before the request is sent, so a connection that stays busy past 10 seconds
	/// leads straight to the fallback.
	/// </summary>
	private void InitializeEUpdate( int index ) {
		deltaTimer += Time.deltaTime;
		
		if(needToInit && w3Instance.isDone) {
			w3Instance.Request_GetCategoryTree(idFromEditor);			
			needToInit = false;
			deltaTimer = 0;
		}
		else if(!needToInit && w3Instance.isDone && !w3Instance.hasError) {
			// Adding the index to UpdateFunctionRemovalList stops further calls of this callback;
			// isInitialized is set on both the success branch and the fallback branch.
			UpdateFunctionRemovalList.Add(index);
			isInitialized = true;
			deltaTimer = 0;
		}else if((!needToInit && w3Instance.isDone && w3Instance.hasError) || deltaTimer > 10f) {
			UpdateFunctionRemovalList.Add(index);
			isInitialized = true;
			deltaTimer = 0;
			w3Instance.AddJSONTree(treeFromEditor);
		}
	}

	public static Item GetPowerup( string name ) {
		EvbeNia.LgBaseClass.DebugAssert(onlyInstance != null,"Cannot call GetPowerup without initializing BaQuests!");
		return GetPowerup(name,string.Empty);
	}
	
	// Gets a Power up given it's name and the subcategory path from the server
	public static Item GetPowerup( string name, string subCategoryPath ) {
		EvbeNia.LgBaseClass.DebugAssert(onlyInstance != null,"Cannot call GetPowerup without initializing BaQuests!");
		
		string itemPath = string.Empty;
		
		if(subCategoryPath != string.Empty) {
			itemPath = itemPath + subCategoryPath + "/" ;
		}
		
		itemPath += name;
		
		return onlyInstance.w3Instance.GetItem(itemPath);
	}

	// Returns all of the items under a given path
	public static Item[] GetPowerups( string subCategoryPath ) {
		EvbeNia.LgBaseClass.DebugAssert(onlyInstance != null,"Cannot call GetPowerups without initializing BaPowerups!");
		
		string itemPath = string.Empty;
		
		if(subCategoryPath != string.Empty) {
			itemPath += subCategoryPath;
		}
		
		return onlyInstance.w3Instance.GetItems(itemPath);
	}
	
	// Only here so we can call LoadTree from the editor
	public void LoadTree(string treeToLoad) {
		LoadLocalTree("StringThatWillMostLikelyNeverBeUsed",treeToLoad);
	}
	
}
