/*
 * Drives LgiGUIManager against small iGUI scenes that are built in code. Each test opens a fresh
 * scene through OpenScene and adds its elements. Tests that hit-test call refreshRect on the root
 * before LgiGUIManager.Init so that the rects are laid out first. The tests cover how clicks and
 * double clicks pass along the registered listeners, how a tap reaches the button under it, how
 * elements are found by name under a parent, how HideAllChildrenExcept toggles direct children,
 * and which element handleClickEvent reports as hit. Place and At give each element a known 200 by
 * 50 rect and turn a fraction across it into a normalized screen point.
 */
using System.Collections.Generic;
using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.UI;
using iGUI;
using UnityEngine;
using Xunit;

public class GuiManagerTests : GameTest
{
    /// <summary>
    /// Records the name of each element it is told about and returns the value fixed at
    /// construction; that value decides whether the event goes on to the next listener.
    /// </summary>
    class Listener : LgFsm
    {
        readonly bool takes;
        public List<string> Clicks = new List<string>();
        public List<string> DoubleClicks = new List<string>();

        public Listener(bool takes) : base("Listener")
        {
            this.takes = takes;
        }

        public override bool iGUIClickEvent(iGUIElement caller)
        {
            Clicks.Add(caller.name);
            return takes;
        }

        public override bool iGUIDoubleClickEvent(iGUIElement caller)
        {
            DoubleClicks.Add(caller.name);
            return takes;
        }
    }

    [Fact]
    public void AClickGoesToTheListenersInOrderUntilOneTakesIt()
    {
        iGUIRoot root = OpenScene();
        iGUIButton play = Place<iGUIButton>(root, "03 - Play", 100, 100);
        LgiGUICustomElement custom = Place<LgiGUICustomElement>(root, "CustomButton", 100, 300);
        root.refreshRect();
        LgiGUIManager.Init();
        Listener first = new Listener(false);
        Listener second = new Listener(true);
        Listener third = new Listener(true);
        // Listeners are asked in the order they were added. The first returns false, so each click
        // moves on. The second returns true, so the third never records a single click.
        foreach (Listener listener in new[] { first, second, third })
        {
            LgiGUIManager.onlyInstance.AddListener(listener);
        }

        GameHarness.Click(play);
        GameHarness.Click(play);
        GameHarness.Click(custom);
        Assert.Equal(new[] { "03 - Play", "03 - Play", "CustomButton" }, first.Clicks);
        Assert.Equal(first.Clicks, second.Clicks);
        Assert.Empty(third.Clicks);
        // The second click within 0.3 s is a double click too, and every listener gets that.
        Assert.Equal(new[] { "03 - Play" }, third.DoubleClicks);
    }

    [Fact]
    public void AFingerTapClicksTheButtonUnderIt()
    {
        iGUIRoot root = OpenScene();
        iGUIButton play = Place<iGUIButton>(root, "03 - Play", 100, 100);
        root.refreshRect();
        LgiGUIManager.Init();
        Listener listener = new Listener(true);
        LgiGUIManager.onlyInstance.AddListener(listener);

        // The tap is given as a screen point, not an element, so the manager has to find the
        // button under that point itself.
        GameHarness.Tap(GameHarness.PointOn(play));
        Assert.Equal(new[] { "03 - Play" }, listener.Clicks);
    }

    [Fact]
    public void ElementsAreFoundByNameOrByTheNameAfterASortingPrefix()
    {
        iGUIRoot root = OpenScene();
        iGUIContainer menu = GameHarness.Add<iGUIContainer>(root, "01 - ctn_Menu");
        iGUIButton play = GameHarness.Add<iGUIButton>(menu, "02 - Play");
        iGUILabel dashes = GameHarness.Add<iGUILabel>(menu, "a-b-c");
        GameHarness.Add<iGUIButton>(root, "Play");
        GameHarness.Add<iGUIButton>(root, "PlayButton");
        LgiGUIManager.Init();

        // The sorting prefix "01 - " is skipped, so "ctn_Menu" finds "01 - ctn_Menu".
        Assert.Same(menu, LgiGUIManager.GetElement<iGUIContainer>("ctn_Menu"));
        // Both "02 - Play" in the menu and a bare "Play" on the root match, and GetElement returns
        // the one inside the menu.
        Assert.Same(play, LgiGUIManager.GetElement<iGUIButton>("Play"));
        // For "a-b-c", only the part after the first dash counts as the name, so "b-c" matches and
        // "c" does not.
        Assert.Same(dashes, LgiGUIManager.TryGetElement<iGUILabel>("b-c", root));
        Assert.Null(LgiGUIManager.TryGetElement<iGUILabel>("c", root));
        // A name must match whole, so "Button" does not find "PlayButton".
        Assert.Null(LgiGUIManager.TryGetElement<iGUIButton>("Button", root));
        // The type is checked as well: "Play" exists only as buttons, so a search for a label
        // finds nothing.
        Assert.Null(LgiGUIManager.TryGetElement<iGUILabel>("Play", root));
        // A search that starts at the label finds nothing, because the label holds no elements,
        // even though "Play" exists elsewhere.
        Assert.Null(LgiGUIManager.TryGetElement<iGUIButton>("Play", dashes));
    }

