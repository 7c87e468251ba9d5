/*
 * Holds the game's hardcoded user-facing text in one static table keyed by name and turns a key
 * plus arguments into display text. The static constructor fills the table once, before first use,
 * and the shown code only reads it afterwards. GetString looks the key up. InsertStrings then
 * replaces the positional markers [0], [1] and so on with the arguments' ToString text.
 * FixPluralization finally resolves (s) and (es) markers by checking whether the word in front of
 * each is the integer 1. A key not in the table yields a readable Missing String text instead of
 * an exception.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// DebugAssert, used by GetString, is not declared in this class and so comes from the base class
/// chain. Everything that holds or produces text is static, so callers use BaGameStrings.GetString
/// without an instance.
/// </summary>
public class BaGameStrings : EvbeNia.LgBaseClass
{
    /// <summary>
    /// Template text by key. Lookups use the default string comparer, so keys match exactly and
    /// case-sensitively: LvlUp:Header and LvlUP:Header would be different entries. The part before
    /// a colon only groups related keys by screen or dialog and means nothing to the lookup code.
    /// </summary>
    static Dictionary<string, string> stringDictionary;

    /// <summary>
    /// An instance carries no state of its own, since every field of this class is static.
    /// </summary>
    public BaGameStrings() {}

    /// <summary>
    /// Runs once, before the first use of any static member, so the table is complete by the time
    /// GetString reads it. Dictionary.Add throws ArgumentException on a key already present. Thrown
    /// here, that becomes a TypeInitializationException and every later GetString call fails as
    /// well, so each new key must be unique across the whole list.
    /// </summary>
    static BaGameStrings()
    {
        //This is where hardcoded strings should go
        stringDictionary = new Dictionary<string, string>();
        stringDictionary.Add("ConnectionDialogTitle", "ERROR");
        // Templates without markers, such as this one, pass through InsertStrings and
        // FixPluralization unchanged as long as they contain no [n], (s) or (es) text.
        stringDictionary.Add("ConnectionDialogBody", "There was an issue communicating with the server. Please try again later.");

        //This is for Posst to Facebook Walls
        stringDictionary.Add("FacebookWallPost:LinkAddress", "https://play.google.com/store/apps/details?id=com.examplestudio.Besieged");
        stringDictionary.Add("FacebookWallPost:LinkName", "Besieged for Android");
        stringDictionary.Add("FacebookWallPost:ImageAddress", "http://www.examplestudio.example/promo/appIcon_90.png");
        // [0] appears twice in this template, and InsertStrings replaces every occurrence. So
        // GetString(key, name, 1500) places name in both spots and 1500 at [1].
        stringDictionary.Add("FacebookWallPost:ContentFull", "[0] has achieved a high score of [1] points in Besieged! Think you can beat [0]? Tap the screen and time your shots to defend your castle against an endless onslaught of bumbling skeleton warriors. Unlock unique weapons such as frost arrows to defeat enemy archers, mages, assassins, knights and more! Play Besieged for FREE on your Android today!");
        // Same wording as ContentFull with the gameplay description sentences cut out.
        stringDictionary.Add("FacebookWallPost:Content", "[0] has achieved a high score of [1] points in Besieged! Think you can beat [0]? Play Besieged for FREE on your Android today!");

        //Share solocitation strings
        stringDictionary.Add("ShareSolicitation:BodyA", "Help us grow by telling your friends about Besieged! Would you like to send a friend an email about Besieged? You'll earn 5 diamonds if you do!");
        // Identical to BodyA except that the closing sentence offering 5 diamonds is dropped.
        stringDictionary.Add("ShareSolicitation:BodyB", "Help us grow by telling your friends about Besieged! Would you like to send a friend an email about Besieged?");
        stringDictionary.Add("ShareSolicitation:Title", "Share Us");
        stringDictionary.Add("ShareSolicitation:OkText", "SHARE");
        stringDictionary.Add("ShareSolicitation:CancelText", "CANCEL");
        stringDictionary.Add("ShareEmail:Subject", "I think you might like this game");

        //Bug report stuff
        stringDictionary.Add("BugReportTitle", "Bug Report");
        stringDictionary.Add("BugReportBody", "We're sorry you found a bug. Please give us as much information as you can and we will have it fixed as soon as possible. If you have a suggestion for the game that is not a bug, please let us know on our Facebook wall.");
        stringDictionary.Add("BugReport:AcceptButtonTxt", "REPORT");
        stringDictionary.Add("BugReport:CancelButtonTxt", "CANCEL");

        //Reward Dialog
        stringDictionary.Add("Reward:PowerupEarned", "You reached tier [0] and won a [1].");
        // Worked example: GetString("Reward:Diamonds", 1) first yields 'You earned 1 diamond(s)!'.
        // The word before diamond(s)! parses to 1, so the marker is removed and the text ends 'You
        // earned 1 diamond!'. With 5 the marker becomes s and the text ends '5 diamonds!'.
        stringDictionary.Add("Reward:Diamonds", "Congratulations! You earned [0] diamond(s)!");

        //LvlUP dialog
        stringDictionary.Add("LvlUp:Header", "Level Up!");
        // Both markers are filled in order, e.g. 3 and gold give 'You have received 3 gold.';
        // there is no plural marker here, so the noun is not adjusted.
        stringDictionary.Add("LvlUp:Content", "You have received [0] [1].");

        //Currency Type Labels
        stringDictionary.Add("CurrencyLabel:Gold", "gold");
        // These lowercase labels are separate entries from the capitalised
        // CurrencyGoldLabelSingular-style keys further down.
        stringDictionary.Add("CurrencyLabel:Stone", "stone");
        stringDictionary.Add("CurrencyLabel:Diamond", "diamond");

        //Castle Scene text strings
        stringDictionary.Add("TitleBar:Level", "LEVEL: [0]");
        stringDictionary.Add("TitleBar:CurrentStage", "Current Stage: [0]");
        stringDictionary.Add("StageSummaryVictory:Title", "STAGE [0] COMPLETE!");
        stringDictionary.Add("StageSummaryVictory:AccuracySummary", "[0]pts");
        // The parentheses here and in the other summary labels are plain text. Only the exact
        // sequences (s) and (es) are rewritten, so ([0]%) with 85 becomes 'Accuracy: (85%)'.
        stringDictionary.Add("StageSummaryVictory:AccuracySummaryLabel", "Accuracy: ([0]%)");
        stringDictionary.Add("StageSummaryVictory:TimeSummary", "[0]pts");
        // Two markers: arguments 2 and 5 give 'Time Bonus: (2m 5s)'. The s after 5 is literal text
        // and the result contains no (s) marker, so pluralization leaves it alone.
        stringDictionary.Add("StageSummaryVictory:TimeSummaryLabel", "Time Bonus: ([0]m [1]s)");
        stringDictionary.Add("StageSummaryVictory:HealthSummary", "[0]pts");
        stringDictionary.Add("StageSummaryVictory:HealthSummaryLabel", "Health Bonus: (x[0])");
        stringDictionary.Add("StageSummaryVictory:TotalScore", "[0]pts");
        stringDictionary.Add("StageSummaryVictory:TotalScoreLabel", "Total Score:");
        stringDictionary.Add("StageSummaryVictory:XPEarned", "[0]xp");
        stringDictionary.Add("StageSummaryVictory:XPEarnedLabel", "XP Gained");
        stringDictionary.Add("StageSummaryVictory:GoldEarnedLabel", "Gold Found:");

        // Defeat summary keys mirror the victory ones with their own wording. AccuracySummary here
        // shows a percentage rather than points, and EnemyCountSummaryLabel has no victory
        // counterpart.
        stringDictionary.Add("StageSummaryDefeat:Title", "DEFEATED AT STAGE [0]");
        stringDictionary.Add("StageSummaryDefeat:AccuracySummary", "[0]%");
        stringDictionary.Add("StageSummaryDefeat:AccuracySummaryLabel", "Final Accuracy:");
        stringDictionary.Add("StageSummaryDefeat:EnemyCountSummaryLabel", "Enemies Destroyed:");
        stringDictionary.Add("StageSummaryDefeat:TimeSummary", "[0]m [1]s");
        stringDictionary.Add("StageSummaryDefeat:TimeSummaryLabel", "Total Time:");
        stringDictionary.Add("StageSummaryDefeat:TotalScore", "[0]pts");
        stringDictionary.Add("StageSummaryDefeat:TotalScoreLabel", "Final Score:");
        stringDictionary.Add("StageSummaryDefeat:XPEarned", "[0]xp");
        stringDictionary.Add("StageSummaryDefeat:XPEarnedLabel", "XP Gained this Stage:");
        stringDictionary.Add("StageSummaryDefeat:GoldEarnedLabel", "Gold Found this Stage:");

        //Generic dialog strings
        stringDictionary.Add("GenericDialog:Acknowledge", "OK");

        //Dev Quest Screen Strings
        stringDictionary.Add("StatsTabStatsLabel", "STATS");
        stringDictionary.Add("StatsTabLootLabel", "LOOT");
        // Stats labels carry no markers and end in a space, so a value concatenated directly after
        // the returned text stays separated from the colon.
        stringDictionary.Add("StatsScore", "Score: ");
        stringDictionary.Add("StatsBestScore", "Best Score: ");
        stringDictionary.Add("StatsAllTimeKillCount", "All Time Kill Count: ");
        stringDictionary.Add("StatsCurrentKillCount", "Current Game Kill Count: ");
        stringDictionary.Add("StatsGoldCollected", "Gold Collected: ");
        stringDictionary.Add("StatsHighestStageEver", "Highest Stage Reached: ");
        stringDictionary.Add("StatsSkelliesKilled", "Skeletons Killed: ");
        stringDictionary.Add("StatsOrcsKilled", "Orcs Killed: ");
        stringDictionary.Add("StatsMageSkelliesKilled", "Mage Skeletons Killed: ");
        stringDictionary.Add("StatsOrcShamansKilled", "Orc Shamans Killed: ");
        stringDictionary.Add("StatsBossesKilled", "Bosses Killed: ");
        stringDictionary.Add("StatsCastleHitsSuffered", "Castle Hits Suffered: ");

        //Welcome Dialog Strings
        stringDictionary.Add("WelcomeDialogTitle", "WELCOME TO BESIEGED!");
        stringDictionary.Add("WelcomeDialogSubTitle", "A LAND OF SORCERY AND SKELETONS");
        stringDictionary.Add("WelcomeDialogBody", "Once again, the land finds itself under attack. A hero with nerve and cunning is needed to defend the last castle and rebuild the kingdom. Who is our hero?");
        stringDictionary.Add("WelcomeDialogButtonTxtFem", "LADY");
        stringDictionary.Add("WelcomeDialogButtonTxtMale", "LORD");

        //Quests Dialog Strings
        stringDictionary.Add("QuestsDialogOffline:Title", "Offline");
        stringDictionary.Add("QuestsDialogOffline:Body", "You are currently offline. You must be online and connected to Facebook to access this feature.");
        stringDictionary.Add("QuestsDialogUpdate:Title", "Feature Not Available");
        stringDictionary.Add("QuestsDialogUpdate:Body", "This feature will be implemented in a future update.");

        //Challenge Dialog Strings
        stringDictionary.Add("ChallengeDialog:Title", "New Challenge!");
        // Four markers. With a name, 2000, 3 and 'Gold', InsertStrings gives '...earn 3 Gold(s)!'.
        // Since the word before Gold(s)! parses to 3, the marker becomes s: '3 Golds!'. With a
        // count of 1 it reads '1 Gold!'.
        stringDictionary.Add("ChallengeDialog:Body", "Your friend [0] has issued you a challenge. Beat a score of [1] to earn [2] [3](s)!");
        stringDictionary.Add("ChallengeDialog:AcceptButtonTxt", "ACCEPT");
        stringDictionary.Add("ChallengeDialog:DeclineButtonTxt", "DECLINE");

        //Loyalty Dialog Strings
        stringDictionary.Add("LoyaltyDialogClaim:Title", "Claim a Prize!");
        stringDictionary.Add("LoyaltyDialogClaim:Body", "Tap on the unlocked prize to claim it!");
        stringDictionary.Add("LoyaltyDialogLocked:Title", "Not Unlocked!");
        stringDictionary.Add("LoyaltyDialogLocked:Body", "This prize is still locked. Play the game for consecutive days to unlock more prizes!");

        //Facebook Dialog Strings
        stringDictionary.Add("FacebookDialogSignIn:Title", "Facebook Sign-In");
        stringDictionary.Add("FacebookDialogSignIn:Body", "Would you like to sign-in using Facebook? This enables more game features.");
        stringDictionary.Add("FacebookDialogSignIn:AcceptButtonTxt", "SIGN-IN");
        stringDictionary.Add("FacebookDialogSignIn:DeclineButtonTxt", "DECLINE");
        stringDictionary.Add("FacebookDialogRePrompt:Title", "Facebook Sign-In");
        // The \n escapes put line breaks into the dialog text. The plural code splits only on
        // spaces, not line breaks, but this template has no plural marker anyway.
        stringDictionary.Add("FacebookDialogRePrompt:Body", "Are you sure you do not want to sign in to Facebook?\n You will receive 1 Diamond the first time you sign in.\n Signing in to Facebook allows you to participate in social events and earn team-oriented rewards.");
        stringDictionary.Add("FacebookDialogRePrompt:AcceptButtonTxt", "SIGN-IN");
        stringDictionary.Add("FacebookDialogRePrompt:DeclineButtonTxt", "DECLINE");

        //Load Error Dialog Strings
        stringDictionary.Add("LoadErrorDialog:Title", "Loading Error");
        stringDictionary.Add("LoadErrorDialog:Body", "Cannot finish loading the game. It is still possible to continue offline.");
        stringDictionary.Add("LoadErrorDialog:AcceptButtonTxt", "RETRY");
        stringDictionary.Add("LoadErrorDialog:DeclineButtonTxt", "CONTINUE");

        //Store Dialog Strings
        stringDictionary.Add("StoreDialogOffline:Title", "Purchasing Disabled");
        stringDictionary.Add("StoreDialogOffline:Body", "Cannot connect to server to make purchases. Please try again later.");
        stringDictionary.Add("StoreDialogCoinStore:Title", "Cannot Afford Purchase");
        stringDictionary.Add("StoreDialogCoinStore:Body", "Would you like to go to the Coin Store in order to get more resources to afford this purchase?");
        stringDictionary.Add("StoreDialogCoinStore:AcceptButtonTxt", "ACCEPT");
        stringDictionary.Add("StoreDialogCoinStore:DeclineButtonTxt", "DECLINE");

        //Upgrade tab strings
        stringDictionary.Add("StoreUpgradeBuildTimer:Display", "Time Remaining: [0]");
        // Completed is a fixed text with no marker, the finished form of Display.
        stringDictionary.Add("StoreUpgradeBuildTimer:Completed", "Time Remaining: 00:00:00");

        //Powerup Dialog Strings
        stringDictionary.Add("PowerupDialogTooMany:Title", "Too Many Recruits");
        stringDictionary.Add("PowerupDialogTooMany:Body", "You can only recruit as many characters as you have towers built. If you want to change who has been recruited, tap on a character in a tower.");
        stringDictionary.Add("PowerupDialogConfirm:Title", "Recruit these Characters?");
        // [0] is filled with the amount, followed by the fixed word gold; there is no plural
        // marker, so gold never changes form.
        stringDictionary.Add("PowerupDialogConfirm:Body", "Would you like to recruit these characters for [0] gold?");
        stringDictionary.Add("PowerupDialogConfirm:AcceptButtonTxt", "YES");
        stringDictionary.Add("PowerupDialogConfirm:DeclineButtonTxt", "NO");
        stringDictionary.Add("PowerupDialogCoinStore:Title", "Cannot Afford Purchase");
        // These texts duplicate the StoreDialogCoinStore ones under their own keys, so either set
        // can be changed without affecting the other.
        stringDictionary.Add("PowerupDialogCoinStore:Body", "Would you like to go to the Coin Store in order to get more resources to afford this purchase?");
        stringDictionary.Add("PowerupDialogCoinStore:AcceptButtonTxt", "ACCEPT");
        stringDictionary.Add("PowerupDialogCoinStore:DeclineButtonTxt", "DECLINE");
        stringDictionary.Add("PowerupDialogHelp:Title", "Recruits");
        stringDictionary.Add("PowerupDialogHelp:Body", "Tap a character below to recruit them for battle. You can use the scroll bar to browse all available characters. If you'd like to recruit someone different, just tap on a recruited character in a tower.");

        //Help Dialog Strings
        stringDictionary.Add("HelpDialogQuestsQuestsTab:Title", "Quests");
        stringDictionary.Add("HelpDialogQuestsQuestsTab:Body", "If you qualify for any of the Quest Rewards listed, you can tap the Redeem button to claim it.");
        stringDictionary.Add("HelpDialogQuestsRewardsTab:Title", "Rewards");
        stringDictionary.Add("HelpDialogQuestsRewardsTab:Body", "When you qualify for any of the Rewards listed, tap the Redeem button to claim it.");
        stringDictionary.Add("HelpDialogQuestsStatsTab:Title", "Stats");
        stringDictionary.Add("HelpDialogQuestsStatsTab:Body", "This display shows your game scores and progress toward achievements.");
        stringDictionary.Add("HelpDialogStoreWeaponTab:Title", "Weapon Store");
        stringDictionary.Add("HelpDialogStoreWeaponTab:Body", "Here you may purchase any weapon types you have unlocked through Castle Upgrades.");
        stringDictionary.Add("HelpDialogStoreUpgradeTab:Title", "Upgrade Store");
        stringDictionary.Add("HelpDialogStoreUpgradeTab:Body", "Here you may purchase Castle Upgrades which will either strengthen your defense, or unlock new weapons or additional game features.");
        stringDictionary.Add("HelpDialogStoreTreasureTab:Title", "Coin Store");
        stringDictionary.Add("HelpDialogStoreTreasureTab:Body", "Here you may use a Real Money Transaction to acquire Coins or Diamonds to enable more in-game purchases and speed your advancement.");
        stringDictionary.Add("HelpDialogLevelUp:Title", "Level Up");
        stringDictionary.Add("HelpDialogLevelUp:Body", "Congratulations! You're here because you gained an experience level. You may visit the Store or proceed to the next Stage in your battle against the hordes.");
        stringDictionary.Add("HelpDialogMain:Title", "Options");
        stringDictionary.Add("HelpDialogMain:Body", "In this screen you may adjust game audio settings to improve your overall game experience. From here you may also visit Example Studio's Twitter and Facebook pages, or download games made by our partners.");
        stringDictionary.Add("HelpDialogStageVictory:Title", "Stage Summary");
        stringDictionary.Add("HelpDialogStageVictory:Body", "This screen displays the stats for the stage you just completed.");
        stringDictionary.Add("HelpDialogStageDefeat:Title", "Stage Summary");
        stringDictionary.Add("HelpDialogStageDefeat:Body", "This screen displays your final scores for the game that just concluded. If you beat your all-time score, that will be reflected in the Stats tab on the Quests screen.");

        //Options Dialog Strings
        stringDictionary.Add("OptionsDialogButtonBackToGameLbl", "BACK");
        stringDictionary.Add("OptionsDialogButtonResetIconLbl", "Swap Icon");
        stringDictionary.Add("OptionsDialogCheckboxMusicLbl", "Music");
        stringDictionary.Add("OptionsDialogCheckboxSoundFXLbl", "SoundFX");
        stringDictionary.Add("OptionsDialogCheckboxMusicAction", "Mute");
        stringDictionary.Add("OptionsDialogCheckboxSoundFXAction", "Mute");
        stringDictionary.Add("OptionsDialogButtonOfferwallLbl", "More Games");

        //Currency Label Strings
        stringDictionary.Add("CurrencyGoldLabelSingular", "Gold");
        // Singular and plural labels are identical for gold and stone and differ only for
        // diamonds. Choosing between them is left to the caller, unlike the (s) marker handling
        // inside GetString.
        stringDictionary.Add("CurrencyGoldLabelPlural", "Gold");
        stringDictionary.Add("CurrencyDiamondsLabelSingular", "Diamond");
        stringDictionary.Add("CurrencyDiamondsLabelPlural", "Diamonds");
        stringDictionary.Add("CurrencyStoneLabelSingular", "Stone");
        stringDictionary.Add("CurrencyStoneLabelPlural", "Stone");

        //IAB Store Strings
        stringDictionary.Add("IABStoreTitle", "Get Free Coins!");
        stringDictionary.Add("IABStoreDesc", "Just download and play one of these great games to earn free coins!");
        stringDictionary.Add("IABStoreButtonTxt", "See the Games!");

        //Epilogue Popup
        stringDictionary.Add("EpiloguePopup:Title", "Epilogue");
        stringDictionary.Add("EpiloguePopup:Subtitle", "THE TALE OF HEROISM CONCLUDES!");
        // Epilogue bodies are numbered Body0 to Body4 with no gaps; a key built from a number
        // outside that range takes the missing-key path in GetString.
        stringDictionary.Add("EpiloguePopup:Body0", "And lo, the terrifying skeleton horde poured into the castle. There, in the midst of the courtyard stood Sir Woofingston on all fours. Gazing hungrily at the bones now laid before him, he gave a mighty bark! A moment passed, then the horde turned and fled as Sir Woofingston gave chase. They say even to this day, if you listen carefully at midnight, you can hear his joyous howls as he bravely pursues his would-be snacks across the countryside.");
        stringDictionary.Add("EpiloguePopup:Body1", "And lo, as the terrifying skeleton horde poured into the castle, it happened that Clara the Scullery Maid opened the postern gate. The horde dashed pell-mell through the courtyard, past the shrieking Clara, and out the back gate, leaving the defenders gaping in astonishment before all collapsed to the ground in paroxysms of laughter.");
        stringDictionary.Add("EpiloguePopup:Body2", "And lo, the terrifying skeleton horde poured into the castle, making straight for the cellars. They hefted the ale casks and foodstuffs and marched back out as rapidly as they had come. The last skeleton in line turned and in a hideous voice croaked an explanation to the amazed defenders: 'Snack run!'");
        stringDictionary.Add("EpiloguePopup:Body3", "And lo, as the terrifying skeleton horde poured into the castle, a hideous Skeleton Mage stepped forth, and produced a hat. Tapping the hat with a wand, the undead mage proceeded to pull forth a gray and white rabbit. Quoth the rabbit, looking around, 'Ehhhh. I seem to have made a wrong turn. Could you fellows kindly di-rect me to Albuquerque?'");
        stringDictionary.Add("EpiloguePopup:Body4", "And lo, as the skeleton horde poured into the castle, Pendelton Sparkletoes (9th Greatest Wizard Who Ever Lived) stormed irritably from his tower. 'Dang it!' he shouted, as the horde skidded to a halt. 'How IS a body supposed to get ANYthing done with all this conFOUNDed noise?!' The skeletons inched carefully away from the angry wizard, but he waved his hands and they vanished. Turning back to his tower, he muttered, 'And stay off my lawn!'");

        //Tip Dialog
        stringDictionary.Add("TipDialog:Body0", "Tip: Tap ahead of or 'lead' approaching enemies, so that your arrows strike them when they reach the point where you tap.");
        // Tip bodies run Body0 to Body7, again starting at 0.
        stringDictionary.Add("TipDialog:Body1", "Tip: Try to concentrate on faster-moving enemies first, so you have time to mop up the slower enemies later.");
        stringDictionary.Add("TipDialog:Body2", "Tip: Completing the stage within one minute will grant a bonus to your score.");
        stringDictionary.Add("TipDialog:Body3", "Tip: Check the Quests screen often and redeem completed tasks for extra XP!");
        stringDictionary.Add("TipDialog:Body4", "Tip: Some Upgrades unlock Special arrows in the Weapon Store. Specials pack an extra punch with additional damage and magic effects!");
        stringDictionary.Add("TipDialog:Body5", "Tip: Aim carefully: Accuracy grants a bonus to your score at the end of the stage.");
        stringDictionary.Add("TipDialog:Body6", "Tip: If you manage to complete a stage without your castle being damaged by an enemy, you'll receive a bonus.");
        stringDictionary.Add("TipDialog:Body7", "Tip: The Health Bonus for avoiding damage to your castle grows larger with every consecutive stage you receive it.");

        //Story Message
        stringDictionary.Add("StoryMessage:Stage1", "It's about time you showed up! The skeletons are at our doorstep. There's no time to lose. Follow me.");
        // Story keys exist only for stages 1, 2, 3, 8, 14 and 15. Asking for any other stage
        // number takes the missing-key path rather than returning an empty text.
        stringDictionary.Add("StoryMessage:Stage2", "Not bad, for your first time, anyway. That was just the first wave. Trust me when I say it only gets tougher from here.");
        stringDictionary.Add("StoryMessage:Stage3", "There you are! There's more to running a kingdom than just slaying skellingtons. Come visit me in the store after you're done.");
        stringDictionary.Add("StoryMessage:Stage8", "I've been watching your progress. You've got as much potential as your father, and we both know what happened to him.");
        stringDictionary.Add("StoryMessage:Stage14", "Toying with you has amused me for a time. But I grow bored. Let's just say I'm sending you a parting gift.");
        stringDictionary.Add("StoryMessage:Stage15", "...What's that sound? Can you hear that?");

        //Tutorial Strings
        stringDictionary.Add("TutorialString:1", "This is our castle. It's not much to look at, but it's home. Our goal is to stop those annoying skeletons from reaching it.");
        // Tutorial keys start at 1 and run to 8, unlike the epilogue and tip keys, which start at
        // 0.
        stringDictionary.Add("TutorialString:2", "Swipe your finger across the screen to search the battlefield for enemies.");
        stringDictionary.Add("TutorialString:3", "There's one! Tap on the screen and I will fire an arrow at that location.");
        stringDictionary.Add("TutorialString:4", "Good. It will take several arrows to finish him off. Keep tapping on the screen to fire.");
        stringDictionary.Add("TutorialString:5", "Nice job, but we're not done yet. Here come the rest of them. Remember to swipe your finger if you can't see all of them.");
        stringDictionary.Add("TutorialString:6", "I see you've unlocked a new weapon. To swap between weapons, simply tap the icon at the bottom of the screen.");
        stringDictionary.Add("TutorialString:7", "You've got it! Now just tap the screen to fire your new weapon.");
        stringDictionary.Add("TutorialString:8", "Special weapons require ammunition. Remember to stock up at the store if you are running low.");

        //Menu Tutorial Strings
        stringDictionary.Add("MenuTutorialString:1", "Here you can collect tax revenue for your kingdom. The bigger your kingdom, the more money you collect. Returning several days in a row nets you even bigger revenues!");
        // Menu tutorial keys likewise start at 1 and run to 3.
        stringDictionary.Add("MenuTutorialString:2", "It looks to me like you haven't even visited the store yet. You can unlock new weapons and increase the size of your castle and kingdom at the store.");
        stringDictionary.Add("MenuTutorialString:3", "Why don't you check out the quests screen? From there you can redeem quests for experience, view all the items you've found, and interact with friends!");

        //Leader Strings

        //Wizard
        stringDictionary.Add("CharacterTitle:Wizard", "Pendleton Sparkletoes");
        // Each character has a CharacterTitle and CharacterSubTitle entry sharing the same suffix
        // after the colon, so both can be fetched with one suffix.
        stringDictionary.Add("CharacterSubTitle:Wizard", "THE 9TH GREATEST WIZARD WHO EVER LIVED");

        //Troll Boss
        stringDictionary.Add("CharacterTitle:TrollBoss", "Charles");
        stringDictionary.Add("CharacterSubTitle:TrollBoss", "DA BIG LUG");

        //Skeleton Minion
        stringDictionary.Add("CharacterTitle:SkeletonMinion", "General Skel");
        stringDictionary.Add("CharacterSubTitle:SkeletonMinion", "COMMANDER OF THE SKELETON ARMY");

        //Archer
        stringDictionary.Add("CharacterTitle:Archer", "Nysira the Archer");
        stringDictionary.Add("CharacterSubTitle:Archer", "ACE ARCHER OF ASHEN-OAK");

        //Bard
        stringDictionary.Add("CharacterTitle:Bard", "Richard the Bard");
        stringDictionary.Add("CharacterSubTitle:Bard", "FAMOUS STORYTELLER AND 'STACHE GROWER");

        //KingSkeleton
        stringDictionary.Add("CharacterTitle:KingSkeleton", "Emperor Shadeskull");
        stringDictionary.Add("CharacterSubTitle:KingSkeleton", "LORD OF ALL UNDEAD");

        //Stage Info Strings
        stringDictionary.Add("StageInfoString:0", "DEBUG Stage for dev work");
        // Stage labels cover 0 to 25 without gaps, with Roman numerals for 1 to 25 and a debug
        // entry at 0. Larger stage numbers have no label and yield the Missing String text.
        stringDictionary.Add("StageInfoString:1", "Stage I");
        stringDictionary.Add("StageInfoString:2", "Stage II");
        stringDictionary.Add("StageInfoString:3", "Stage III");
        stringDictionary.Add("StageInfoString:4", "Stage IV");
        stringDictionary.Add("StageInfoString:5", "Stage V");
        stringDictionary.Add("StageInfoString:6", "Stage VI");
        stringDictionary.Add("StageInfoString:7", "Stage VII");
        stringDictionary.Add("StageInfoString:8", "Stage VIII");
        stringDictionary.Add("StageInfoString:9", "Stage IX");
        stringDictionary.Add("StageInfoString:10", "Stage X");
        stringDictionary.Add("StageInfoString:11", "Stage XI");
        stringDictionary.Add("StageInfoString:12", "Stage XII");
        stringDictionary.Add("StageInfoString:13", "Stage XIII");
        stringDictionary.Add("StageInfoString:14", "Stage XIV");
        stringDictionary.Add("StageInfoString:15", "Stage XV");
        stringDictionary.Add("StageInfoString:16", "Stage XVI");
        stringDictionary.Add("StageInfoString:17", "Stage XVII");
        stringDictionary.Add("StageInfoString:18", "Stage XVIII");
        stringDictionary.Add("StageInfoString:19", "Stage XIX");
        stringDictionary.Add("StageInfoString:20", "Stage XX");
        stringDictionary.Add("StageInfoString:21", "Stage XXI");
        stringDictionary.Add("StageInfoString:22", "Stage XXII");
        stringDictionary.Add("StageInfoString:23", "Stage XXIII");
        stringDictionary.Add("StageInfoString:24", "Stage XXIV");
        stringDictionary.Add("StageInfoString:25", "Stage XXV");
    }

    /// <summary>
    /// Returns the template for key with arguments filled in and plural markers resolved. Arguments
    /// are positional: the first fills [0], the second [1], and so on. With no arguments, params
    /// supplies an empty array and markers stay as written, e.g. GetString("TitleBar:Level")
    /// returns 'LEVEL: [0]'.
    /// </summary>
    public static string GetString(string key, params object[] replacementStrings)
    {
        // A null key makes ContainsKey throw ArgumentNullException, so callers must pass a
        // non-null key.
        if (stringDictionary.ContainsKey(key))
        {
            // Substitution must run before pluralization. The template holds [0] diamond(s), and
            // only after InsertStrings puts the number in front of the marker can FixPluralization
            // decide between s and nothing.
            return FixPluralization(InsertStrings(stringDictionary[key], replacementStrings));
        }
        // Besides the DebugAssert call, an unknown key produces a return value naming the key,
        // e.g. 'Missing String: LvlUp:Footer', rather than the KeyNotFoundException the indexer
        // would throw.
        DebugAssert(false, "Missing String: " + key + ". Ensure that key is added to string list and that the key is not misspelled.");
        return "Missing String: " + key;
    }

    /// <summary>
    /// Replaces each marker [x] with the ToString text of argument x, for x from 0 to the argument
    /// count minus one. Extra arguments with no marker are ignored. Markers with no argument, such
    /// as [2] when only two are given, remain as literal text.
    /// </summary>
    static string InsertStrings(string startingString, object[] replacementStrings)
    {
        for (int x = 0; x < replacementStrings.Length; x++)
        {
            // The Contains check skips arguments whose marker is absent, so an argument is
            // converted to text only when used. For a used marker the argument must be non-null,
            // because ToString is called on it. Replace swaps every occurrence, which is how a
            // repeated [0] is filled twice.
            if (startingString.Contains("[" + x + "]"))
                startingString = startingString.Replace("[" + x + "]", replacementStrings[x].ToString());
        }
        return startingString;
    }

    /// <summary>
    /// Runs one pass for (s) and then one for (es), each looping until no marker of its kind
    /// remains. For example, 'box(es)' after '1' becomes 'box', and after '2' becomes 'boxes'.
    /// </summary>
    static string FixPluralization(string startingString)
    {
        startingString = ReplaceParenPluralization(startingString, "s");
        startingString = ReplaceParenPluralization(startingString, "es");

        return startingString;
    }

    /// <summary>
    /// Resolves markers of the form (subString) one at a time. For each, the text is split into
    /// space-separated words and the first word holding the marker that has a word before it is
    /// found. That preceding word decides the form: exactly 1 gives the singular, while any other
    /// integer or a non-number gives the plural.
    /// </summary>
    static string ReplaceParenPluralization(string startingString, string subString)
    {
        while (startingString.Contains("("+subString+")"))
        {
            // Splitting is on single spaces only, so the count must be the whole preceding word.
            // In '1 diamond(s)' it is '1', but in '(1) diamond(s)' or '1, diamond(s)' the
            // preceding word does not parse as Int32 and the plural is used.
            string[] fragments = startingString.Split(' ');
            //Start at index 1 since we need to look to the previous fragment
            for (int x = 1; x < fragments.Length; x++)
            {
                if (fragments[x].Contains("(" + subString + ")"))
                {
                    //try to parse the previous fragment into an Int32
                    int y = 0;
                    // TryParse uses the default integer style, so '01' and '+1' also count as 1.
                    // '-1' and '0' are not 1 and give the plural. A value outside the Int32 range
                    // fails to parse and falls to the non-number branch, which also gives the
                    // plural.
                    if (Int32.TryParse(fragments[x - 1], out y))
                    {
                        // Zero is plural, so 0 with diamond(s) reads '0 diamonds'.
                        if (y != 1)
                        {//plural, so replace with stringvalue
                            string fixedString = fragments[x].Replace("(" + subString + ")", subString);
                            // String.Replace swaps every occurrence of that exact word in the
                            // whole text, so identical words elsewhere change in the same pass.
                            // The break then leaves the for loop, and the while condition
                            // re-checks the updated text, splitting it afresh before the next
                            // marker.
                            startingString = startingString.Replace(fragments[x], fixedString);
                            break;
                        }
                        else
                        {//singular, so replace with empty string
                            // Singular: the marker is deleted, e.g. 'diamond(s)!' becomes
                            // 'diamond!'.
                            string fixedString = fragments[x].Replace("(" + subString + ")", string.Empty);
                            startingString = startingString.Replace(fragments[x], fixedString);
                            break;
                        }
                    }
                    else
                    {//it's a string so always plural and just replace with stringvalue
                        // A non-number before the marker, such as 'more' in 'more Gold(s)', yields
                        // the plural 'Golds'.
                        string fixedString = fragments[x].Replace("(" + subString + ")", subString);
                        startingString = startingString.Replace(fragments[x], fixedString);
                        break;
                    }
                }
            }
        }
        // The returned text contains no (subString) marker, since the while loop exits only once
        // none is left.
        return startingString;
    }
}
