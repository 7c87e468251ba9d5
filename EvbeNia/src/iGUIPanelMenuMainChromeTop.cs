/// <summary>
/// A panel of the game's skin.
/// </summary>
public class iGUIPanelMenuMainChromeTop : EvbeNia.LgiGUICustomContainer {
}
