/*
 * Tests the iGUI layout, screen scaling, clicks, fading, actions and smart objects through a
 * harness that boots the game, steps frames and simulates clicks. Most tests build a 400 x 200 box
 * under a fresh root with NewBox, add elements, call refreshRect so rects are recomputed, then
 * check GUI-unit rects and values. Each of them ends with Drop, so no root is left over for the
 * next test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using iGUI;
using UnityEngine;
using Xunit;

public class iGUITests : GameTest
{
    /// <summary>
    /// A root of its own (not "iGUI Root"), updated for a frame, with a box at (100, 50) of 400 x 200 GUI units.
    /// </summary>
    static iGUIContainer NewBox()
    {
        GameHarness.Boot();
        iGUIRoot root = new GameObject("TestRoot").AddComponent<iGUIRoot>();
        // The frame lets the new root update before anything is added; the box's rect is only
        // computed by refreshRect after positionAndSize is set.
        GameHarness.Frames(1);
        iGUIContainer box = root.addElement<iGUIContainer>(0, "box");
        box.positionAndSize = new Rect(100, 50, 400, 200);
        root.refreshRect();
        return box;
    }

    static void Drop(iGUIElement box)
    {
        // Destroying the root's game object removes the box and everything under it; Unity applies
        // Destroy at the end of a frame, hence the extra frame.
        Object.Destroy(box.container.gameObject);
        GameHarness.Frames(1);
    }

    [Fact]
    public void PositionAndSizeTakesFractionsOfTheContainerOrGuiUnitsAndRelativeXYAlign()
    {
        iGUIContainer box = NewBox();
        iGUILabel aligned = box.addElement<iGUILabel>(0, "aligned");
        // Here 0.25, 0.5 and 1 act as fractions and 40 as GUI units: width 0.25 x 400 = 100, x =
        // 100 + (400 - 100) x 0.5 = 250, y = 50 + (200 - 40) x 1 = 210.
        aligned.positionAndSize = new Rect(0.5f, 1, 0.25f, 40);
        iGUILabel offset = box.addElement<iGUILabel>(0, "offset");
        // x 30 is in GUI units and width 1 is the full width; the margins give x = 100 + 10 + 30 =
        // 140 and width 400 - 10 - 5 = 385.
        offset.positionAndSize = new Rect(30, 0, 1, 1);
        offset.margin.left = 10;
        offset.margin.right = 5;
        box.refreshRect();

        Assert.Equal(new Rect(100, 50, 400, 200), box.rect);
        Assert.Equal(new Rect(250, 210, 100, 40), aligned.rect);
        Assert.Equal(new Rect(140, 50, 385, 200), offset.rect);
        Drop(box);
    }

    [Fact]
    public void AbsoluteRectIsTheRectTimesTheScaleOfTheRootsFirstValidRule()
    {
        iGUIContainer box = NewBox();
        iGUIRoot root = (iGUIRoot)box.container;
        // The theory below shows the harness counts as Android, not iOS, so the first rule is
        // skipped and the Any rule's scale of 2 halves the screen to 640 x 400 and doubles the
        // box's absolute rect.
        root.screenScaleConditions.Add(new ScreenScaleCondition { device = iGUIDevice.iOS, dpiScale = 3 });
        root.screenScaleConditions.Add(new ScreenScaleCondition { device = iGUIDevice.Any, dpiScale = 2 });
        GameHarness.Frames(1);

        Assert.Equal(new Rect(0, 0, 640, 400), root.rect);
        Assert.Equal(new Rect(200, 100, 800, 400), box.getAbsoluteRect());
        Drop(box);
    }

    /// <summary>
    /// A width range of exactly 1280 to 1280 passes, so both ends count; a height range ending at
    /// 799 fails.
    /// </summary>
    [Theory]
    [InlineData(iGUIDevice.Android, iGUIResolutionCondition.Any, 0, 0, true)]
    [InlineData(iGUIDevice.iOS, iGUIResolutionCondition.Any, 0, 0, false)]
    [InlineData(iGUIDevice.AllMobile, iGUIResolutionCondition.Width, 1280, 1280, true)]
    [InlineData(iGUIDevice.Editor, iGUIResolutionCondition.Any, 0, 0, false)]
    [InlineData(iGUIDevice.Any, iGUIResolutionCondition.Height, 0, 799, false)]
    [InlineData(iGUIDevice.Any, iGUIResolutionCondition.Dpi, 1, 500, false)]
    public void ScreenScaleConditionNeedsBothTheDeviceAndTheInclusiveRange(iGUIDevice device, iGUIResolutionCondition condition, float min, float max, bool valid)
    {
        GameHarness.Boot();
        ScreenScaleCondition rule = new ScreenScaleCondition { device = device, resolutionCondition = condition, min = min, max = max };
        Assert.Equal(valid, rule.isValid());
    }

    [Fact]
    public void CheckboxClicksToggleALoneOptionOrSelectOneOfSeveralButCodeRaisesNothing()
    {
        iGUIContainer box = NewBox();
        int raised = 0;
        iGUICheckboxGroup lone = box.addElement<iGUICheckboxGroup>(0, "lone");
        lone.positionAndSize = new Rect(0, 0, 100, 60);
        lone.addOption(new GUIContent("mute"));
        lone.valueChangeCallback = e => raised++;
        iGUICheckboxGroup tabs = box.addElement<iGUICheckboxGroup>(0, "tabs");
        tabs.positionAndSize = new Rect(200, 0, 100, 120);
        foreach (string tab in new[] { "a", "b", "c" })
        {
            tabs.addOption(new GUIContent(tab));
        }
        tabs.valueChangeCallback = e => raised++;
        box.refreshRect();

        // lone is 60 high, so 0.75 lands at 45 inside its one option and each click flips it; on
        // tabs, 0.875 of 120 is 105, which selects the third option and clears the others.
        GameHarness.Click(lone, 0.5f, 0.75f);
        Assert.True(lone.values[0]);
        GameHarness.Click(lone, 0.5f, 0.75f);
        Assert.False(lone.values[0]);
        GameHarness.Click(tabs, 0.5f, 0.875f);
        Assert.Equal(new List<bool> { false, false, true }, tabs.values);
        Assert.Equal(3, raised);

        // Neither the repeat click, the click near the top, selectOption nor writing values
        // directly raises the callback: the count stays at 3.
        GameHarness.Click(tabs, 0.5f, 0.875f);
        GameHarness.Click(tabs, 0.5f, 0.1f);
        tabs.selectOption(0);
        lone.values[0] = true;
        Assert.Equal(0, tabs.selectedIndex);
        Assert.Equal(3, raised);
        Drop(box);
    }

    [Fact]
    public void FadeToMovesOpacityOverTheGivenSeconds()
    {
        iGUIContainer box = NewBox();
        box.fadeTo(0f, 1f);
        // Halfway after 15 frames means about 1/30 s per frame; the 45 frames in all run past the
        // second, and opacity stops exactly at 0.
        GameHarness.Frames(15);
        Assert.Equal(0.5f, box.opacity, 2);
        GameHarness.Frames(30);
        Assert.Equal(0f, box.opacity);
        Drop(box);
    }

    [Fact]
    public void BoxDrawsItsImageAsTheStyleBackground()
    {
        iGUIContainer box = NewBox();
        iGUIBox frame = box.addElement<iGUIBox>(0, "frame");
        frame.image = new Texture2D();
        GameHarness.Frames(1);
        Assert.Same(frame.image, frame.style.normal.background);
        Drop(box);
    }

    [Fact]
    public void ActionsSetColourRectAndRotationOfEveryTarget()
    {
        iGUIContainer box = NewBox();
        iGUILabel a = box.addElement<iGUILabel>(0, "a");
        iGUILabel b = box.addElement<iGUILabel>(0, "b");
        a.rotation = 30;
        GameObject go = new GameObject("actions");
        iGUIColorAction colour = go.AddComponent<iGUIColorAction>();
        iGUIPositionAndSizeAction place = go.AddComponent<iGUIPositionAndSizeAction>();
        iGUIRotateAction rotate = go.AddComponent<iGUIRotateAction>();
        foreach (iGUIAction action in new iGUIAction[] { colour, place, rotate })
        {
            action.targets.AddRange(new iGUIElement[] { a, b });
        }
        colour.color = new Color(1, 0, 0, 1);
        place.width = 0.5f;
        place.height = 20;
        // Width 0.5 gives 200, height 20 stays in GUI units, and left 1 aligns right: x = 100 +
        // (400 - 200) x 1 = 300, y stays 50.
        place.left = 1;
        rotate.rotation = 90;

        // Colour sets both backgroundColor and labelColor; rotate replaces a's earlier 30 degrees.
        colour.act(null);
        place.act(null);
        rotate.act(null);

        foreach (iGUILabel e in new[] { a, b })
        {
            Assert.Equal(colour.color, e.backgroundColor);
            Assert.Equal(colour.color, e.labelColor);
            Assert.Equal(new Rect(300, 50, 200, 20), e.rect);
            Assert.Equal(90f, e.rotation);
        }
        Object.Destroy(go);
        Drop(box);
    }

    [Fact]
    public void SmartObjectsComeFromTheCacheUnderEitherNameAndAreAddedAsPlacedCopies()
    {
        iGUIContainer box = NewBox();
        // The test writes into the private static cache by reflection, so no asset is loaded, and
        // removes its entry at the end because the cache persists across tests.
        Dictionary<string, GameObject> cache = (Dictionary<string, GameObject>)typeof(SmartObjectLoader)
            .GetField("smartObjects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        GameObject prefab = new GameObject("CardPrefab");
        iGUIContainer card = prefab.AddComponent<iGUIContainer>();
        card.positionAndSize = new Rect(0, 1, 0.5f, 0.5f);
        iGUILabel text = card.addElement<iGUILabel>(0, "lbl_Text");
        cache["CardPrefab"] = prefab;

        // Stored as "CardPrefab", yet found under "Card".
        Assert.Same(prefab, SmartObjectLoader.getSmartObject("Card"));
        iGUIElement copy = box.addSmartObject("Card");
        Assert.NotSame(card, copy);
        Assert.Same(box, copy.container);
        // Inside box: width 200, height 100, x 100 at alignment 0, y = 50 + (200 - 100) x 1 = 150.
        Assert.Equal(new Rect(100, 150, 200, 100), copy.rect);
        iGUILabel copyText = (iGUILabel)copy.items.Single();
        // The prefab's label stays empty, so the child was duplicated too.
        copyText.label.text = "changed";
        Assert.Equal("", text.label.text);

        Assert.Null(box.addSmartObject("NoSuchObject"));
        Assert.False(cache.ContainsKey("NoSuchObject"));
        cache.Remove("CardPrefab");
        Object.Destroy(prefab);
        Drop(box);
    }
}
