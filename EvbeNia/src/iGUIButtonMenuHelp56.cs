/// <summary>
/// A menu button of the game's skin.
/// </summary>
public class iGUIButtonMenuHelp56 : EvbeNia.LgiGUICustomElement {
}
