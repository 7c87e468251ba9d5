// Stands in for the Amazon Appstore billing plugin's purchase receipt.
public class AmazonReceipt
{
	public string sku;
}
