// Stand-in for the game's glue to the Prime31 StoreKit plugin events; IosStoreManager only declares a field of
// this type and never creates or calls it. Reads no environment variable.
public class StoreKitEventHandler
{
}
