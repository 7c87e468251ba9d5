using iGUI;

namespace EvbeNia
{
	/// <summary>
	/// The game's custom group of elements. Like a plain container it never takes a tap itself.
	/// </summary>
	public class LgiGUICustomContainer : iGUICustomContainer
	{
	}
}
