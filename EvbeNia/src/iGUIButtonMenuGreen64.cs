/// <summary>
/// A menu button of the game's skin.
/// </summary>
public class iGUIButtonMenuGreen64 : EvbeNia.LgiGUICustomElement {
}
