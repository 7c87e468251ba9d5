using System;
using UnityEngine;
using EvbeNia.ExternalIntegration.LandevoResources;

/// <summary>
/// Singleton giving path-based access to image catalog items; the statics need one constructed
/// instance.
/// </summary>
public class BaLandevoImageStore : BaW3Instance
{
	protected static BaLandevoImageStore onlyInstance;

	private float deltaTimer;
	
    	private bool needToInit;

    public static BaLandevoImageStore OnlyInstance
    {
        get {
            return onlyInstance;
        }
    }

    /// <summary>
    /// A second construction trips the assert and would repoint the shared instance.
    /// </summary>
    public BaLandevoImageStore(int appID, int pubID, string buildVersion) : base(appID, pubID, buildVersion) {
		EvbeNia.LgBaseClass.DebugAssert(onlyInstance == null,"Cannot instantiate more than one BaLandevoImageStore!");
		onlyInstance = this;


		deltaTimer = 0;
		needToInit = true;
	}

	/**
	 * This is really only here for debugging purposes - you will need to update the string 
	 * to reference whatever your Image Store JSON tree is
	 */
	public void LoadLocalTree() {
		// www local file for iPhone does not work nicely, so we hard-code it:
		LoadLocalTree("BaLandevoImageStore","{\"Id\":81,\"Type\":1,\"DisplayName\":\"ImageStore\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/\",\"Items\":[{\"Id\":501,\"Type\":2,\"DisplayName\":\"default_consumable\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/bottle_red.png?ts=081211122742\",\"Attributes\":[{\"Id\":5289,\"ItemId\":501,\"Type\":3,\"Name\":\"LocalPath\",\"Value\":\"image_512_default\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"\"},{\"Id\":517,\"Type\":2,\"DisplayName\":\"default_powerup\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/image_512_default.png?ts=141211173426\",\"Attributes\":[{\"Id\":2883,\"ItemId\":517,\"Type\":3,\"Name\":\"LocalPath\",\"Value\":\"image_512_default\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"The default image used when a power up's image is still loading.\"},{\"Id\":513,\"Type\":2,\"DisplayName\":\"default_upgrade\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/image_512_default.png?ts=141211173426\",\"Attributes\":[{\"Id\":2859,\"ItemId\":513,\"Type\":3,\"Name\":\"LocalPath\",\"Value\":\"image_512_default\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"\"}],\"RootType\":2}");
	}

	public static Item GetImage( string name ) {
		EvbeNia.LgBaseClass.DebugAssert(onlyInstance != null,"Cannot call GetPowerup without initializing BaLandevoImageStore!");
		return GetImage(name,string.Empty);
	}
	
	// Gets an image item given its name and the subcategory path from the server
	public static Item GetImage( string name, string subCategoryPath ) {
		EvbeNia.LgBaseClass.DebugAssert(onlyInstance != null,"Cannot call GetPowerup without initializing BaLandevoImageStore!");
		
		string itemPath = string.Empty;
		
		if(subCategoryPath != string.Empty) {
			itemPath += subCategoryPath + "/" ;
		}
		
		itemPath += name;
		
		return onlyInstance.w3Instance.GetItem(itemPath);
	}

	// Returns all of the items under a given path
	public static Item[] GetImages( string subCategoryPath ) {
		EvbeNia.LgBaseClass.DebugAssert(onlyInstance != null,"Cannot call GetPowerups without initializing BaLandevoImageStore!");
		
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
