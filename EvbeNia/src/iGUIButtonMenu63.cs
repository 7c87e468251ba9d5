/// <summary>
/// A menu button of the game's skin.
/// </summary>
public class iGUIButtonMenu63 : EvbeNia.LgiGUICustomElement {
}