    [Fact]
    public void HideAllChildrenExceptShowsOnlyTheMatchingDirectChildren()
    {
        iGUIRoot root = OpenScene();
        iGUIContainer screens = GameHarness.Add<iGUIContainer>(root, "ctn_CurrentScreen");
        iGUIPanel title = GameHarness.Add<iGUIPanel>(screens, "TitleScreen");
        iGUIPanel options = GameHarness.Add<iGUIPanel>(screens, "02 - OptionsScreen");
        iGUIPanel optionsToo = GameHarness.Add<iGUIPanel>(screens, "OptionsScreen");
        iGUIPanel nested = GameHarness.Add<iGUIPanel>(title, "OptionsScreen");
        options.enabled = false;
        nested.enabled = false;

        // Only direct children of screens are changed. Both panels that match, with or without a
        // sorting prefix, are shown and the title is hidden. The nested match under the title
        // keeps its disabled state.
        LgiGUIManager.HideAllChildrenExcept(screens, "OptionsScreen");
        Assert.False(title.enabled);
        Assert.True(options.enabled);
        Assert.True(optionsToo.enabled);
        Assert.False(nested.enabled);
    }

    [Fact]
    public void OnlyShownElementsOtherThanPlainContainersInterceptATap()
    {
        iGUIRoot root = OpenScene();
        iGUIContainer plain = Place<iGUIContainer>(root, "ctn_Plain", 100, 100);
        LgiGUICustomContainer custom = Place<LgiGUICustomContainer>(root, "ctn_Custom", 100, 300);
        iGUIPanel panel = Place<iGUIPanel>(root, "pnl_Dialog", 400, 100);
        iGUIButton inPlain = Place<iGUIButton>(plain, "btn_InPlain", 10, 10);
        iGUIButton inPanel = Place<iGUIButton>(panel, "btn_InPanel", 10, 10);
        root.refreshRect();
        LgiGUIManager.Init();

        // At 0.5 the point is an element's middle. At 0.02 it is 4 by 1 units inside the element's
        // corner, which lies on the parent and clear of the child placed at 10, 10.
        Assert.Same(inPlain, LgiGUIManager.handleClickEvent(At(inPlain, 0.5f), false));
        Assert.Same(inPanel, LgiGUIManager.handleClickEvent(At(inPanel, 0.5f), false));
        // A panel takes a tap on its own area, but a plain container or a custom container with
        // nothing under the point takes none.
        Assert.Same(panel, LgiGUIManager.handleClickEvent(At(panel, 0.02f), false));
        Assert.Null(LgiGUIManager.handleClickEvent(At(plain, 0.02f), false));
        Assert.Null(LgiGUIManager.handleClickEvent(At(custom, 0.5f), false));
        // With y up, this point is near the screen's bottom right corner, where nothing has been
        // placed.
        Assert.Null(LgiGUIManager.handleClickEvent(new Vector2(0.99f, 0.01f), false));
        // Once the panel is disabled, its button no longer takes a tap either.
        panel.enabled = false;
        Assert.Null(LgiGUIManager.handleClickEvent(At(inPanel, 0.5f), false));
    }

    /// <summary>
    /// A scene of its own with an empty "iGUI Root" sized to the screen; its loader is held back.
    /// </summary>
    static iGUIRoot OpenScene()
    {
        GameHarness.Boot();
        iGUIRoot root = GameHarness.LoadScene("GuiManagerTestScene");
        GameObject.Find("GuiManagerTestScene").GetComponent<BaLgCoreLoader>().enabled = false;
        GameHarness.Frames(1);
        return root;
    }

    /// <summary>
    /// A 200 x 50 (GUI units) element at x, y in parent; refreshRect on the root places it.
    /// </summary>
    static T Place<T>(iGUIContainer parent, string name, float x, float y) where T : iGUIElement
    {
        T element = GameHarness.Add<T>(parent, name);
        element.setPositionAndSize(new Rect(x, y, 200, 50));
        return element;
    }

    /// <summary>
    /// The point that far across the element (0.5 is its middle) as a screen position from 0 to 1, y up.
    /// </summary>
    static Vector2 At(iGUIElement element, float across)
    {
        Vector3 p = GameHarness.PointOn(element, across, across);
        // PointOn gives pixels, so a point at (640, 360) on a 1280 by 720 screen becomes (0.5,
        // 0.5).
        return new Vector2(p.x / Screen.width, p.y / Screen.height);
    }
}
