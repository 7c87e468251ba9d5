/*
 * Keeps one manager instance that owns the scene's iGUI root, wires each element's UI callbacks to
 * private dispatch methods, and passes each event to the inherited listener list in order until
 * one listener reports it handled. Init or InitWithRoot must run once, after construction, before
 * any lookup, hit test or element creation, because those read onlyInstance.rootElement. Elements
 * added later through AddSmartObject or AddElement are wired when they are added. Click,
 * value-change and tab-change events first play a shared click sound, unless the element's
 * UserData turns it off. Static helpers also find, show, hide and remove elements by name.
 */
#define ENABLE_ASSERTS

using System;
using UnityEngine;
using iGUI;

namespace EvbeNia.UI
{
	// LgiGUIManager
	public class LgiGUIManager : LgManager
	{
		/// <summary>
		/// Gates the verbose per-event logging; the missing-listener logs and the custom-click log
		/// only print when this is true.
		/// </summary>
		private static bool bDebugOutput = false;
		/// <summary>
		/// Shared by every element; when it is null, DoClickSound stays silent.
		/// </summary>
		static AudioSource buttonClickSound = null;
		/// <summary>
		/// Set only by Init or InitWithRoot, and both assert that it is still null, so a scene gets
		/// one root.
		/// </summary>
		private iGUIRoot rootElement;

		
		/// <summary>
		/// Per-element settings stored in iGUIElement.userData; a new instance has bTriggerSound
		/// false, which silences the click sound.
		/// </summary>
		public class UserData
		{
			public bool bTriggerSound;
			
		};
		
        /// <summary>
        /// Singleton used by every static helper; the constructor sets it and DoDestroy clears it.
        /// </summary>
        public static LgiGUIManager onlyInstance = null;
		
		/// <summary>
		/// Asserts that no other instance exists; a second instance would otherwise replace
		/// onlyInstance.
		/// </summary>
		public LgiGUIManager() : base ( "LgiGUIManager" )
		{
			LgBaseClass.DebugAssert ( onlyInstance == null,
				"Multiple LgGUIManager instances not supported!" );
			onlyInstance = this;
		}
		
		/// <summary>
		/// Clearing the singleton first lets a later construction pass its assert.
		/// </summary>
		override public void DoDestroy()
		{
			onlyInstance = null;
			base.DoDestroy();
		}
		
		/// <summary>
		/// Keeps any existing UserData and only clears its sound flag; it creates one when the slot
		/// is empty.
		/// </summary>
		public static void DisableClick( iGUIElement elt )
		{
			LgBaseClass.DebugAssert( elt != null, "bad args to disable click" );
			LgiGUIManager.UserData userData = (LgiGUIManager.UserData)elt.userData;
			if (userData == null)
			{
				userData = new LgiGUIManager.UserData();
			}
			userData.bTriggerSound = false;
			elt.userData = userData;
		}
		
		/// <summary>
		/// screenPos is a fraction of the screen with y running up, and is turned into pixels with
		/// y running down to match iGUI rectangles, e.g. (0.5, 0.25) on 800x600 gives (400, 450);
		/// returns null before init or on a miss.
		/// </summary>
		public static iGUIElement handleClickEvent( Vector2 screenPos, bool debug )
		{
			iGUIElement interceptedElt = null;
			Vector2 clickPt = new Vector2(screenPos.x*Screen.width, 
                Screen.height -  screenPos.y*Screen.height);
			
			if ( onlyInstance != null && onlyInstance.rootElement != null )
			{
				interceptedElt = onlyInstance.handleClickEventRecursive( onlyInstance.rootElement, 
					clickPt, debug );
			}
			
			return interceptedElt;
		}

