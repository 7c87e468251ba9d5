/// <summary>
/// A menu button of the game's skin.
/// </summary>
public class iGUIButtonMenuBlue54 : EvbeNia.LgiGUICustomElement {
}
