/*
 * Gives static, singleton access to a tree of game parameters held in the inherited w3Instance,
 * looked up by paths built from the build version and an optional user segment. The constructor
 * registers the single instance, reads the segment from PlayerPrefs and prefixes both strings, so
 * it must run before any static accessor, since they all read through onlyInstance.
 * GetGameParameters and GetGameParameter look first under the segment item and then under the item
 * named after the build version, and Get and GetArray convert the single-value result.
 * GetServerMessage, GetEnemyParams and GetNewsItems each read one named item under the
 * build-version category and reshape its attributes into a dictionary or an array.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using EvbeNia.ExternalIntegration.LandevoResources;

public class BaLandevoGameParameters : BaW3Instance
{
	/// <summary>
	/// Set by the constructor; every static method reads through it, so calling one before
	/// construction dereferences null.
	/// </summary>
	protected static BaLandevoGameParameters onlyInstance;

	
	private float deltaTimer;
	/// <summary>
	/// Either empty, meaning no segment lookup is tried, or "seg" followed by the value stored
	/// under the BaUserSegment preference.
	/// </summary>
	private string userSegment;

    	private bool needToInitialize;

    public static BaLandevoGameParameters OnlyInstance
    {
        get {
            return onlyInstance;
        }
    }
	
	/// <summary>
	/// The prefixes make both strings usable as path parts: a build version "X" becomes "verX" and
	/// a stored segment "Y" becomes "segY". An empty stored segment stays empty, so the empty
	/// checks in the lookups skip it.
	/// </summary>
	public BaLandevoGameParameters(int appId, int pubId, string buildVersion) : base(appId, pubId, buildVersion) {
		EvbeNia.LgBaseClass.DebugAssert(onlyInstance == null,"Only one instance of BaGameParams can be created!");
		onlyInstance = this;
		deltaTimer = 0;


		userSegment = PlayerPrefs.GetString("BaUserSegment", string.Empty);

		needToInitialize = true;

		this.buildVersion = "ver" + this.buildVersion;
		if(userSegment != string.Empty) {
			userSegment = "seg" + userSegment;
		}
	}
	
	/**
	 * This is really only here for debugging purposes - you will need to update the string 
	 * to reference whatever your Game Parameters JSON tree is
	 */
	public void LoadLocalTree() {
		// www local file for iPhone does not work nicely, so we hard-code it:
		LoadLocalTree("BaLandevoGameParameters","{\"Id\":75,\"Type\":1,\"DisplayName\":\"GameParameters\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/\",\"ChildCategories\":[{\"Id\":76,\"Type\":2,\"DisplayName\":\"ver0.1\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/\",\"Items\":[{\"Id\":746,\"Type\":2,\"DisplayName\":\"MOTDver0.1\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/bottle_red.png?ts=080212142924\",\"Attributes\":[{\"Id\":4204,\"ItemId\":746,\"Type\":3,\"Name\":\"Message1\",\"Value\":\"This is the first MOTD for besieged\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":4205,\"ItemId\":746,\"Type\":3,\"Name\":\"Link1\",\"Value\":\"http://google.com/\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":4206,\"ItemId\":746,\"Type\":3,\"Name\":\"Message2\",\"Value\":\"This is the second MOTD for besieged\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":4207,\"ItemId\":746,\"Type\":3,\"Name\":\"Link2\",\"Value\":\"http://facebook.com\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":4208,\"ItemId\":746,\"Type\":3,\"Name\":\"Message3\",\"Value\":\"This is the third MOTD for besieged\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":4209,\"ItemId\":746,\"Type\":3,\"Name\":\"Message4\",\"Value\":\"This is the fourth MOTD for besieged\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":4210,\"ItemId\":746,\"Type\":3,\"Name\":\"Link4\",\"Value\":\"http://yahoo.com\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":4211,\"ItemId\":746,\"Type\":3,\"Name\":\"Message5\",\"Value\":\"This is the fifth MOTD for besieged\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":4212,\"ItemId\":746,\"Type\":3,\"Name\":\"Link5\",\"Value\":\"http://unity3d.com\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5540,\"ItemId\":746,\"Type\":3,\"Name\":\"Date1\",\"Value\":\"12/12/2012\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5719,\"ItemId\":746,\"Type\":3,\"Name\":\"Link3\",\"Value\":\"http://www.gamestudio.example/\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"\"},{\"Id\":497,\"Type\":2,\"DisplayName\":\"ver0.1\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/bottle_red.gif?ts=291111153901\",\"Attributes\":[{\"Id\":2856,\"ItemId\":497,\"Type\":3,\"Name\":\"LoyaltyPrizeCount\",\"Value\":\"5\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":2857,\"ItemId\":497,\"Type\":3,\"Name\":\"LoyaltyPrizeType\",\"Value\":\"Gold^Gold^Gold^Gold^Diamonds\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":2858,\"ItemId\":497,\"Type\":3,\"Name\":\"LoyaltyPrizeAmmount\",\"Value\":\"100^200^300^500^1\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":2882,\"ItemId\":497,\"Type\":3,\"Name\":\"MaxPowerUpsEquipped\",\"Value\":\"5\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3237,\"ItemId\":497,\"Type\":3,\"Name\":\"GoldPerStageBase\",\"Value\":\"120\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3238,\"ItemId\":497,\"Type\":3,\"Name\":\"GoldPerStageRate\",\"Value\":\".10\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3239,\"ItemId\":497,\"Type\":3,\"Name\":\"XpPerStageCompleteBase\",\"Value\":\"180\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3240,\"ItemId\":497,\"Type\":3,\"Name\":\"XpPerStageCompleteRate\",\"Value\":\".02\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3241,\"ItemId\":497,\"Type\":3,\"Name\":\"PlayerLevelXpReqBase\",\"Value\":\"800\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3242,\"ItemId\":497,\"Type\":3,\"Name\":\"PlayerLevelXpReqRate\",\"Value\":\".10\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3243,\"ItemId\":497,\"Type\":3,\"Name\":\"StonePerLevelBase\",\"Value\":\"1\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3244,\"ItemId\":497,\"Type\":3,\"Name\":\"StonePerLevelRate\",\"Value\":\"0\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5541,\"ItemId\":497,\"Type\":3,\"Name\":\"LoyaltyPrizeImage\",\"Value\":\"coins_loyalty_01^coins_loyalty_02^coins_loyalty_03^coins_loyalty_04^diamonds_store_01\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5901,\"ItemId\":497,\"Type\":1,\"Name\":\"test\",\"Value\":\"http://gp.api.landevo.com/Media/9/9/collectable_844.png\"}],\"Description\":\"\"}],\"ParentCategoryId\":75},{\"Id\":144,\"Type\":2,\"DisplayName\":\"ver1.0\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/\",\"Items\":[{\"Id\":978,\"Type\":2,\"DisplayName\":\"MOTDver1.0\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/bottle_red.png?ts=080212142924\",\"Attributes\":[{\"Id\":5805,\"ItemId\":978,\"Type\":3,\"Name\":\"Date1\",\"Value\":\"04/27/2012\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5811,\"ItemId\":978,\"Type\":3,\"Name\":\"Message1\",\"Value\":\"Welcome to Besieged!\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5902,\"ItemId\":978,\"Type\":3,\"Name\":\"Link1\",\"Value\":\"http://www.gamestudio.example/\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"\"},{\"Id\":979,\"Type\":2,\"DisplayName\":\"ver1.0\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/bottle_red.gif?ts=291111153901\",\"Attributes\":[{\"Id\":5816,\"ItemId\":979,\"Type\":3,\"Name\":\"GoldPerStageBase\",\"Value\":\"120\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5817,\"ItemId\":979,\"Type\":3,\"Name\":\"GoldPerStageRate\",\"Value\":\".10\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5818,\"ItemId\":979,\"Type\":3,\"Name\":\"LoyaltyPrizeAmmount\",\"Value\":\"30^60^90^150^240\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5819,\"ItemId\":979,\"Type\":3,\"Name\":\"LoyaltyPrizeCount\",\"Value\":\"5\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5820,\"ItemId\":979,\"Type\":3,\"Name\":\"LoyaltyPrizeImage\",\"Value\":\"coins_loyalty_01^coins_loyalty_02^coins_loyalty_03^coins_loyalty_04^coins_loyalty_05\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5821,\"ItemId\":979,\"Type\":3,\"Name\":\"LoyaltyPrizeType\",\"Value\":\"Gold^Gold^Gold^Gold^Gold\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5822,\"ItemId\":979,\"Type\":3,\"Name\":\"MaxPowerUpsEquipped\",\"Value\":\"5\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5823,\"ItemId\":979,\"Type\":3,\"Name\":\"PlayerLevelXpReqBase\",\"Value\":\"700\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5824,\"ItemId\":979,\"Type\":3,\"Name\":\"PlayerLevelXpReqRate\",\"Value\":\".10\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5825,\"ItemId\":979,\"Type\":3,\"Name\":\"StonePerLevelBase\",\"Value\":\"1\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5826,\"ItemId\":979,\"Type\":3,\"Name\":\"StonePerLevelRate\",\"Value\":\"0\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5827,\"ItemId\":979,\"Type\":3,\"Name\":\"XpPerStageCompleteBase\",\"Value\":\"200\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":5828,\"ItemId\":979,\"Type\":3,\"Name\":\"XpPerStageCompleteRate\",\"Value\":\".03\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"\"}],\"ParentCategoryId\":75}],\"RootType\":2}");
	}

	/// <summary>
	/// Loads caller-supplied JSON through the inherited two-argument LoadLocalTree under a fixed
	/// name, in place of the embedded debug tree.
	/// </summary>
	public void LoadTree(string treeToLoad) {
		LoadLocalTree("StringThatWillMostLikelyNeverBeUsed",treeToLoad);
	}

	/**	Access stored GameParameter data -------------------------------------------------------------*/

	public static Dictionary<string,object> GetServerMessage() {

		Dictionary<string,object> returnDictionary = new Dictionary<string, object>();

		// Reads the item at "verX/ServerMessage"; a repeated attribute name would make
		// Dictionary.Add throw ArgumentException.
		Item hp = onlyInstance.w3Instance.GetItem(onlyInstance.buildVersion+"/ServerMessage");
		EvbeNia.LgBaseClass.DebugAssert(hp != null,"Could not find the ServerMessage item in " + onlyInstance.buildVersion + " game parameters!");

		// Values are copied as raw strings with no parsing, unlike GetEnemyParams.
		foreach(ItemAttribute attr in hp.Attributes) {
			returnDictionary.Add(attr.Name,attr.Value);
		}

		return returnDictionary;
	}


	public static Dictionary<string,object> GetEnemyParams() {

		Dictionary<string,object> returnDictionary = new Dictionary<string, object>();

		Item hp = onlyInstance.w3Instance.GetItem(onlyInstance.buildVersion+"/enemystats");
		EvbeNia.LgBaseClass.DebugAssert(hp != null,"Could not find enemystats item in " + onlyInstance.buildVersion + " game parameters");

		float tempFloat = 0f;

		// Each value is stored as a boxed float when it parses and as its string otherwise, so
		// callers must check the type of each entry.
		foreach(ItemAttribute attr in hp.Attributes) {
			EvbeNia.LgBaseClass.DebugLog("enemystats Attribute: " + attr.Name + " -" + attr.Value + "-");
			// Values are parsed with the invariant culture, so a value like ".5" parses the same
			// on every device locale.
			if(float.TryParse(attr.Value,NumberStyles.Float | NumberStyles.AllowThousands,CultureInfo.InvariantCulture,out tempFloat)) {
				EvbeNia.LgBaseClass.DebugLog("Adding " + attr.Name + " as a number");
				// With AllowThousands in the invariant culture, "1,000" is stored as 1000f and
				// ".5" as 0.5f; a value such as "fast" fails to parse and is stored as a string
				// below.
				returnDictionary.Add(attr.Name,tempFloat);
			}
			else {
				EvbeNia.LgBaseClass.DebugLog("Adding " + attr.Name + " as a string");
				returnDictionary.Add(attr.Name,attr.Value);
			}
		}

		return returnDictionary;
	}

	/// <summary>
	/// Builds one NewsItem per attribute whose name contains "Message", pairing MessageN with LinkN
	/// and DateN through the number after the prefix.
	/// </summary>
	public static NewsItem[] GetNewsItems() {
		NewsItem[] returnArray;

		// The MOTD item sits under the build-version category and carries the build version in its
		// own name, giving "verX/MOTDverX".
		string MOTDItemName = onlyInstance.buildVersion+"/MOTD" + onlyInstance.buildVersion;

		Item hp = onlyInstance.w3Instance.GetItem(MOTDItemName);
		EvbeNia.LgBaseClass.DebugAssert(hp != null,"Could not find MOTD item in " + onlyInstance.buildVersion + " game parameters");

		int numberOfItems = 0;
		// The count of Message attributes fixes the size of all three arrays, so message numbers
		// must run from 1 to N with no gap. A MessageN, LinkN or DateN with N above the count, or
		// N of 0, indexes outside the arrays and throws IndexOutOfRangeException.
		foreach(ItemAttribute attr in hp.Attributes) {
			if(attr.Name.Contains("Message")) {
				numberOfItems++;
			}
		}

		EvbeNia.LgBaseClass.DebugLog("Creating array of " + numberOfItems + " indices");
		returnArray = new NewsItem[numberOfItems];

		string[] returnStrings = new string[numberOfItems];
		string[] returnLinks = new string[numberOfItems];
		string[] returnDates = new string[numberOfItems];

		foreach(ItemAttribute attr in hp.Attributes) {
			if(attr.Name.Contains("Message")) {
				// The number is whatever remains after removing "Message": "Message3" gives 3 and
				// fills slot 2. A name such as "MessageA" makes int.Parse throw FormatException.
				int index = int.Parse(attr.Name.Replace("Message",string.Empty));
				EvbeNia.LgBaseClass.DebugLog("Assigning to index " + index);
				returnStrings[index-1] = attr.Value;
			}
			else if(attr.Name.Contains("Link")) {
				int index = int.Parse(attr.Name.Replace("Link",string.Empty));
				returnLinks[index-1] = attr.Value;
			}
			else if(attr.Name.Contains("Date")) {
				int index = int.Parse(attr.Name.Replace("Date",string.Empty));
				returnDates[index-1] = attr.Value;
			}
			else {
				// Attributes matching none of the three words are logged and skipped.
				EvbeNia.LgBaseClass.DebugLogWarning("Got unexpected attribute in MOTD: " + attr.Name + " with a value of " + attr.Value);
			}
		}

		// A message with no matching Link or Date gets null for that field. For example, Message1
		// to Message3 with only Link1 and Link3 give items 1 and 3 a link and item 2 a null link.
		for(int index = 0; index < numberOfItems; index++) {
			returnArray[index] = new NewsItem(returnStrings[index],returnDates[index],returnLinks[index]);
		}

		return returnArray;
	}

	/// <summary>
	/// Returns the segment item's attributes merged with the defaults from the "verX/verX" item:
	/// segment values win, and only keys the segment lacks are added. With no segment, or when the
	/// segment lookup returns null, the defaults are returned alone, and that is null if the
	/// default lookup also returns null.
	/// </summary>
	public static Dictionary<string,string> GetGameParameters() {
		EvbeNia.LgBaseClass.DebugAssert(onlyInstance != null,"Must initialize BaGameParameters before the static functions are available!");
		Dictionary<string,string> returnDictionary = null;
		
		string gpCatPath = onlyInstance.buildVersion + "/";
		
		if(onlyInstance.userSegment != string.Empty) {
			// Looks up the segment item at "verX/segY".
			returnDictionary = onlyInstance.w3Instance.GetAttributesOfItemAtPath(gpCatPath+onlyInstance.userSegment);
		}
		
		if(returnDictionary == null) {
			returnDictionary = onlyInstance.w3Instance.GetAttributesOfItemAtPath(gpCatPath+onlyInstance.buildVersion);
		}else {
			Dictionary<string,string> defaultParam = onlyInstance.w3Instance.GetAttributesOfItemAtPath(gpCatPath+onlyInstance.buildVersion);
			
			if(defaultParam != null) {
				//add the defaults if the servers did not override them
				
				foreach(System.String name in defaultParam.Keys) {
					// ContainsKey keeps every segment override: segment Gold=200 with defaults
					// Gold=100 and Xp=50 gives Gold=200 and Xp=50.
					if(!returnDictionary.ContainsKey(name)) {
						returnDictionary.Add(name,defaultParam[name]);
					}
				}
			}
		}
		return returnDictionary;
	}
	
	/// <summary>
	/// Uses the same segment-then-default order as GetGameParameters, but for one value:
	/// "verX/segY/name" is tried first, then "verX/verX/name". Only a null result falls through, so
	/// an empty string from the segment is kept.
	/// </summary>
	private static string GetGameParameter(  string name ) {
		EvbeNia.LgBaseClass.DebugAssert(onlyInstance != null,"Must initialize BaGameParameters before the static functions are available!");
		string returnString = null;
		
		string gpCatPath = onlyInstance.buildVersion + "/";
		
		if(onlyInstance.userSegment != string.Empty) {
			returnString = onlyInstance.w3Instance.GetStringValue(gpCatPath+onlyInstance.userSegment+"/"+name);
		}
		
		if(returnString == null) {
			returnString = onlyInstance.w3Instance.GetStringValue(gpCatPath+onlyInstance.buildVersion+"/"+name);
		}
		
		return returnString;
	}
	
	// For getting a single value
	public static valType Get<valType>( string name ) where valType : IConvertible {
		// The string, or null when neither path has the name, is handed to ConvertString for the
		// requested type.
		return EvbeNia.LgBaseClass.ConvertString<valType>(GetGameParameter(name));
	}	
	
	// For getting an array
	public static arrayType[] GetArray<arrayType>( string name ) where arrayType : IConvertible {
		// The raw string is handed to ConvertStringArray with '^' as the separator, matching
		// values stored as "100^200^300".
		return EvbeNia.LgBaseClass.ConvertStringArray<arrayType>(GetGameParameter(name), '^');
	}
	
}
