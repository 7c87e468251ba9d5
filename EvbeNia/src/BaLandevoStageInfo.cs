/*
 * Keeps one process-wide holder of stage data and offers static lookups that build slash-separated
 * item paths for the inherited w3Instance. The constructor must run before any static getter,
 * which is checked only by debug assertions. Trees are loaded through the base LoadLocalTree,
 * either from the embedded JSON or from a caller-supplied string.
 */
using Ionic.Zlib;
using EvbeNia;
using EvbeNia.ExternalIntegration;
using System;
using System.Runtime.CompilerServices;

public class BaLandevoStageInfo : BaW3Instance
{
    /// <summary>
    /// Set once by the constructor and read by every static getter.
    /// </summary>
    protected static BaLandevoStageInfo onlyInstance;
    private float deltaTimer;

    public BaLandevoStageInfo(int appID, int pubID, string buildVersion)
        : base(appID, pubID, buildVersion)
    {
        LgBaseClass.DebugAssert(onlyInstance == null, "Cannot instantiate more than one BaLandevoStageInfo!");
        onlyInstance = this;
        this.deltaTimer = 0f;
    }

    public static BaLandevoStageInfo OnlyInstance =>
        onlyInstance;

    public void LoadLocalTree()
    {
        // Loads the embedded stage tree under the key "BaLandevoStageInfo"; its attribute values
        // separate entries with a caret.
        LoadLocalTree("BaLandevoStageInfo", "{\"Id\":86,\"Type\":1,\"DisplayName\":\"StageInfo\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/\",\"Items\":[{\"Id\":590,\"Type\":2,\"DisplayName\":\"StageOne\",\"StoreImageUrl\":\"http://gp.api.landevo.com/Media/9/9/bottle_red.png?ts=060112141958\",\"Attributes\":[{\"Id\":3245,\"ItemId\":590,\"Type\":3,\"Name\":\"QuestItems\",\"Value\":\"500^501^502\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false},{\"Id\":3246,\"ItemId\":590,\"Type\":3,\"Name\":\"Powerups\",\"Value\":\"500^501^502\",\"DisplayName\":\"\",\"DisplayInItemSummary\":false,\"DisplayInItemDetails\":false}],\"Description\":\"\"}],\"RootType\":2}");
    }

    public static LandevoResources.Item GetStageInfo(string name)
    {
        LgBaseClass.DebugAssert(onlyInstance != null, "Cannot call GetStageInfo without initializing BaStageInfo!");
        // Passing an empty sub-category makes the overload below look up the bare name.
        return GetStageInfo(name, string.Empty);
    }

    public static LandevoResources.Item GetStageInfo(string name, string subCategoryPath)
    {
        LgBaseClass.DebugAssert(onlyInstance != null, "Cannot call GetStageInfo without initializing BaStageInfo!");
        string str = string.Empty;
        // An empty path leaves the name alone; "Stages" with "StageOne" gives "Stages/StageOne".
        if (subCategoryPath != string.Empty)
        {
            str = str + subCategoryPath + "/";
        }
        str = str + name;
        return onlyInstance.w3Instance.GetItem(str);
    }

    public static LandevoResources.Item[] GetAllStageInfo(string subCategoryPath)
    {
        LgBaseClass.DebugAssert(onlyInstance != null, "Cannot call GetAllStageInfo without initializing BaStageInfo!");
        string str = string.Empty;
        if (subCategoryPath != string.Empty)
        {
            // Unlike GetStageInfo, no trailing slash is added, so GetItems receives the
            // sub-category exactly as given, or an empty string.
            str = str + subCategoryPath;
        }
        return onlyInstance.w3Instance.GetItems(str);
    }

    public void LoadTree(string treeToLoad)
    {
        // Loads under a different key from the built-in tree's "BaLandevoStageInfo".
        LoadLocalTree("StringThatWillMostLikelyNeverBeUsed", treeToLoad);
    }
}
