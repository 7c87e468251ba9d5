/*
 * Tests the two popups of BaPopupDialogueFsm on a title scene whose loader is disabled. One is the
 * system popup with a title, body and up to two buttons. The other is the tutorial popup with a
 * character, an alignment and an optional OK button. OpenBareScene seeds both popup prefabs. Each
 * test calls a display method, runs one frame so the popup shows, finds the clone by name and
 * clicks through the harness. QueryPopup reports NoResponse until a button is clicked, and after
 * that it names the button.
 */
using EvbeNia;
using EvbeNia.UI;
using iGUI;
using UnityEngine;
using Xunit;

public class PopupTests : GameTest
{
    /// <summary>
    /// A loaded scene whose FSM is held back, its iGUI root funneled as a scene FSM's Start does, and the
    /// popup smart objects seeded; the persistent popup FSM restarts on the load.
    /// </summary>
    static void OpenBareScene()
    {
        GameHarness.Boot();
        GameHarness.LoadScene("TitleScreen");
        GameObject.Find("TitleScreen").GetComponent<BaLgCoreLoader>().enabled = false;
        LgiGUIManager.Init();
        TitleScreenTests.SeedPopup();
        iGUIContainer tutorial = TitleScreenTests.Prefab("iGUITutorialPopup");
        TitleScreenTests.Leaf<iGUIImage>(tutorial, "img_Character");
        iGUIContainer panel = GameHarness.Add<iGUIContainer>(tutorial, "ctn_Panel");
        // The panel is 100 units tall, which fixes where a bottom-aligned panel must sit.
        panel.positionAndSize = new Rect(0, 0, 1, 100);
        TitleScreenTests.Leaf<iGUILabel>(panel, "lbl_Content").positionAndSize = new Rect(0, 0, 1, 1);
        TitleScreenTests.Leaf<LgiGUICustomElement>(panel, "btn_OkButton");
        GameHarness.Frames(2);
    }

    static T In<T>(iGUIElement popup, string name) where T : iGUIElement
    {
        return LgiGUIManager.GetElement<T>(name, popup);
    }

    [Fact]
    public void SystemPopupShowsItsTextsAndQueryPopupReportsTheButtonClicked()
    {
        OpenBareScene();
        BaPopupDialogueFsm.DisplayPopup("Title", "Body", "YES", "NO");
        GameHarness.Frames(1);
        // The shown popup is a clone of its prefab, found under the "(Clone)" name that Unity
        // gives an instantiated copy.
        iGUIElement popup = LgiGUIManager.GetElement<iGUIContainer>("iGUIPopup(Clone)");
        Assert.True(popup.enabled);
        Assert.Equal("Title", In<iGUILabel>(popup, "lbl_Title").label.text);
        Assert.Equal("Body", In<iGUILabel>(popup, "lbl_Content").label.text);
        Assert.Equal("YES", In<LgiGUICustomElement>(popup, "btn_OkButton").label.text);
        Assert.Equal(BaPopupDialogueFsm.PopupReturnValue.NoResponse, BaPopupDialogueFsm.QueryPopup());

        // Cancel is reported as CancelHit and hides the popup.
        GameHarness.Click(In<LgiGUICustomElement>(popup, "btn_CancelButton"));
        Assert.Equal(BaPopupDialogueFsm.PopupReturnValue.CancelHit, BaPopupDialogueFsm.QueryPopup());
        Assert.False(popup.enabled);

        // With no button texts given, only OK shows, labelled "OK", and the answer resets to
        // NoResponse for the new popup.
        BaPopupDialogueFsm.DisplayPopup("Again", "Only OK");
        GameHarness.Frames(1);
        Assert.Equal(BaPopupDialogueFsm.PopupReturnValue.NoResponse, BaPopupDialogueFsm.QueryPopup());
        Assert.False(In<LgiGUICustomElement>(popup, "btn_CancelButton").enabled);
        Assert.Equal("OK", In<LgiGUICustomElement>(popup, "btn_OkButton").label.text);
        GameHarness.Click(In<LgiGUICustomElement>(popup, "btn_OkButton"));
        Assert.Equal(BaPopupDialogueFsm.PopupReturnValue.OkHit, BaPopupDialogueFsm.QueryPopup());
        Assert.False(popup.enabled);
    }

    [Fact]
    public void TutorialPopupPlacesItsPanelByAlignmentAndGivesTheTextTheOkButtonsRoom()
    {
        OpenBareScene();
        // With Bottom, the panel's top is the popup's bottom edge minus 100. With the OK button
        // shown, the text keeps a right margin of 95 units for it.
        BaPopupDialogueFsm.DisplayTutorialPopup(PopupCharacter.Wizard, SmallPopupAlignment.Bottom, "Tap", true);
        GameHarness.Frames(1);
        iGUIElement popup = LgiGUIManager.GetElement<iGUIContainer>("iGUITutorialPopup(Clone)");
        iGUIContainer panel = In<iGUIContainer>(popup, "ctn_Panel");
        iGUILabel text = In<iGUILabel>(popup, "lbl_Content");
        Assert.True(popup.enabled);
        Assert.Equal("Tap", text.label.text);
        Assert.Equal(popup.rect.y + popup.rect.height - 100, panel.rect.y);
        Assert.Equal(95, text.margin.right);
        Assert.True(In<LgiGUICustomElement>(popup, "btn_OkButton").enabled);

        // With Top, the panel lines up with the popup's top, and with no OK button the margin goes
        // back to 0.
        BaPopupDialogueFsm.DisplayTutorialPopup(PopupCharacter.Bard, SmallPopupAlignment.Top, "Swipe", false);
        GameHarness.Frames(1);
        Assert.Equal(popup.rect.y, panel.rect.y);
        Assert.Equal(0, text.margin.right);
        Assert.False(In<LgiGUICustomElement>(popup, "btn_OkButton").enabled);

        // ForceHidePopup hides the popup without any button being pressed.
        BaPopupDialogueFsm.ForceHidePopup();
        GameHarness.Frames(1);
        Assert.False(popup.enabled);
    }

    [Fact]
    public void SystemPopupOverATutorialPopupLeavesNeitherOnScreenOnceAnswered()
    {
        OpenBareScene();
        BaPopupDialogueFsm.DisplayTutorialPopup(PopupCharacter.Wizard, SmallPopupAlignment.Bottom, "Tap", false);
        GameHarness.Frames(1);
        iGUIElement tutorial = LgiGUIManager.GetElement<iGUIContainer>("iGUITutorialPopup(Clone)");
        Assert.True(tutorial.enabled);

        // A system popup is shown over the tutorial popup, and answering it with OK leaves both
        // hidden.
        BaPopupDialogueFsm.DisplayPopup("Title", "Body");
        GameHarness.Frames(1);
        iGUIElement popup = LgiGUIManager.GetElement<iGUIContainer>("iGUIPopup(Clone)");
        GameHarness.Click(In<LgiGUICustomElement>(popup, "btn_OkButton"));
        Assert.Equal(BaPopupDialogueFsm.PopupReturnValue.OkHit, BaPopupDialogueFsm.QueryPopup());
        Assert.False(popup.enabled);
        Assert.False(tutorial.enabled);
    }
}
