/// <summary>
/// Offer-wall identity handed to ILgLandevoPublisherApi.Init.
/// </summary>
public class LgLandevoPublisherManagerParams
{
	public int AppId;
	public string PublisherId;
	public string AppName;
	public string AppPackageName;
}
