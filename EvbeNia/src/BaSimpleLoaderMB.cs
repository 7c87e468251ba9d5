/*
 * Runs the loading screen: Start begins an additive async load of the game level, looks up the
 * screen's GUI elements and fills the tip panel, and Update waits for both a minimum delay and
 * BaMainGameFsm.IsReady before enabling the start button. Clicking it sets
 * BaStaticArgs.LevelGreenLight, which Start cleared, disables the button and clears the tips. The
 * loadedComplete and buttonShown flags make each of those transitions happen once.
 */
using UnityEngine;
using LgPlayerPrefs;
using EvbeNia;
using P31RestKit;
using iGUI;

public class BaSimpleLoaderMB : MonoBehaviour
{
	/// <summary>
	/// Seconds the screen stays up before fading in or offering the start button.
	/// </summary>
	const float MIN_WAIT_TIME = 2.0f;
	const int maxTips = 8;
	private LgiGUICustomElement startButton = null;
	private iGUILabel loadingText = null;
	private iGUIContainer tipPanel = null;
	private iGUIImage fadePlane = null;
	
	private bool loadedComplete = false;
	private bool buttonShown = false;
	private float timeElapsed = 0.0f;
	private float fadeTime = 0.0f;
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start() 
	{
		BaLgCoreLoader.GuiDynamicRes();
		GameObject.Find("iGUI LoadingRoot").GetComponent<iGUIRoot>().enabled = true;
		// The level loads alongside this scene rather than replacing it.
		Application.LoadLevelAdditiveAsync("Level");
		
		startButton = GameObject.Find("2-btn_StartButton").GetComponent<LgiGUICustomElement>();
		startButton.enabled = false;
		
		loadingText = GameObject.Find("1-lbl_LoadingText").GetComponent<iGUILabel>();
		tipPanel = GameObject.Find("2-TipScreen").GetComponent<iGUIContainer>();
		fadePlane = GameObject.Find("1-img_FadePlane").GetComponent<iGUIImage>();
		fadePlane.opacity = 0.0f;
		
		BaStaticArgs.LevelGreenLight = false;
		loadedComplete = false;
		buttonShown = false;
		timeElapsed = 0.0f;
		fadeTime = 0.0f;
		
		SetTip();
	}
	
	// Update is called once per frame
	void Update()
	{
		timeElapsed += Time.deltaTime;

		// Load completion is latched on the first ready frame; because the fade branch is an
		// else-if, the fade does not advance on that frame, and fadeTime restarts from zero.
		if(!loadedComplete && BaMainGameFsm.IsReady())
		{
			loadedComplete = true;
			fadeTime = 0.0f;
		}
		else if(fadePlane.opacity < 1.0f && timeElapsed > MIN_WAIT_TIME)
		{
			fadeTime += Time.deltaTime;
			// Opacity rises linearly over two seconds of fade time; for example, 1 second gives
			// 0.5.
			fadePlane.opacity = Mathf.Lerp(0f, 1f, Mathf.Clamp(fadeTime * 0.5f, 0f, 1f));
		}
		
		// buttonShown stops the click handler from being subscribed again on later frames.
		if(timeElapsed > MIN_WAIT_TIME && loadedComplete && !buttonShown)
		{
			buttonShown = true;
			startButton.setEnabled(true);
			startButton.clickCallback += LoadingEvent_MouseClick;
			loadingText.setEnabled(false);
		}
	}
	
	void LoadingEvent_MouseClick(iGUIElement caller)
	{
		LgBaseClass.DebugLog("Start button clicked.");
		
		BaStaticArgs.LevelGreenLight = true;
		startButton.setEnabled(false);
		
		tipPanel.removeAll();
		
		iGUIImage shouldBe = GameObject.Find("2-img_FadePlane").GetComponent<iGUIImage>();
		shouldBe.enabled = true;
	}
	
	void SetTip()
	{
		// Each data store is opened for the Guest profile, read, and stopped before the next one
		// is opened.
		BaDataPlayer.Start("Guest");
		int highestCompleted = BaDataPlayer.HighestLevelStageCompleted;
		BaDataPlayer.Stop();
		
		BaDataGameInfo.Start("Guest");
		int nextStage = BaDataGameInfo.Stage;
		BaDataGameInfo.Stop();
		BaTip tip;

		// When the next stage is past the highest completed one, its story message is shown
		// instead of a random tip; for example, highest 3 and next 4 fetch message 3.
		if(nextStage > highestCompleted)
		{
			tip = BaTipHandler.GetStoryMessage(nextStage - 1);
		}
		else
		{
			tip = BaTipHandler.GetRandomTip();
		}
		
		iGUILabel tipLabel = GameObject.Find("2-lbl_Content").GetComponent<iGUILabel>();			
		tipLabel.label.text = tip.message;
		
		SetCharacter(tip.character);
	}
	
	void SetCharacter(PopupCharacter character)
	{
		string title = string.Empty;
		string subTitle = string.Empty;
		string charImage = string.Empty;
		
		LgBaseClass.DebugLog("Character = " + character.ToString());

		// Characters not listed leave the title, subtitle and image name empty.
		switch(character)
		{
			case PopupCharacter.Bard:
				charImage = "bard";
				title = BaGameStrings.GetString("CharacterTitle:Bard");
				subTitle = BaGameStrings.GetString("CharacterSubTitle:Bard");
				break;
			case PopupCharacter.ElfArcher:
				charImage = "archer";
				title = BaGameStrings.GetString("CharacterTitle:Archer");
				subTitle = BaGameStrings.GetString("CharacterSubTitle:Archer");
				break;
			case PopupCharacter.KingSkeleton:
				charImage = "king";
				title = BaGameStrings.GetString("CharacterTitle:KingSkeleton");
				subTitle = BaGameStrings.GetString("CharacterSubTitle:KingSkeleton");
				break;
			case PopupCharacter.SkeletonMinion:
				charImage = "warrior";
				title = BaGameStrings.GetString("CharacterTitle:SkeletonMinion");
				subTitle = BaGameStrings.GetString("CharacterSubTitle:SkeletonMinion");
				break;
			case PopupCharacter.TrollBoss:
				charImage = "troll";
				title = BaGameStrings.GetString("CharacterTitle:TrollBoss");
				subTitle = BaGameStrings.GetString("CharacterSubTitle:TrollBoss");
				break;
			case PopupCharacter.Wizard:
				charImage = "wizard";
				title = BaGameStrings.GetString("CharacterTitle:Wizard");
				subTitle = BaGameStrings.GetString("CharacterSubTitle:Wizard");
				break;
		}
		
		iGUIImage charPortrait = GameObject.Find("7-img_Character").GetComponent<iGUIImage>();			
		iGUILabel titleLabel = GameObject.Find("1-lbl_Title").GetComponent<iGUILabel>();			
		iGUILabel subTitleLabel = GameObject.Find("2-lbl_Subtitle").GetComponent<iGUILabel>();
		
		charPortrait.image = GetCharacterImage(charImage);
		titleLabel.label.text = title;
		subTitleLabel.label.text = subTitle;
	}

	Texture GetCharacterImage(string name)
	{
		Material[] charIcons = GameObject.Find("moPlayerIcons").GetComponent<MeshRenderer>().materials;
		
		foreach(Material mat in charIcons)
		{
			// The first material whose name contains the fragment wins; null is returned when none
			// match.
			if(mat.name.Contains(name))
				return mat.mainTexture;
		}
		
		return null;
	}
}