		/// <summary>
		/// Depth-first, children in transform order, so the first enabled descendant hit wins over
		/// its parent and over later siblings.
		/// </summary>
		private iGUIElement handleClickEventRecursive( iGUIElement elt, 
			Vector2 point, bool debug )
		{
			iGUIElement interceptedElt = null;
			// A disabled child is skipped with its whole subtree, so nothing under a hidden panel
			// can take a click.
			for ( int i = 0; i < elt.transform.childCount; ++i )
			{
				iGUIElement child = 
					elt.transform.GetChild(i).GetComponent<iGUIElement>();
				if ( child != null && child.enabled )
				{
					interceptedElt = handleClickEventRecursive( child, point, debug );
					if ( interceptedElt != null )
					{
						break;
					}
				}
			}
			
			// The root never counts as a hit, so a click that reaches only the root returns null.
			if (interceptedElt == null && elt.enabled && elt != onlyInstance.rootElement )
			{
				// Only the exact types iGUIContainer and LgiGUICustomContainer are left out as
				// click targets, while their children still can be hit; subclasses of them are
				// tested like any other element.
				if (elt.GetType() != typeof(iGUIContainer) &&
					elt.GetType() != typeof(LgiGUICustomContainer)
						)
				{
					if ( elt.getAbsoluteRect().Contains( point ) )
					{
						if ( debug )
						{
							LgBaseClass.DebugLog("click intercepted by iGUI: " + elt.name, "LgInputManager");
						}
						interceptedElt = elt;
					}
				}
			}
			return interceptedElt;
		}

        
        /// <summary>
        /// Needs a GameObject named "iGUI Root" with an iGUIRoot component, and needs the
        /// constructor to have run already.
        /// </summary>
        public static void Init()
        {
			LgBaseClass.DebugAssert( onlyInstance.rootElement == null, 
			"Only One Root Object Supported At This Time. Otherwise confirm iGUIManager.Init() is called only once per scene." );
			onlyInstance.rootElement = LgBaseClass.FindGameObject("iGUI Root").GetComponent<iGUIRoot>();
			LgBaseClass.DebugAssert(onlyInstance.rootElement != null, "Cannot find iGUI root in current scene!");
            // Wires the root's items; the root itself is not passed to FunnelElementEvents.
            onlyInstance.InitEventFunneling(onlyInstance.rootElement);
        }

		/// <summary>
		/// The named GameObject must carry an AudioSource; the lookup result replaces any earlier
		/// sound.
		/// </summary>
		public static void SetButtonClickSound(string soundGameObjectName)
		{
			LgBaseClass.DebugLog("Setting ButtonClickSound to : " + soundGameObjectName);
			buttonClickSound = LgBaseClass.FindGameObject(soundGameObjectName).GetComponent<AudioSource>();
			LgBaseClass.DebugAssert(buttonClickSound != null,
				"Did not find an AudioSource on the given gameobject : " + soundGameObjectName);
		}

		/// <summary>
		/// Lets callers supply the AudioSource directly instead of searching by name.
		/// </summary>
		public static void SetButtonClickSound(AudioSource soundObject)
		{
			buttonClickSound = soundObject;
			LgBaseClass.DebugAssert(buttonClickSound != null,
				"The AudioSource passed in is null.");
		}

        /// <summary>
        /// Walks each item of the given element, wiring that item's own items first and then the
        /// item, so the given element itself is not wired.
        /// </summary>
        private void InitEventFunneling(iGUIElement rootElement)
        {
            // The parameter shadows the rootElement field, so this loop walks whatever element is
            // passed in.
            foreach (iGUIElement element in rootElement.allItems)
            {
				InitEventFunneling(element);
                FunnelElementEvents(element);
            }
        }

