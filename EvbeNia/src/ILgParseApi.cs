/*
 * Contract whose only member sets up the service with LgParseManagerParams.
 */
using UnityEngine;

public interface ILgParseApi
{
	void Init(LgParseManagerParams initParams);
}
