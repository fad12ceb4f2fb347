/// <summary>
/// One product as the platform store lists it; Price is the display text, such as "$0.99".
/// </summary>
public class StoreProduct
{
	public string ProductIdentifier { get; set; }

	public string Title { get; set; }

	public string Description { get; set; }

	public string Price { get; set; }
}