        /// <summary>
        /// Each call adds delegates again, so wiring one element twice makes each of its events
        /// reach the listeners twice.
        /// </summary>
        private void FunnelElementEvents(iGUIElement element)
        {
            element.mouseOutCallback += DispatchEvent_MouseOut;
            element.mouseOverCallback += DispatchEvent_MouseOver;

            // Matching uses exact runtime types, so a subclass of these controls gets only the
            // mouse-over and mouse-out wiring above.
            if (element.GetType() == typeof(iGUIButton))
            {
                ((iGUIButton)element).clickCallback += DispatchEvent_Click;
                ((iGUIButton)element).clickDownCallback += DispatchEvent_ClickDown;
                ((iGUIButton)element).clickUpCallback += DispatchEvent_ClickUp;
                ((iGUIButton)element).doubleClickCallback += DispatchEvent_DoubleClick;
            }
            else if (element.GetType() == typeof(iGUICheckboxGroup))
            {
                ((iGUICheckboxGroup)element).valueChangeCallback += DispatchEvent_ValueChange;
            }
            else if (element.GetType() == typeof(iGUIDropDownList))
            {
                ((iGUIDropDownList)element).valueChangeCallback += DispatchEvent_ValueChange;
            }
            else if (element.GetType() == typeof(iGUIFloatHorizontalSlider))
            {
                ((iGUIFloatHorizontalSlider)element).valueChangeCallback += DispatchEvent_ValueChange;
            }
            else if (element.GetType() == typeof(iGUIFloatVerticalSlider))
            {
                ((iGUIFloatVerticalSlider)element).valueChangeCallback += DispatchEvent_ValueChange;
            }
            else if (element.GetType() == typeof(iGUIIntHorizontalSlider))
            {
                ((iGUIIntHorizontalSlider)element).valueChangeCallback += DispatchEvent_ValueChange;
            }
            else if (element.GetType() == typeof(iGUIIntVerticalSlider))
            {
                ((iGUIIntVerticalSlider)element).valueChangeCallback += DispatchEvent_ValueChange;
            }
            else if (element.GetType() == typeof(iGUIImage))
            {
                ((iGUIImage)element).clickCallback += DispatchEvent_Click;
                ((iGUIImage)element).doubleClickCallback += DispatchEvent_DoubleClick;
            }
            else if (element.GetType() == typeof(iGUINumberField))
            {
                ((iGUINumberField)element).focusCallback += DispatchEvent_Focus;
                ((iGUINumberField)element).blurCallback += DispatchEvent_Blur;
                ((iGUINumberField)element).enterKeyCallback += DispatchEvent_EnterKey;
                ((iGUINumberField)element).valueChangeCallback += DispatchEvent_ValueChange;
            }
            else if (element.GetType() == typeof(iGUIPasswordField))
            {
                ((iGUIPasswordField)element).focusCallback += DispatchEvent_Focus;
                ((iGUIPasswordField)element).blurCallback += DispatchEvent_Blur;
                ((iGUIPasswordField)element).enterKeyCallback += DispatchEvent_EnterKey;
                ((iGUIPasswordField)element).valueChangeCallback += DispatchEvent_ValueChange;
            }
            else if (element.GetType() == typeof(iGUISwitch))
            {
                ((iGUISwitch)element).valueChangeCallback += DispatchEvent_ValueChange;
            }
            else if (element.GetType() == typeof(iGUITabPanel))
            {
                ((iGUITabPanel)element).tabChangeCallback += DispatchEvent_TabChange;
            }
            else if (element.GetType() == typeof(iGUITextarea))
            {
                ((iGUITextarea)element).focusCallback += DispatchEvent_Focus;
                ((iGUITextarea)element).blurCallback += DispatchEvent_Blur;
                ((iGUITextarea)element).valueChangeCallback += DispatchEvent_ValueChange;
            }
            else if (element.GetType() == typeof(iGUITextfield))
            {
                ((iGUITextfield)element).focusCallback += DispatchEvent_Focus;
                ((iGUITextfield)element).blurCallback += DispatchEvent_Blur;
                ((iGUITextfield)element).enterKeyCallback += DispatchEvent_EnterKey;
                ((iGUITextfield)element).valueChangeCallback += DispatchEvent_ValueChange;
            }
        }

		// "abc" matches "abc"
		// "xyz - abc" matches 'abc'
		private static bool MatchesString(string callerName, string searchString)
		{
			// An exact match wins first; otherwise only the text after the first dash, trimmed, is
			// compared, e.g. "03 - Settings" against "Settings": the dash is at 2, so the
			// substring from 3 is " Settings", which trims to a match.
			if (callerName == searchString)
			{
				return (true);
			}

			// trim off '-' prefix (used for sorting)
			int dash = callerName.IndexOf('-') + 1;
			// IndexOf gives -1 when there is no dash, so dash is 0; a dash as the last character
			// leaves nothing to compare, and both cases fail.
			if ((dash == 0) || (dash >= callerName.Length))
			{
				return (false);
			}

			string trimName = callerName.Substring(dash);
			trimName = trimName.Trim();
			if (trimName == searchString)
			{
				return (true);
			}
			return (false);
		}

