/// <summary>
/// A store item layout of the game's skin.
/// </summary>
public class iGUIMenuStoreItem : EvbeNia.LgiGUICustomContainer {
}
