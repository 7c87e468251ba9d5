/*
 * Callbacks that report whether an asset-bundle load succeeded or failed.
 */
using UnityEngine;

public interface ILgAssetBundleListener
{
	void LoadingSuccess();
	void LoadngFail();
}