		/// <summary>
		/// Looks only at direct children; every child whose name matches is enabled, all others are
		/// disabled, and children without an iGUIElement are left alone.
		/// </summary>
		public static void HideAllChildrenExcept( iGUIElement parent, string childName)
		{
			for (int i = 0; i < parent.transform.GetChildCount(); i++)
			{
				iGUIElement element = parent.transform.GetChild(i).gameObject.GetComponent<iGUIElement>();

				if (element != null )
				{
					LgBaseClass.DebugLog("checking: " + element.name + " with " + childName);
					if ( MatchesString( element.name, childName) )
					{
						LgBaseClass.DebugLog("checking -yes");
						element.enabled = true;
					}
					else
					{
						element.enabled = false;
					}
				}
			}
		}


		/// <summary>
		/// Uses order 0.
		/// </summary>
		public static iGUIElement AddSmartObject(string smartObject, iGUIContainer parent)
		{
			return AddSmartObject(smartObject, parent, 0);
		}
		
		/// <summary>
		/// Unlike the list-box and panel versions, this one does not assert a non-null result
		/// before calling setOrder.
		/// </summary>
		public static iGUIElement AddSmartObject(string smartObject, iGUIContainer parent, int order)
		{
			iGUIElement newElement = parent.addSmartObject(smartObject);
			newElement.setOrder(order);
            // Wires the new element's items, not the element itself, the same way as at init.
            onlyInstance.InitEventFunneling(newElement);
            return newElement;
		}

		/// <summary>
		/// Same steps as the container version, with a null check on the created object.
		/// </summary>
		public static iGUIElement AddSmartObject( string smartObject, iGUIListBox parent, int order)
		{
			iGUIElement newElement = parent.addSmartObject(smartObject);
			LgBaseClass.DebugAssert(newElement != null, "Got a null object looking for smart object: " + smartObject);
			newElement.setOrder(order);
            onlyInstance.InitEventFunneling(newElement);
            return newElement;
		}

		/// <summary>
		/// Always uses order 0.
		/// </summary>
		internal static iGUIElement AddSmartObject( string smartObject, iGUIPanel parent)
		{
			iGUIElement newElement = parent.addSmartObject(smartObject);
			LgBaseClass.DebugAssert(newElement != null, "Got a null object looking for smart object: " + smartObject);
			newElement.setOrder(0);
            onlyInstance.InitEventFunneling(newElement);
            return newElement;
		}
		
		
		
		/// <summary>
		/// Uses order 0.
		/// </summary>
		public static elementType AddElement<elementType>(string name, iGUIContainer parent) where elementType : iGUIElement
		{
			return( AddElement<elementType>(name, parent, 0));
		}
		
		public static elementType AddElement<elementType>(string name, iGUIListBox parent) where elementType : iGUIElement
		{
			return( AddElement<elementType>(name, parent, 0));
		}
		
		/// <summary>
		/// Only the new element is wired, then the parent's rect is refreshed so the new child is
		/// laid out.
		/// </summary>
		public static elementType AddElement<elementType>(string name, iGUIContainer parent, int order) where elementType : iGUIElement
		{
			elementType element = parent.addElement<elementType>(order, name);
			onlyInstance.FunnelElementEvents(element);
			parent.refreshRect();
			return(element);
		}

		public static elementType AddElement<elementType>(string name, iGUIListBox parent, int order) where elementType : iGUIElement
		{
			elementType element = parent.addElement<elementType>(order, name);
			onlyInstance.FunnelElementEvents(element);
			parent.refreshRect();
			return( element);
		}

		/// <summary>
		/// Pre-order search: the parent's own name is checked first, then each item's subtree, and
		/// the first match is returned; names use the dash rule of MatchesString.
		/// </summary>
		private static iGUIElement FindChildOfElement(string childName, iGUIElement parentElement)
		{
			LgBaseClass.DebugAssert( parentElement != null, "Parent Element Null when Searing for " + childName);
			if( MatchesString( parentElement.name, childName ))
			{
				return parentElement;
			}

			// Recursion through allItems reaches nested elements at any depth.
			foreach (iGUIElement childElement in parentElement.allItems)
			{
				iGUIElement childFound = FindChildOfElement(childName, childElement);
				if (childFound != null)
				{
					return childFound;
				}
			}
			return null;
		}

