/// <summary>
/// Setup values for ILgAssetBundleApi.Init; no implementation of that API reads any yet.
/// </summary>
public class LgAssetBundleManagerParams
{
}
