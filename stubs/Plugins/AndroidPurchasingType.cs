// Stands in for the billing plugins' choice of Android store.
public enum AndroidPurchasingType
{
	Google
}
