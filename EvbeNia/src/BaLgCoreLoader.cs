#define ENABLE_ASSERTS

using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// Placed in each scene: it creates the engine core once, then starts that scene's state machine as
/// soon as the persistent machine is ready.
/// </summary>
public class BaLgCoreLoader : MonoBehaviour
{
    LgFsm sceneFsm;
    public string SceneFsmName = string.Empty;

    //Public key required to authenticate app's purchases in the GooglePlay billing system. This MUST be changed if the app name or package is changed or this app will NOT be able to make in-app purchases.
    private static string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    
    /// <summary>
    /// Builds the engine settings. The billing and distribution portals chosen here decide the
    /// server-message file name and the Landevo identity block used below.
    /// </summary>
    public static EvbeNiaParams CreateParams()
    {
        EvbeNiaParams lgep = new EvbeNiaParams();
        lgep.UseLgSocialNetworking = true;
        lgep.UseLgLandevoPublisherManager = true;
        lgep.UseLgEtcetera = true;
        lgep.UseLgPurchaseManager = true;
        //Set the public key (if not purchasing using Google you can leave it as default/null)
        lgep.GooglePlayPublicKey = publicKey;

        // Choose the BillingPortal that matches your target distribution store (Google or Amazon)
        lgep.BillingPortal = EvbeNiaParams.BillingPortals.Google;

        // Choose the DistributionPortal that matches your target distribution store (Google or Amazon)
        lgep.DistributionPortal = EvbeNiaParams.DistributionPortals.Google;

        // MixPanel AppId
        lgep.MixPanelAppId = "YOUR_MIXPANEL_APP_ID";

        //Set this whenever there are actual new assets
        lgep.buildDate = "2012.05.11";

        //gameVersion and ServerMessageURL
        lgep.GameVersion = "1.3.5";
        // Only the base; the portal name, game version and ".php" are added below. For Google and
        // version 1.3.5 the tail becomes "ServerMessageGoogleV1.3.5.php".
        lgep.ServerMessageURL = EvbeNiaParams.Setting("EVBENIA_SERVER_MESSAGE_URL", "http://snips.examplestudio.example/Besieged/");

        //Build server message url
        string OSName = string.Empty;
        // If the portal matches none of the three branches, OSName stays empty and the URL holds
        // only the version and the extension.
        string fileExtensionName = ".php";

        //Select the correct OS name given build type
        if (lgep.DistributionPortal == EvbeNiaParams.DistributionPortals.Amazon)
        {
            OSName = "ServerMessageAmazonV";
        }
        else if (lgep.DistributionPortal == EvbeNiaParams.DistributionPortals.Google)
        {
            OSName = "ServerMessageGoogleV";
        }
        else if (lgep.DistributionPortal == EvbeNiaParams.DistributionPortals.Apple)
        {
            OSName = "ServerMessageAppleV";
        }

        //append to serverMessageURL 
        lgep.ServerMessageURL += OSName;
        //append the game version to serverMessageURL
        lgep.ServerMessageURL += lgep.GameVersion;
        //append the file type
        lgep.ServerMessageURL += fileExtensionName;


        //Init LandevoPublisher (set to zero if not using landevo)
        switch (lgep.DistributionPortal)
        {
            // Only the block for the selected distribution portal is applied. Any other portal
            // leaves the LandevoPublisher fields at their defaults.
            case EvbeNiaParams.DistributionPortals.Apple:
                lgep.LandevoPublisherAppId = 11297;
                lgep.LandevoPublisherId = "11297";
                lgep.LandevoPublisherPackageName = "323403621"; // Apple uses this exclusively
                lgep.LandevoPublisherDisplayName = "Besieged iOS";
                break;
            case EvbeNiaParams.DistributionPortals.Amazon:
                lgep.LandevoPublisherAppId = 11329;
                lgep.LandevoPublisherId = "11329";
                lgep.LandevoPublisherPackageName = "com.examplestudio.BesiegedAmazon";
                lgep.LandevoPublisherDisplayName = "Besieged Amazon";
                break;
            case EvbeNiaParams.DistributionPortals.Google:
                lgep.LandevoPublisherAppId = 5036;
                lgep.LandevoPublisherId = "5036";
                lgep.LandevoPublisherPackageName = "com.examplestudio.Besieged";
                lgep.LandevoPublisherDisplayName = "Besieged";
                break;
        }//switch
        
        lgep.LandevoAppId = 9;
        lgep.LandevoPubId = 9;
        lgep.AppleUrl = "http://bit.ly/example";
        lgep.FacebookAppId = "YOUR_FACEBOOK_APP_ID";
        lgep.persistentFsmName = "BaPersistentFsm";
        // These two settings tie saved runtime variables to the persistent state machine's version
        // list, and leave the named branch out.
        lgep.runtimeVarsVersionArray = BaPersistentFsm.GAME_VERSION_ARRAY;
        lgep.runtimeVarsIgnoreBranches = new string[] { "BaDataResources" };
        return lgep;
    }

    /// <summary>
    /// Scaling is set before the core exists. The null check keeps a loader in a later scene from
    /// creating a second core.
    /// </summary>
    void Awake()
    {
        GuiDynamicRes();
        if (LgCore.onlyInstance == null)
        {
            LgCore.Create(CreateParams());
        }
    }

    /// <summary>
    /// Polls every frame until the persistent state machine reports that it is initialized, because
    /// the scene machine can only be created after that.
    /// </summary>
    void LateUpdate()
    {
        if (LgCore.onlyInstance != null)
        {
            if (sceneFsm == null)
            {
                if (LgCore.CorePersistentFsm != null && LgCore.CorePersistentFsm.IsInitialized())
                {
                    string sceneFsmName = SceneFsmName;
                    // An empty SceneFsmName falls back to the naming rule "Ba" + scene name +
                    // "Fsm"; for example, the scene "Castle" gives "BaCastleFsm". Set it
                    // explicitly for scenes that do not follow the rule.
                    if (sceneFsmName.Length == 0)
                    {
                        string sceneName = Application.loadedLevelName;
                        sceneFsmName = "Ba" + sceneName + "Fsm";
                    }
                    sceneFsm = LgCore.CreateFsmByName(sceneFsmName);
                    sceneFsm.Start();
                    // Disabling the component stops LateUpdate, so the scene machine is created
                    // and started only once.
                    this.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Scales the GUI by the screen diagonal against a base of 932 pixels. For example, 1280x800
    /// has a diagonal of about 1509, which gives 1.62, and 1.62 - 0.4 = 1.22.
    /// </summary>
    public static void GuiDynamicRes()
    {
        float scale_x = 1.0f;
        float scale_y = 1.0f;
        float baseWidth = 932.0f;
        float screenDimension = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);

        scale_y = screenDimension / baseWidth;
        scale_x = scale_y;
        // Ratios from 0.9 up to 1.4 end up at exactly 1.0; 800x480, for example, gives 1.00 - 0.4
        // = 0.6, which is raised to 1.0. Ratios below 0.9 are not changed, so a 480x320 screen
        // (0.62) scales down.
        if (scale_x >= 0.9f)
        {
            scale_x -= 0.4f;
            if (scale_x < 1.0f)
                scale_x = 1.0f;
        }

        iGUI.iGUIRoot.setAllRootDpiScale(scale_x);
    }
}
