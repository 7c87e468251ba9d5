/// <summary>
/// A panel of the game's skin.
/// </summary>
public class iGUIPanelMenuMainChromeBottom : EvbeNia.LgiGUICustomContainer {
}
