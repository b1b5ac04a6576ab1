/*
 * Declares string storage by key; reading an unknown key may return null.
 */
namespace DrameLix.KeyStoreManager;

public interface IKeyStoreManager
{
    void StoreValueToKeyStore(string key, string value);
    string? GetValueFromKeyStore(string key);
}
