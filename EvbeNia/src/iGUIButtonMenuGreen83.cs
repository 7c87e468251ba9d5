/// <summary>
/// A menu button of the game's skin.
/// </summary>
public class iGUIButtonMenuGreen83 : EvbeNia.LgiGUICustomElement {
}
