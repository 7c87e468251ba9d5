/*
 * Turns the left mouse button and the pointer position into click, double-click and drag events
 * for the input manager. Update is meant to run once per frame. It samples the pointer, lets the
 * button info update, and then runs a small drag state machine. That machine begins a drag once
 * the press has lasted and moved enough, reports per-frame deltas while the button is held, and
 * ends the drag on release. All state is static and shared, and Reset sets it back to a rest state
 * at the current pointer.
 */
using System;
using UnityEngine;
using EvbeNia.FsmManagement;
using EvbeNia.Networking;
using EvbeNia.UI;

namespace EvbeNia.Sys.PCMacWeb
{
    public class LgMouseInput
    {
        private const float MouseDragRequirement = 0.30f;     //  how long we hold down the input before drag considered

        private const float MOUSE_DRAG_TOL = 0.005f;          //  how far the drag has to move from its start point

        private const float MOUSE_DRAG_FORCED = 0.03f;        //  moved this far and we are immediately considered dragging

        /// <summary>
        /// The button info receives the down test and the click and double-click callbacks below;
        /// drag handling reads only index 0.
        /// </summary>
        private static LgInputButtonInfo[] buttons = new LgInputButtonInfo[]{
		        new LgInputButtonInfo("LeftMouse", IsMouse0Down, DispatchClickMouse0, 
                                             DispatchDoubleClickMouse0)
        	};

        private static Vector2 LastPos;
        private static Vector2 InputPos;
        private static Vector2 DeltaPos;
        private static Boolean isDragging;
        private static Vector2 DragStart;

        public static void Reset()
        {
            // Both positions start at the current pointer, so the first Update reports a zero
            // delta.
            LastPos = LgInputManager.GetMousePositionHomogeneous();
            InputPos = LgInputManager.GetMousePositionHomogeneous();
            DeltaPos = Vector2.zero;
            DragStart = Vector2.zero;
            isDragging = false;
        }

        public static void Update()
        {
            InputPos = LgInputManager.GetMousePositionHomogeneous();
            // Valid as a per-frame delta only because LastPos is overwritten at the end of every
            // Update.
            DeltaPos = InputPos - LastPos;

            for (int i = 0; i < buttons.Length; i++)
            {
                LgInputButtonInfo ibi = buttons[i];
                // Button infos update before the drag check, so click callbacks fired here see
                // isDragging as it was at the end of the previous frame.
                ibi.Update();
            }

            if (isDragging)
            {
                //  still dragging?
                if (buttons[0].GetButtonIsDown(buttons[0]) == false)
                {
                    if (LgInputManager.bDebugOutput)
                        LgBaseClass.DebugLog("Drag End Left Mouse", "LgInputManager");

                    LgInputManager.onlyInstance.DispatchEvent_DragEnd(InputPos);
                    isDragging = false;
                }
                else
                {
                    if (LgInputManager.bDebugOutput)
                        LgBaseClass.DebugLog("Dragging Left Mouse", "LgInputManager");

                    LgInputManager.onlyInstance.DispatchEvent_Dragging(DeltaPos, InputPos);
                }

            }
            else
            {
                // is something down?
                if (buttons[0].GetButtonIsDown(buttons[0]))
                {
                    // A near-zero DragStart marks "no press recorded"; a press at the origin keeps
                    // re-recording it each frame.
                    if (DragStart.magnitude < 0.001f)
                        DragStart = InputPos;

                    //  has it been down over time threshold AND spatial threshold was reached?
                    if (((buttons[0].btnDownDuration > LgMouseInput.MouseDragRequirement) && 
                            (GetDragDist() > MOUSE_DRAG_TOL)) || 
                        (GetDragDist() > MOUSE_DRAG_FORCED))
                    {
                        if (LgInputManager.bDebugOutput)
                            LgBaseClass.DebugLog("Drag Begin Left Mouse", "LgInputManager");

                        LgInputManager.onlyInstance.DispatchEvent_DragBegin(InputPos);
                        isDragging = true;
                    }
                }
                else
                {
                    // Clearing on release lets the next press record a fresh start point.
                    DragStart = Vector2.zero;
                }
            }
            LastPos = InputPos;
        }

        public static float GetDragDist()
        {
            // While nothing is pressed, DragStart is zero, so this is the distance from the
            // origin.
            Vector2 diffPos = new Vector2(DragStart.x - InputPos.x, DragStart.y - InputPos.y);
            return diffPos.magnitude;
        }

        //  NOTE Below here lies button specific code

        //////////////////////////////////////////////////////  Mouse
        public static Boolean IsMouse0Down(LgInputButtonInfo thisBtn)
        {
            return (Input.GetMouseButton(0));
        }
        public static void DispatchClickMouse0(LgInputButtonInfo thisBtn)
        {
            // Suppresses clicks that belong to a drag in progress.
            if (isDragging == false)
            {
                if (LgInputManager.bDebugOutput)
                    LgBaseClass.DebugLog("Click Left Mouse", "LgInputManager");

                LgInputManager.onlyInstance.DispatchEvent_Click(InputPos);
            }
        }
        public static void DispatchDoubleClickMouse0(LgInputButtonInfo thisBtn)
        {
            if (isDragging == false)
            {
                if (LgInputManager.bDebugOutput)
                    LgBaseClass.DebugLog("Double Click Left Mouse", "LgInputManager");

                LgInputManager.onlyInstance.DispatchEvent_DoubleClick(InputPos);
            }
        }
    }
}
