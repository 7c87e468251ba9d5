/// <summary>
/// One loading-screen text and the character shown saying it.
/// </summary>
public class BaTip
{
	public string message;
	public PopupCharacter character;

	public BaTip(string message, PopupCharacter character)
	{
		this.message = message;
		this.character = character;
	}
}
