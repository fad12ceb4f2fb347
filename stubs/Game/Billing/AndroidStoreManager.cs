// Stand-in for the game's Google Play billing store (see UnpaidStoreManager.cs). Reads no environment variable.
public class AndroidStoreManager : UnpaidStoreManager
{
	public AndroidStoreManager(ProductManager productManager) : base("Google Play store", productManager)
	{
	}
}
