using UnityEngine;
using EvbeNia.Sys.PCMacWeb;
using EvbeNia.Sys.iPhone;

namespace EvbeNia.UI
{
	/// <summary>
	/// Polls the touch tracker on mobile and the mouse tracker elsewhere each frame and passes their
	/// clicks, double clicks and drags to the ILgInputListener listeners. Taps on an iGUI element
	/// belong to iGUI: they, and drags begun on one, reach no listener.
	/// </summary>
	public class LgInputManager : LgManager
	{
		public static bool bDebugOutput = false;
		public static LgInputManager onlyInstance = null;
		
		static Vector2 lastTouchPosition;
		bool bDragOnGui = false;
		
		public LgInputManager() : base("LgInputManager")
		{
			DebugAssert(onlyInstance == null, "Multiple LgInputManager instances not supported!");
			onlyInstance = this;
			ResetInput();
		}
		
		public override void DoDestroy()
		{
			onlyInstance = null;
			base.DoDestroy();
		}
		
		/// <summary>
		/// Screen position as 0..1 with y up.
		/// </summary>
		public static Vector2 GetMousePositionHomogeneous()
		{
			return new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
		}
		
		/// <summary>
		/// Position of the first touch as 0..1 with y up. With no finger down the last position
		/// stays, since the click fires on the frame the finger is lifted.
		/// </summary>
		public static Vector2 GetTouchPositionHomogeneous()
		{
			if (Input.touchCount > 0)
			{
				Vector2 position = Input.touches[0].position;
				lastTouchPosition = new Vector2(position.x / Screen.width, position.y / Screen.height);
			}
			return lastTouchPosition;
		}
		
		void ResetInput()
		{
			if (LgCore.isMobile())
			{
				LgTouchInput.Reset();
			}
			else
			{
				LgMouseInput.Reset();
			}
		}
		
		public override void DoUpdate()
		{
			if (LgCore.isMobile())
			{
				LgTouchInput.Update();
			}
			else
			{
				LgMouseInput.Update();
			}
		}
		
		/// <summary>
		/// A press or drag held across the scene change is forgotten.
		/// </summary>
		public override void DoOnApplicationLoadScene()
		{
			ResetInput();
		}
		
		bool IsOnGui(Vector2 screenPos)
		{
			return LgiGUIManager.handleClickEvent(screenPos, bDebugOutput) != null;
		}
		
		/// <summary>
		/// Every listener gets DoAllClicks; DoClick goes in list order until one returns true.
		/// </summary>
		public void DispatchEvent_Click(Vector2 screenPos)
		{
			if (IsOnGui(screenPos))
			{
				return;
			}
			object[] listeners = eventListeners.GetElementArray();
			foreach (ILgInputListener listener in listeners)
			{
				listener.DoAllClicks(screenPos);
			}
			foreach (ILgInputListener listener in listeners)
			{
				if (listener.DoClick(screenPos))
				{
					break;
				}
			}
		}
		
		public void DispatchEvent_DoubleClick(Vector2 screenPos)
		{
			if (IsOnGui(screenPos))
			{
				return;
			}
			foreach (ILgInputListener listener in eventListeners.GetElementArray())
			{
				listener.DoDoubleClick(screenPos);
			}
		}
		
		public void DispatchEvent_DragBegin(Vector2 screenPos)
		{
			bDragOnGui = IsOnGui(screenPos);
			if (bDragOnGui)
			{
				return;
			}
			foreach (ILgInputListener listener in eventListeners.GetElementArray())
			{
				listener.DoDragBegin(screenPos);
			}
		}
		
		public void DispatchEvent_Dragging(Vector2 deltaPos, Vector2 screenPos)
		{
			if (bDragOnGui)
			{
				return;
			}
			foreach (ILgInputListener listener in eventListeners.GetElementArray())
			{
				listener.DoDragging(deltaPos, screenPos);
			}
		}
		
		public void DispatchEvent_DragEnd(Vector2 screenPos)
		{
			if (bDragOnGui)
			{
				return;
			}
			foreach (ILgInputListener listener in eventListeners.GetElementArray())
			{
				listener.DoDragEnd(screenPos);
			}
		}
	}
}
