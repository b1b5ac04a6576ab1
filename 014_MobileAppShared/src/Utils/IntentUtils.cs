using MobileApp.Shared.Configuration;
using DrameLix.Util;

namespace MobileApp.Shared.Utils;

/// <summary>
/// The data of links that opened the app, kept in the preferences until the flow they started has
/// used them.
/// </summary>
public static class IntentUtils
{
    public static void ClearIntentData()
    {
        PreferencesUtils.Remove(AppConstants.MEM_KEY_XS2A_DATA);
        PreferencesUtils.Remove(AppConstants.MEM_KEY_PAYCONIQ_DATA);
        PreferencesUtils.Remove(AppConstants.MEM_KEY_CONECTUS_DATA);
        PreferencesUtils.Remove(AppConstants.MEM_KEY_BANCONTACT_DATA);
    }
}
