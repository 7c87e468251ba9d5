using iGUI;

namespace EvbeNia
{
	/// <summary>
	/// The game's custom button. Its clicks go to LgiGUIManager's iGUIClickEvent listeners with the
	/// element as caller, the way funneled buttons' clicks do, unless clickCallback is replaced.
	/// </summary>
	public class LgiGUICustomElement : iGUICustomElement
	{
		public LgiGUICustomElement()
		{
			clickCallback = EvbeNia.UI.LgiGUIManager.CustomElementDispatchEvent_Click;
		}
	}
}