		/// <summary>
		/// Searches from the scene root, so it needs Init or InitWithRoot first.
		/// </summary>
		public static elementType GetElement<elementType>(string elementName) where elementType : UnityEngine.Component
		{
			LgBaseClass.DebugAssert( onlyInstance.rootElement != null, "Root Element Null. Ensure iGUIManager has been initialized prior to using GetElement");
			return GetElement<elementType>( elementName, onlyInstance.rootElement);
		}

		/// <summary>
		/// Asserts when no element matches or the match lacks the component; use TryGetElement to
		/// get null instead.
		/// </summary>
		public static elementType GetElement<elementType>(string elementName, iGUIElement parentElement) where elementType : UnityEngine.Component
		{
			iGUIElement element = FindChildOfElement(elementName, parentElement);
			LgBaseClass.DebugAssert(element != null, "No iGUIElements Found by GetElement Named: " + elementName);

			elementType component = element.gameObject.GetComponent<elementType>();
			LgBaseClass.DebugAssert(component != null,
				"Could not find component of type: " + typeof(elementType).ToString() + " in element: " + elementName);
			return (component);
		}

		/// <summary>
		/// Returns null, without asserting, when no element matches or the match lacks the
		/// component.
		/// </summary>
		public static elementType TryGetElement<elementType>( string elementName, iGUIElement parentElement) where elementType : UnityEngine.Component
		{
			elementType component = null;
			iGUIElement element = FindChildOfElement( elementName, parentElement);
			if ( element != null)
			{
				component = element.gameObject.GetComponent<elementType>();
			}
			return( component );
		}
		
		/// <summary>
		/// Expects the element's container to be an iGUIContainer, because of the cast.
		/// </summary>
		public static void RemoveElement(iGUIElement element)
		{
			((iGUIContainer)element.container).removeElement(element);
		}
		
		/// <summary>
		/// Null until Init or InitWithRoot has run.
		/// </summary>
		public static iGUIRoot GetRoot()
		{
			return onlyInstance.rootElement;
		}
		
		/// <summary>
		/// Sends a click from an element that was not wired through the same path as wired clicks,
		/// click sound included.
		/// </summary>
		public static void CustomElementDispatchEvent_Click(iGUIElement caller)
		{
			if (bDebugOutput) LgBaseClass.DebugLog ("Got custom click event: " + caller.name );
			onlyInstance.DispatchEvent_Click(caller);
		}
		
		/// <summary>
		/// Unlike the handlers with try blocks, an exception from a listener here goes back to the
		/// iGUI caller rather than to LgCore.
		/// </summary>
		private void DispatchEvent_MouseOut(iGUIElement caller)
		{
			bool bEventHandled = false;
			// Listeners are asked in array order, and the first one that returns true stops the
			// loop.
			object[] listeners = eventListeners.GetElementArray();
			foreach( iGUIListener listener in listeners)
			{	// send event
				bEventHandled = listener.iGUIMouseOutEvent( caller );
				if( bEventHandled)
				{	// event handled, break out
					break;
				}
			}
			if (!bEventHandled && bDebugOutput )
			{
				LgBaseClass.DebugLog("Input event (DispatchEvent_MouseOut) not handled by any listener");
			}
		}
		
		/// <summary>
		/// Same pattern as mouse-out: no sound, no exception handling, stops at the first listener
		/// that handles it.
		/// </summary>
		private void DispatchEvent_MouseOver(iGUIElement caller)
		{
			bool bEventHandled = false;
			object[] listeners = eventListeners.GetElementArray();
			foreach( iGUIListener listener in listeners)
			{	// send event
				bEventHandled = listener.iGUIMouseOverEvent( caller );
				if( bEventHandled)
				{	// event handled, break out
					break;
				}
			}
			if (!bEventHandled && bDebugOutput) 
			{
				LgBaseClass.DebugLog("Input event (DispatchEvent_MouseOver) not handled by any listener");
			}
				
		}

