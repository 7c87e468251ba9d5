// Stands in for the Amazon Appstore billing plugin's item data (an item offered for sale). Callers only hold lists of it.
public class AmazonItem
{
}
