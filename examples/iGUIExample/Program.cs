// A short tour of the iGUI library on the Unity stand-in: a root with a box, a label and a button, one screen scale
// rule, the three actions run by the button's click, and the rects, colours, rotation and scale that result.
//
//   dotnet run --project examples/iGUIExample
using System;
using UnityEngine;
using iGUI;

public static class Program
{
    public static void Main()
    {
        EngineHost.SetScreen(1600, 1000);

        GameObject rootObject = new GameObject("iGUI Root");
        iGUIRoot root = rootObject.AddComponent<iGUIRoot>();
        // Screens 1280 to 1920 pixels wide show two pixels per GUI unit, so this one is 800 x 500 units.
        ScreenScaleCondition rule = new ScreenScaleCondition();
        rule.device = iGUIDevice.Any;
        rule.resolutionCondition = iGUIResolutionCondition.Width;
        rule.min = 1280;
        rule.max = 1920;
        rule.dpiScale = 2f;
        root.screenScaleConditions.Add(rule);

        // Values up to 1 are fractions of the container (x and y align), larger ones are GUI units.
        iGUIBox box = root.addElement<iGUIBox>(0, "box");
        box.setPositionAndSize(new Rect(0.5f, 0.5f, 0.5f, 0.2f));
        iGUILabel label = root.addElement<iGUILabel>(1, "label");
        label.setPositionAndSize(new Rect(10, 10, 300, 40));
        label.label.text = "Hello";
        iGUIButton button = root.addElement<iGUIButton>(2, "button");
        button.setPositionAndSize(new Rect(1f, 1f, 160, 40));
        button.label.text = "Go";

        iGUIColorAction colour = rootObject.AddComponent<iGUIColorAction>();
        colour.color = new Color(1f, 0.5f, 0f, 1f);
        colour.targets.Add(box);
        colour.targets.Add(label);
        iGUIPositionAndSizeAction move = rootObject.AddComponent<iGUIPositionAndSizeAction>();
        move.left = 0f;
        move.top = 0f;
        move.width = 0.25f;
        move.height = 50f;
        move.targets.Add(box);
        iGUIRotateAction rotate = rootObject.AddComponent<iGUIRotateAction>();
        rotate.rotation = 30f;
        rotate.targets.Add(button);

        button.clickCallback += delegate(iGUIElement caller)
        {
            Console.WriteLine("clicked: " + caller.name);
            colour.act(caller);
            move.act(caller);
            rotate.act(caller);
            label.scaleTo(1.5f, 1f, 0f, 0.5f);
            box.fadeTo(0.2f, 0.5f);
        };

        EngineHost.RunFrame();
        Console.WriteLine("root scale " + root.dpiScale + ", screen " + iGUIRoot.screenWidth + " x " + iGUIRoot.screenHeight + " units");
        Print(box, label, button);

        // A press and release on the middle of the button, in screen pixels with y up as Unity's mouse gives them.
        Rect onScreen = button.getAbsoluteRect();
        Vector3 middle = new Vector3(onScreen.x + onScreen.width / 2, Screen.height - (onScreen.y + onScreen.height / 2), 0f);
        Console.WriteLine("button on screen " + Show(onScreen) + ", mouse at (" + middle.x + ", " + middle.y + ")");
        EngineHost.SetMouse(middle, true, false);
        EngineHost.RunFrame();
        EngineHost.SetMouse(middle, false, false);
        EngineHost.RunFrame();
        Print(box, label, button);

        for (int i = 0; i < 15; i++)
        {
            EngineHost.RunFrame();
        }
        Console.WriteLine("half a second later:");
        Print(box, label, button);
    }

    static void Print(params iGUIElement[] elements)
    {
        foreach (iGUIElement e in elements)
        {
            Console.WriteLine("  " + e.name + ": rect " + Show(e.rect) + ", background " + Show(e.backgroundColor)
                + ", label " + Show(e.labelColor) + ", rotation " + e.rotation + ", scale " + e.scale.x.ToString("0.00")
                + ", opacity " + e.opacity.ToString("0.00"));
        }
    }

    static string Show(Rect r)
    {
        return "(" + r.x + ", " + r.y + ", " + r.width + ", " + r.height + ")";
    }

    static string Show(Color c)
    {
        return "(" + c.r + ", " + c.g + ", " + c.b + ", " + c.a + ")";
    }
}