		/// <summary>
		/// A null caller plays nothing.
		/// </summary>
		private void DoClickSound(iGUIElement caller)
		{
			if(caller != null )
			{
				UserData userData = null;
				// Only an exact UserData is read; userData of any other type counts as no
				// settings, so the sound plays.
				if(caller.userData != null && caller.userData.GetType() == typeof(LgiGUIManager.UserData))
				{
					userData = (UserData)caller.userData;
				}

				// Plays unless a UserData exists with bTriggerSound false, e.g. after
				// DisableClick.
				if(userData == null || userData.bTriggerSound)
				{
					if(buttonClickSound != null)
					{
						buttonClickSound.Play();
					}
				}
			}
		}
			
		/// <summary>
		/// The sound plays before any listener runs, so it plays even when no listener handles the
		/// click.
		/// </summary>
		private void DispatchEvent_Click(iGUIElement caller)
		{
			try
			{
				// Any exception from the sound or a listener goes to LgCore's handler rather than
				// back to iGUI.
				DoClickSound(caller);
				
				bool bEventHandled = false;
				object[] listeners = eventListeners.GetElementArray();
				foreach( iGUIListener listener in listeners)
				{	// send event
					bEventHandled = listener.iGUIClickEvent( caller );
					if( bEventHandled)
					{	// event handled, break out
						if (bDebugOutput)
						{
							LgBaseClass.DebugLog("Click Handled By:" + caller.name);
						}
						break;
					}
				}
				if (!bEventHandled && bDebugOutput)
				{
					LgBaseClass.DebugLog("Input event (DispatchEvent_Click) not handled by any listener for element:" + caller.name);
				}

			}
			catch (Exception ex)
            {
                LgCore.onlyInstance.HandleException(ex);
            }
		}
		
		/// <summary>
		/// Double-clicks do not play the click sound.
		/// </summary>
		private void DispatchEvent_DoubleClick(iGUIElement caller)
		{
			try
			{
			bool bEventHandled = false;
			object[] listeners = eventListeners.GetElementArray();
			// No break here: every listener receives the double-click, and only the last
			// listener's return value decides whether the unhandled log prints.
			foreach( iGUIListener listener in listeners)
			{	// send event
				bEventHandled = listener.iGUIDoubleClickEvent( caller );
			}
			if (!bEventHandled && bDebugOutput)
			{
				LgBaseClass.DebugLog("Input event (DispatchEvent_DoubleClick) not handled by any listener");
			}
            }
            catch (Exception ex)
            {
                LgCore.onlyInstance.HandleException(ex);
            }

		}

		/// <summary>
		/// Stops at the first listener that returns true, with no sound.
		/// </summary>
		private void DispatchEvent_ClickUp(iGUIElement caller)
		{
			try
			{
				bool bEventHandled = false;
				object[] listeners = eventListeners.GetElementArray();
				foreach (iGUIListener listener in listeners)
				{	// send event
					bEventHandled = listener.iGUIClickUpEvent(caller);
					if (bEventHandled)
					{	// event handled, break out
						break;
					}
				}
				if (!bEventHandled && bDebugOutput)
				{
					LgBaseClass.DebugLog("Input event (DispatchEvent_ClickUp) not handled by any listener");
				}
			}
			catch (Exception ex)
			{
				LgCore.onlyInstance.HandleException(ex);
			}
		}	
		/// <summary>
		/// Same as click-up, but for the press half of a button click.
		/// </summary>
		private void DispatchEvent_ClickDown(iGUIElement caller)
		{
			try
			{
				bool bEventHandled = false;
				object[] listeners = eventListeners.GetElementArray();
				foreach (iGUIListener listener in listeners)
				{	// send event
					bEventHandled = listener.iGUIClickDownEvent(caller);
					if (bEventHandled)
					{	// event handled, break out
						break;
					}
				}
				if (!bEventHandled && bDebugOutput)
				{
					LgBaseClass.DebugLog("Input event (DispatchEvent_ClickDown) not handled by any listener");
				}
			}
			catch (Exception ex)
			{
				LgCore.onlyInstance.HandleException(ex);
			}
		}

