// Stands in for the native bridge's logger (AldeTo's log output); it forwards to the Unity log.
public static class EvdeRix
{
	public static void DebugLog(string message)
	{
		UnityEngine.Debug.Log(message);
	}
}
