/// <summary>
/// A panel of the game's skin.
/// </summary>
public class iGUIPanelMenuStore : EvbeNia.LgiGUICustomContainer {
}