		/// <summary>
		/// Plays the click sound first, so sliders, fields and switches also click on each value
		/// change.
		/// </summary>
		private void DispatchEvent_ValueChange(iGUIElement caller)
		{
			try
			{
				DoClickSound(caller);
				
				bool bEventHandled = false;
				object[] listeners = eventListeners.GetElementArray();
				foreach( iGUIListener listener in listeners)
				{	// send event
					bEventHandled = listener.iGUIValueChangeEvent( caller );
					if( bEventHandled)
					{	// event handled, break out
						break;
					}
				}
				if (!bEventHandled && bDebugOutput)
				{
					LgBaseClass.DebugLog("Input event (DispatchEvent_ValueChange) not handled by any listener");
				}
			}
			catch (Exception ex)
			{
                LgCore.onlyInstance.HandleException(ex);
            }
		}
		
		/// <summary>
		/// Focus and blur come only from number, password, text field and text area elements.
		/// </summary>
		private void DispatchEvent_Focus(iGUIElement caller)
		{
			try
			{
			bool bEventHandled = false;
			object[] listeners = eventListeners.GetElementArray();
			foreach( iGUIListener listener in listeners)
			{	// send event
				bEventHandled = listener.iGUIFocusEvent( caller );
				if( bEventHandled)
				{	// event handled, break out
					break;
				}
			}
			if (!bEventHandled && bDebugOutput )
			{
				LgBaseClass.DebugLog("Input event (DispatchEvent_Focus) not handled by any listener");
			}
		    }
            catch (Exception ex)
            {
                LgCore.onlyInstance.HandleException(ex);
            }

		}
		
		private void DispatchEvent_Blur(iGUIElement caller)
		{
			try
			{
			bool bEventHandled = false;
			object[] listeners = eventListeners.GetElementArray();
			foreach( iGUIListener listener in listeners)
			{	// send event
				bEventHandled = listener.iGUIBlurEvent( caller );
				if( bEventHandled)
				{	// event handled, break out
					break;
				}
			}
			if (!bEventHandled && bDebugOutput)
			{
				LgBaseClass.DebugLog("Input event (DispatchEvent_Blur) not handled by any listener");
			}
		    }
            catch (Exception ex)
            {
                LgCore.onlyInstance.HandleException(ex);
            }
		}
		
		/// <summary>
		/// Enter-key events come only from number, password and text field elements; text areas do
		/// not send them.
		/// </summary>
		private void DispatchEvent_EnterKey(iGUIElement caller)
		{
			try
			{
				bool bEventHandled = false;
				object[] listeners = eventListeners.GetElementArray();
				foreach( iGUIListener listener in listeners)
				{	// send event
					bEventHandled = listener.iGUIEnterKeyEvent( caller );
					if( bEventHandled)
					{	// event handled, break out
						break;
					}
				}
				if (!bEventHandled && bDebugOutput)
				{
					LgBaseClass.DebugLog("Input event (DispatchEvent_EnterKey) not handled by any listener");
				}
		    }
            catch (Exception ex)
            {
                LgCore.onlyInstance.HandleException(ex);
            }
		}

		/// <summary>
		/// Plays the click sound before the listeners see the new tab.
		/// </summary>
		private void DispatchEvent_TabChange(iGUIElement caller)
		{
			try
			{
				DoClickSound(caller);
				
				bool bEventHandled = false;
				object[] listeners = eventListeners.GetElementArray();
				foreach( iGUIListener listener in listeners)
				{	// send event
					bEventHandled = listener.iGUITabChangeEvent( caller );
					if( bEventHandled)
					{	// event handled, break out
						break;
					}
				}
				if (!bEventHandled && bDebugOutput)
				{
					LgBaseClass.DebugLog("Input event (DispatchEvent_TabChange) not handled by any listener");
				}
		    }
            catch (Exception ex)
            {
                LgCore.onlyInstance.HandleException(ex);
            }
		}
		
		/// <summary>
		/// Does the same as Init but with a root the caller supplies, instead of looking one up by
		/// name.
		/// </summary>
		internal static void InitWithRoot( iGUIRoot iGUIRoot )
		{
			LgBaseClass.DebugAssert( onlyInstance.rootElement == null, 
			"Only One Root Object Supported At This Time" );
			onlyInstance.rootElement = iGUIRoot;
            onlyInstance.InitEventFunneling(onlyInstance.rootElement);
		}
		
	}
}
