/*
 * Detects taps, double taps and drags for a single finger and hands them to the input manager. Any
 * active touch counts as finger 0 being down. Each Update reads the touch position, refreshes the
 * button info, and then starts, continues or ends a drag. The drag thresholds are larger than the
 * mouse ones, so a finger must move further before a drag begins. State is static, and Reset
 * re-seeds it at the current touch position.
 */
using System;
using UnityEngine;
using EvbeNia.FsmManagement;
using EvbeNia.Networking;
using EvbeNia.UI;

namespace EvbeNia.Sys.iPhone
{
    public class LgTouchInput
    {
        private const float FINGER_DRAG_INTERVAL_TRIGGER = 0.3f;    //  Try to satisfy drag on this, else move on to next trigger

        private const float FINGER_DRAG_TOL =0.03f;          //  how far the drag has to move from its start point

        private const float FINGER_DRAG_FORCED = 0.06f;        //  moved this far and we are immediately considered dragging

        /// <summary>
        /// Index 0 is the only entry, and the drag logic below reads it directly.
        /// </summary>
        private static LgInputButtonInfo[] buttons = new LgInputButtonInfo[]{
		        new LgInputButtonInfo("Finger0", GetFinger0IsDown, DispatchClickFinger0, 
                                             DispatchDoubleClickFinger0)
        	};

        private static Vector2 LastPos;
        private static Vector2 InputPos;
        private static Vector2 DeltaPos;
        private static Boolean isDragging;
        private static Vector2 DragStart;

        public static void Reset()
        {
            // Seeding both positions from the same sample makes the first delta zero.
            LastPos = LgInputManager.GetTouchPositionHomogeneous();
            InputPos = LgInputManager.GetTouchPositionHomogeneous();
            DeltaPos = Vector2.zero;
            DragStart = Vector2.zero;
            isDragging = false;
        }

        public static void Update()
        {
            InputPos = LgInputManager.GetTouchPositionHomogeneous();
            // LastPos is set at the end of every Update, so this is the movement since the last
            // frame.
            DeltaPos = InputPos - LastPos;

            for (int i = 0; i < buttons.Length; i++)
            {
                LgInputButtonInfo ibi = buttons[i];
                // Runs before the drag check, so tap callbacks fired here see the drag flag from
                // the previous frame.
                ibi.Update();
            }

            if (isDragging)
            {
                //  still dragging?
                if (buttons[0].GetButtonIsDown(buttons[0]) == false)
                {
                    if (LgInputManager.bDebugOutput)
                            LgBaseClass.DebugLog("Drag End finger 0", "LgInputManager");

                    // The end event uses this frame's position; DragStart stays set until a later
                    // frame finds no touch.
                    LgInputManager.onlyInstance.DispatchEvent_DragEnd(InputPos);
                    isDragging = false;
                }
                else
                {
                    if (LgInputManager.bDebugOutput)
                            LgBaseClass.DebugLog("Dragging finger 0", "LgInputManager");

                    LgInputManager.onlyInstance.DispatchEvent_Dragging(DeltaPos, InputPos);
                }

            }
            else
            {
                // is something down?
                if (buttons[0].GetButtonIsDown(buttons[0]))
                {
                    // A near-zero DragStart is treated as unset, so a touch at the origin
                    // re-records it on every frame.
                    if (DragStart.magnitude < 0.001f)
                        DragStart = InputPos;

                    //  has it been down over time threshold and spatial threshold was reached?
                    if (( (buttons[0].btnDownDuration > LgTouchInput.FINGER_DRAG_INTERVAL_TRIGGER) &&
                        (GetDragDist() > LgTouchInput.FINGER_DRAG_TOL) ) ||
                        (GetDragDist() > LgTouchInput.FINGER_DRAG_FORCED))
                    {
                        if (LgInputManager.bDebugOutput)
                            LgBaseClass.DebugLog("Drag Begin finger 0", "LgInputManager");

                        LgInputManager.onlyInstance.DispatchEvent_DragBegin(InputPos);
                        isDragging = true;
                    }
                }
                else
                {
                    // Forgetting the start point lets the next touch begin its own measurement.
                    DragStart = Vector2.zero;
                }
            }
            LastPos = InputPos;
        }

        public static float GetDragDist()
        {
            Vector2 diffPos = new Vector2(DragStart.x - InputPos.x, DragStart.y - InputPos.y);
            // Straight-line distance from the recorded start, so back-and-forth movement that
            // returns near the start never counts.
            return diffPos.magnitude;
        }

        //  NOTE Below here lies button specific code

        //////////////////////////////////////////////////////  FINGER 0
        public static Boolean GetFinger0IsDown(LgInputButtonInfo thisBtn)
        {
            Boolean btnDown = false;
            // Any number of touches above zero counts, so a second finger alone still reads as
            // finger 0 down.
            if (Input.touchCount > 0) btnDown = true;
            return (btnDown);
        }
        public static void DispatchClickFinger0(LgInputButtonInfo thisBtn)
        {
            // Taps are dropped while a drag is active.
            if (isDragging == false)
            {
                if (LgInputManager.bDebugOutput)
                    LgBaseClass.DebugLog("Click Finger0", "LgInputManager");

                LgInputManager.onlyInstance.DispatchEvent_Click(InputPos);
            }
        }
        public static void DispatchDoubleClickFinger0(LgInputButtonInfo thisBtn)
        {
            if (isDragging == false)
            {
                if (LgInputManager.bDebugOutput)
                    LgBaseClass.DebugLog("Double Click Finger0", "LgInputManager");

                LgInputManager.onlyInstance.DispatchEvent_DoubleClick(InputPos);
            }
        }
    }
}
