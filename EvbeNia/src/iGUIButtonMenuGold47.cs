/// <summary>
/// A menu button of the game's skin.
/// </summary>
public class iGUIButtonMenuGold47 : EvbeNia.LgiGUICustomElement {
}
