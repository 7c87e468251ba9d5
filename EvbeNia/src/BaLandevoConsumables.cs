/*
 * Wraps a consumables catalog in one shared instance: the constructor records itself in a static
 * field that every static lookup reads. The tree can come from a hard-coded JSON string, from a
 * caller-supplied string, or from an editor-driven start-up. That start-up registers a polling
 * callback which asks the inherited w3Instance for a category tree by id. The callback waits for
 * the reply and, on an error or after ten seconds, loads a tree from PlayerPrefs or the editor
 * copy instead. The static lookups join a sub-category and an item name into a slash-separated
 * path and ask w3Instance for the matching item or items.
 */
using System;
using EvbeNia;
using UnityEngine;
using EvbeNia.ExternalIntegration.LandevoResources;

public class BaLandevoConsumables : BaW3Instance
{
	#region Privates
	/// <summary>
	/// Set only by the constructor and never cleared here, so it stays null until one instance has
	/// been built; every static accessor below reads the catalog through it.
	/// </summary>
	protected static BaLandevoConsumables onlyInstance;

	/// <summary>
	/// Seconds added up from Time.deltaTime on each InitializeEUpdate call, and reset to zero once
	/// the tree request is issued. Past 10 it triggers the fallback branch.
	/// </summary>
	private float deltaTimer;
	/// <summary>
	/// Starts true; InitializeEUpdate sets it false right after sending the tree request, so the
	/// request goes out at most once per instance.
	/// </summary>
	private bool needToInit;
	
	// Used when intializing from editor
	private int idFromEditor;
	/// <summary>
	/// The tree used as the default when PlayerPrefs holds nothing under "BaConsumables" and the
	/// fallback branch runs.
	/// </summary>
	private string treeFromEditor;
	#endregion

