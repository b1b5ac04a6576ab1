/*
 * Stores and reads string values in a private Android shared-preferences file with a fixed name,
 * opened again on each call.
 */
using Android.Content;
using DrameLix.KeyStoreManager;

namespace DrameLix.Platforms.Android.KeyStoreManager;

public class AndroidKeyStoreManager : IKeyStoreManager
{
    private readonly Context _context;
    private const string PreferencesStoreName = "SelvezoKeyStore";

    public AndroidKeyStoreManager(Context context)
    {
        _context = context;
    }

    public string GetValueFromKeyStore(string key)
    {
        var preferencesStore = _context.GetSharedPreferences(PreferencesStoreName, FileCreationMode.Private);
        // A missing key yields an empty string, not null.
        return preferencesStore.GetString(key, "");
    }

    public void StoreValueToKeyStore(string key, string value)
    {
        var preferencesStore = _context.GetSharedPreferences(PreferencesStoreName, FileCreationMode.Private);
        var editor = preferencesStore.Edit();
        editor.PutString(key, value);
        // Apply writes the change to disk in the background, so the call returns before the write
        // is finished.
        editor.Apply();
        preferencesStore.Dispose();
    }
}
