/// <summary>
/// Contract for an asset-bundle service: it is set up through Init with a parameter object and
/// reports through IsBusy whether it is busy.
/// </summary>
public interface ILgAssetBundleApi
{
	void Init(LgAssetBundleManagerParams initParams);	
	bool IsBusy();
}
