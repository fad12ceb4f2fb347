// Stand-in for the game's Windows Phone billing store (see UnpaidStoreManager.cs). Reads no environment variable.
public class WindowsPhoneStoreManager : UnpaidStoreManager
{
	public WindowsPhoneStoreManager(ProductManager productManager) : base("Windows Phone store", productManager)
	{
	}
}
