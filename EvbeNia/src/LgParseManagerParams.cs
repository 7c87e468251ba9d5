/*
 * Groups four public string fields, an app ID and three keys, with no behavior.
 */
using UnityEngine;


using EvbeNia;

public class LgParseManagerParams
{
	// Class Variables ============================================================== //
	public string AppId;
	public string ClientKey;
	public string RestApiKey;
	public string MasterKey;
}
