/*
 * Single callback signalling that data has been synched.
 */
using UnityEngine;

public interface ILgParseListener
{
	void DataSynched();
}
