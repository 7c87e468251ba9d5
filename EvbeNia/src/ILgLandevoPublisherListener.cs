/*
 * Receives currency balances packed into an LgParamsArray.
 */
using UnityEngine;

public interface ILgLandevoPublisherListener
{
	void CurrentBalance(EvbeNia.LgParamsArray currencies);
}
