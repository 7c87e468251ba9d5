using System.Xml.Serialization;

namespace EvbeNia.ExternalIntegration.LandevoResources {
	/// <summary>
	/// Main is set to 1, so the default value 0 matches no member.
	/// </summary>
	public enum RootCategoryType
	{
		Main = 1,	// "In-App Currency" on Home button
		Custom,		// Child categories, used as filters. In-App Currency is not child category.
		IAP			// Only exist in memory. This is not received from Landevo.
	}
}