	public BaLandevoConsumables(int appID, int pubID, string buildVersion) : base(appID, pubID, buildVersion)
	{
		// A second construction fails the assertion, and the line after it then points
		// onlyInstance at the newer object.
		LgBaseClass.DebugAssert (onlyInstance == null, "Cannot instantiate more than one BaConsumables!");
		onlyInstance = this;

		deltaTimer = 0.0f;
		needToInit = true;
		idFromEditor = 0;
		treeFromEditor = string.Empty;
	}
	
	
	/// <summary>
	/// Returns null if read before any instance is built.
	/// </summary>
	public static BaLandevoConsumables OnlyInstance 
	{
		get { return onlyInstance; }
	}
	
	
	/// <summary>
	/// Sends the built-in catalog JSON to the two-argument overload under the key
	/// "BaLandevoConsumables". The JSON holds one root category with items, each carrying currency
	/// prices and Quantity, Prereqs and LocalImageName attributes.
	/// </summary>
	public void LoadLocalTree() 
	{
		LoadLocalTree("BaLandevoConsumables", "{\"Id\":77,\"Type\":1,\"DisplayName\":\"Consumables\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/\",\"Items\":[{\"Id\":556,\"Type\":2,\"DisplayName\":\"Boulders\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/consumables_556.png?ts=220112114434\",\"Attributes\":[{\"Id\":3073,\"ItemId\":556,\"Type\":2,\"Name\":\"AttributeId=3073\",\"CurrencyAction\":1,\"IsDefaultCurrencyForAction\":true,\"Currencies\":[{\"Id\":11,\"Value\":250,\"AlternateId\":\"Gold\"},{\"Id\":12,\"Value\":1,\"AlternateId\":\"Stone\"}]},{\"Id\":3074,\"ItemId\":556,\"Type\":3,\"Name\":\"Quantity\",\"Value\":\"5\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3075,\"ItemId\":556,\"Type\":3,\"Name\":\"Prereqs\",\"Value\":\"552\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3077,\"ItemId\":556,\"Type\":3,\"Name\":\"LocalImageName\",\"Value\":\"consumables_556\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"Deals massive damage in a large area.\"},{\"Id\":504,\"Type\":2,\"DisplayName\":\"Explosive Arrows\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/consumables_504.png?ts=220112114614\",\"Attributes\":[{\"Id\":3078,\"ItemId\":504,\"Type\":2,\"Name\":\"AttributeId=3078\",\"CurrencyAction\":1,\"IsDefaultCurrencyForAction\":true,\"Currencies\":[{\"Id\":11,\"Value\":125,\"AlternateId\":\"Gold\"}]},{\"Id\":3080,\"ItemId\":504,\"Type\":3,\"Name\":\"Prereqs\",\"Value\":\"532\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3081,\"ItemId\":504,\"Type\":3,\"Name\":\"LocalImageName\",\"Value\":\"consumables_504\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3082,\"ItemId\":504,\"Type\":3,\"Name\":\"Quantity\",\"Value\":\"10\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"Does heavy damage in a small area - knocking enemies backwards.\"},{\"Id\":498,\"Type\":2,\"DisplayName\":\"Flame Arrows\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/consumables_498.png?ts=220112114704\",\"Attributes\":[{\"Id\":2848,\"ItemId\":498,\"Type\":2,\"Name\":\"AttributeId=2848\",\"CurrencyAction\":1,\"IsDefaultCurrencyForAction\":true,\"Currencies\":[{\"Id\":13,\"Value\":1,\"AlternateId\":\"Diamonds\"},{\"Id\":11,\"Value\":200,\"AlternateId\":\"Gold\"}]},{\"Id\":3083,\"ItemId\":498,\"Type\":3,\"Name\":\"Prereqs\",\"Value\":\"542\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3084,\"ItemId\":498,\"Type\":3,\"Name\":\"LocalImageName\",\"Value\":\"consumables_498\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3085,\"ItemId\":498,\"Type\":3,\"Name\":\"Quantity\",\"Value\":\"20\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"Burns an area of the ground - damaging all enemies who cross it.\"},{\"Id\":502,\"Type\":2,\"DisplayName\":\"Frost Arrows\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/consumables_502.png?ts=220112114727\",\"Attributes\":[{\"Id\":3086,\"ItemId\":502,\"Type\":2,\"Name\":\"AttributeId=3086\",\"CurrencyAction\":1,\"IsDefaultCurrencyForAction\":true,\"Currencies\":[{\"Id\":13,\"Value\":1,\"AlternateId\":\"Diamonds\"},{\"Id\":11,\"Value\":200,\"AlternateId\":\"Gold\"}]},{\"Id\":3088,\"ItemId\":502,\"Type\":3,\"Name\":\"Prereqs\",\"Value\":\"541\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3089,\"ItemId\":502,\"Type\":3,\"Name\":\"LocalImageName\",\"Value\":\"consumables_502\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3090,\"ItemId\":502,\"Type\":3,\"Name\":\"Quantity\",\"Value\":\"30\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"Slows an enemy's approach for a few seconds.\"},{\"Id\":505,\"Type\":2,\"DisplayName\":\"Lightning Arrows\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/consumables_505.png?ts=220112114813\",\"Attributes\":[{\"Id\":3091,\"ItemId\":505,\"Type\":2,\"Name\":\"AttributeId=3091\",\"CurrencyAction\":1,\"IsDefaultCurrencyForAction\":true,\"Currencies\":[{\"Id\":13,\"Value\":1,\"AlternateId\":\"Diamonds\"},{\"Id\":11,\"Value\":200,\"AlternateId\":\"Gold\"}]},{\"Id\":3093,\"ItemId\":505,\"Type\":3,\"Name\":\"Prereqs\",\"Value\":\"545\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3094,\"ItemId\":505,\"Type\":3,\"Name\":\"LocalImageName\",\"Value\":\"consumables_505\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3095,\"ItemId\":505,\"Type\":3,\"Name\":\"Quantity\",\"Value\":\"75\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"Stuns an enemy for a short time.\"},{\"Id\":503,\"Type\":2,\"DisplayName\":\"Poison Arrows\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/consumables_503.png?ts=220112114849\",\"Attributes\":[{\"Id\":3097,\"ItemId\":503,\"Type\":2,\"Name\":\"AttributeId=3097\",\"CurrencyAction\":1,\"IsDefaultCurrencyForAction\":true,\"Currencies\":[{\"Id\":11,\"Value\":125,\"AlternateId\":\"Gold\"}]},{\"Id\":3098,\"ItemId\":503,\"Type\":3,\"Name\":\"Prereqs\",\"Value\":\"531\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3099,\"ItemId\":503,\"Type\":3,\"Name\":\"LocalImageName\",\"Value\":\"consumables_503\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3100,\"ItemId\":503,\"Type\":3,\"Name\":\"Quantity\",\"Value\":\"75\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"Deals a small amount of damage to an enemy every second.\"},{\"Id\":555,\"Type\":2,\"DisplayName\":\"Seeker Arrows\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/consumables_555.png?ts=220112114924\",\"Attributes\":[{\"Id\":3101,\"ItemId\":555,\"Type\":2,\"Name\":\"AttributeId=3101\",\"CurrencyAction\":1,\"IsDefaultCurrencyForAction\":true,\"Currencies\":[{\"Id\":11,\"Value\":125,\"AlternateId\":\"Gold\"}]},{\"Id\":3103,\"ItemId\":555,\"Type\":3,\"Name\":\"Prereqs\",\"Value\":\"533\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3104,\"ItemId\":555,\"Type\":3,\"Name\":\"LocalImageName\",\"Value\":\"consumables_555\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3105,\"ItemId\":555,\"Type\":3,\"Name\":\"Quantity\",\"Value\":\"60\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"Fast firing arrows that home in on nearby enemies.\"},{\"Id\":558,\"Type\":2,\"DisplayName\":\"Volley of Arrows\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/consumables_558.png?ts=220112115004\",\"Attributes\":[{\"Id\":3107,\"ItemId\":558,\"Type\":2,\"Name\":\"AttributeId=3107\",\"CurrencyAction\":1,\"IsDefaultCurrencyForAction\":true,\"Currencies\":[{\"Id\":11,\"Value\":100,\"AlternateId\":\"Gold\"}]},{\"Id\":3108,\"ItemId\":558,\"Type\":3,\"Name\":\"Prereqs\",\"Value\":\"514\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3109,\"ItemId\":558,\"Type\":3,\"Name\":\"LocalImageName\",\"Value\":\"consumables_558\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3110,\"ItemId\":558,\"Type\":3,\"Name\":\"Quantity\",\"Value\":\"40\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"Arrows rain down on enemies in a large area.\"}],\"RootType\":1}");
	}

	public void LoadTree(string treeToLoad) 
	{
		// Loads the given JSON under a key that no other caller in this class uses, so it stays
		// apart from the bundled tree stored under "BaLandevoConsumables".
		LoadLocalTree("StringThatWillMostLikelyNeverBeUsed", treeToLoad);
	}

	/// <summary>
	/// Call on an already constructed instance. The stored id and tree are only read later, by
	/// InitializeEUpdate, which this method adds to UpdateFunctionList. Calling it twice adds the
	/// callback twice, and both copies share needToInit and deltaTimer.
	/// </summary>
	public void InitializeFromEditor(int consumablesId, string catTree)
	{
		idFromEditor = consumablesId;
		treeFromEditor = catTree;
		
		UpdateFunctionList.Add(InitializeEUpdate);
	}

	/// <summary>
	/// A three-way state machine driven by needToInit and by w3Instance's isDone and hasError
	/// flags. The index argument is the callback's own slot, which it queues for removal once it
	/// finishes. With about 0.016 s per call, the 10 s timeout takes roughly 625 calls after the
	/// request is sent.
	/// </summary>
	private void InitializeEUpdate(int index)
	{
		// The clock runs even before the request is sent. If w3Instance stays busy for over 10
		// seconds, the last branch fires without a request ever being made.
		deltaTimer += Time.deltaTime;
		
		// Need to intialize the tree
		if (needToInit && w3Instance.isDone) 
		{
			// Call to get up to date tree
			w3Instance.Request_GetCategoryTree(idFromEditor);
			// Cleared right after the request so the next call can reach the success or error
			// branch instead of requesting again.
			needToInit = false;
			// Restarting the clock here makes the 10 s limit count from the request, not from the
			// first call.
			deltaTimer = 0.0f;
		}
		// We did intialize the tree - display success
		else if (!needToInit && w3Instance.isDone && !w3Instance.hasError)
		{
			// The callback adds its own index to the removal list rather than taking itself out of
			// UpdateFunctionList directly.
			UpdateFunctionRemovalList.Add(index);
			// isInitialized is set on success and on the fallback path alike, so it does not tell
			// the two apart.
			isInitialized = true;
			deltaTimer = 0.0f;
		}
		// The tree request failed or timed out - display local
		else if ((!needToInit && w3Instance.isDone && w3Instance.hasError) || deltaTimer > 10.0f)
		{
			UpdateFunctionRemovalList.Add(index);
			isInitialized = true;
			deltaTimer = 0.0f;
			// The stored string under "BaConsumables" wins over the editor copy. The editor tree
			// is used only when PlayerPrefs has no such key.
			w3Instance.AddJSONTree(PlayerPrefs.GetString("BaConsumables", treeFromEditor));
		}
	}

	// This static function does the work of calling to LandevoCatalog and HAS to already be initialized.
	public static Item GetConsumable(string name)
	{
		// If the assertion lets execution go on with a null instance, the overload called next
		// fails at onlyInstance.w3Instance with a NullReferenceException.
		LgBaseClass.DebugAssert(onlyInstance != null, "Cannot call GetConsumable without initializing BaConsumables!");
		return GetConsumable(name, string.Empty);	
	}

	/// <summary>
	/// Builds "subCategoryPath/name", or just name when the sub-category is empty. For example,
	/// ("Frost Arrows", "Arrows") gives "Arrows/Frost Arrows", while ("Boulders", "") gives
	/// "Boulders". A null sub-category is not equal to string.Empty, so it gives "/Boulders".
	/// </summary>
	public static Item GetConsumable(string name, string subCategoryPath)
	{
		LgBaseClass.DebugAssert(onlyInstance != null, "Cannot call GetConsumable without initializing BaConsumables!");
		string tempPath = string.Empty;
		if (subCategoryPath != string.Empty)
		{
			tempPath = tempPath + subCategoryPath + "/";
		}
		tempPath += name;
		
		// Whatever w3Instance.GetItem returns for the path is passed straight back to the caller.
		return onlyInstance.w3Instance.GetItem(tempPath);
	}
	
	/// <summary>
	/// Passes the sub-category path on unchanged, with no trailing slash and no item name. Both
	/// null and empty turn into an empty path, because adding null to a string adds nothing.
	/// </summary>
	public static Item[] GetConsumables(string subCategoryPath)
	{
		LgBaseClass.DebugAssert(onlyInstance != null, "Cannot call GetConsumables without initializing BaConsumables!");
		string tempPath = string.Empty;
		
		if (subCategoryPath != string.Empty)
		{
			tempPath += subCategoryPath;
		}
		
		// Returns w3Instance.GetItems's result for the path without checking or filtering it.
		return onlyInstance.w3Instance.GetItems(tempPath);
	}
}
