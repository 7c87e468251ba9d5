/*
 * Turns a polled button state into click and double-click callbacks with a four-state machine that
 * Update advances once per frame using Time.deltaTime. A click fires when the button is released.
 * A second press within 0.25 s of that release, released within 0.25 s, fires the click handler
 * again and then the double-click handler.
 */
using UnityEngine;
using EvbeNia.UI;

/// <summary>
/// Declared outside the namespace; each instance calls it every frame to read whether its button is
/// down.
/// </summary>
public delegate bool 						GetButtonIsDown					(LgInputButtonInfo self);
public delegate void 						DispatchClickHandler			(LgInputButtonInfo self);

namespace EvbeNia.UI
{
	public class LgInputButtonInfo : LgBaseClass
	{
		const float DOUBLE_CLICK_INTERVAL = 0.25f;

		enum LgInputButtonState
		{
			WAITING,
			BTN_DOWN,
			WAITING_FOR_DOUBLE_CLICK,
			BTN_DOWN_POSSIBLE_DOUBLE_CLICK,
		}
		
		LgInputButtonState state;
		public float btnDownDuration;
		private float doubleClickTimeout;

		public string name;
		
		public GetButtonIsDown GetButtonIsDown;
		public DispatchClickHandler ClickHandler;
		public DispatchClickHandler DoubleClickHandler;
		
		public LgInputButtonInfo(string name, GetButtonIsDown buttonIsDown, DispatchClickHandler clickHandler, DispatchClickHandler doubleClickHandler)
		{
			this.name = name;
			GetButtonIsDown = buttonIsDown;
			// Only the poll delegate is checked; a null click or double-click handler is skipped
			// at dispatch.
			DebugAssert(buttonIsDown != null, "These handlers cant be null");
			ClickHandler = clickHandler;
			DoubleClickHandler = doubleClickHandler;
			Reset();
		}

		private void Reset()
		{
			state = LgInputButtonState.WAITING;
			btnDownDuration = 0.0f;
			doubleClickTimeout = 0.0f;
		}
		
		public void Update()
		{
			switch(state)
			{
				case LgInputButtonState.WAITING:
					if ( GetButtonIsDown(this) ) 
					{
						state = LgInputButtonState.BTN_DOWN;
					}
					break;
				case LgInputButtonState.BTN_DOWN:
					btnDownDuration += Time.deltaTime;
					if ( !GetButtonIsDown(this) ) 
					{
						if (ClickHandler != null)
						{
							ClickHandler(this);
						}
						
						// Cleared so the second press is timed from zero against
						// DOUBLE_CLICK_INTERVAL.
						btnDownDuration = 0.0f;
						state = LgInputButtonState.WAITING_FOR_DOUBLE_CLICK;
					}
					break;
				case LgInputButtonState.WAITING_FOR_DOUBLE_CLICK:
					doubleClickTimeout += Time.deltaTime;
					if (doubleClickTimeout > DOUBLE_CLICK_INTERVAL)
					{
						// After the gap runs out the machine returns to WAITING, and the next
						// press starts a fresh single click.
						Reset();
					}
					else if (GetButtonIsDown(this)) 
					{
						state = LgInputButtonState.BTN_DOWN_POSSIBLE_DOUBLE_CLICK;
					}
					break;
				case LgInputButtonState.BTN_DOWN_POSSIBLE_DOUBLE_CLICK:
					btnDownDuration += Time.deltaTime;
					if (btnDownDuration > DOUBLE_CLICK_INTERVAL)
					{
						//clicked for too long
						Reset();
					}
					else if (!GetButtonIsDown(this)) 
					{
						if (ClickHandler != null)
						{
							ClickHandler(this);
						}

						if (DoubleClickHandler != null)
						{
							DoubleClickHandler(this);
						}
						
						Reset();
					}
					break;
			}
		}
	}
}
