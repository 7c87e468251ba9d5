/// <summary>
/// Two text-to-speech queue modes: Flush is zero and Add is one.
/// </summary>
public enum TTSQueueMode
{
	Flush,
	Add
}
