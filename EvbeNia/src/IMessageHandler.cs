/// <summary>
/// Contract for objects that handle a message passed as a string.
/// </summary>
public interface IMessageHandler
{
	void DoMessageEvent(string message);
}
