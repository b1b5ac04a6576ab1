/*
 * Opens Android system settings screens through the activity captured when the hook is created,
 * and checks whether GPS location is on. Bluetooth is first switched on directly where the
 * platform version permits and the adapter is off; otherwise its settings screen opens.
 */
using Android.Bluetooth;
using Android.Content;
using Android.Locations;
using Android.Widget;
using MobileApp.PlatformsHooks;
using MobileApp.Translations;

namespace MobileApp.Platforms.Android.Hooks;

public class SettingsAccessHook : ISettingsAccessHook
{
    /// <summary>
    /// Captured once at construction, so if MainActivity.Instance was null then or is replaced
    /// later, these calls still use the captured value.
    /// </summary>
    private readonly MainActivity context = MainActivity.Instance;

    public void OpenGeneralSettings()
    {
        this.context.StartActivity(new Intent(global::Android.Provider.Settings.ActionSettings));
    }

    public void OpenNfcSettings()
    {
        this.context.StartActivity(new Intent(global::Android.Provider.Settings.ActionNfcSettings));
    }

    public void OpenBluetoothSettings()
    {
        bool activated = false;
        // From the SDK 31 check onward, the adapter comes from BluetoothManager. Beyond the SDK 33
        // check no direct enable is attempted, so the settings screen opens instead.
        if (AndroidHelper.IsAndroidSdkOver(31))
        {
            if (MainActivity.Instance.GetSystemService(Context.BluetoothService) is BluetoothManager bluetoothManager)
            {
                var bluetoothAdapter = bluetoothManager.Adapter;
                if (bluetoothAdapter != null && !bluetoothAdapter.IsEnabled)
                {
                    if (!AndroidHelper.IsAndroidSdkOver(33))
                    {
                        bluetoothAdapter.Enable();
                        activated = true;
                    }
                }
            }
        }
        else
        {
            var bluetoothAdapter = BluetoothAdapter.DefaultAdapter;
            if (bluetoothAdapter != null && !bluetoothAdapter.IsEnabled)
            {
                bluetoothAdapter.Enable();
                activated = true;
            }
        }

        // The toast appears whenever Enable was called. An adapter that was already on, or no
        // adapter at all, leads to the settings screen.
        if (activated)
        {
            var toast = GlobalResources.BluetoothNowActivated;
            Toast.MakeText(MainActivity.Instance, toast, ToastLength.Short).Show();
        }
        else
        {
            this.context.StartActivity(new Intent(global::Android.Provider.Settings.ActionBluetoothSettings));
        }
    }

    public void OpenGpsSettings()
    {
        this.context.StartActivity(new Intent(global::Android.Provider.Settings.ActionLocationSourceSettings));
    }

    public bool IsLocationActivatedOnDevice()
    {
        var locationManager = MainActivity.Instance.GetSystemService(Context.LocationService) as LocationManager;

        // Only the GPS provider is checked, so location from the network alone counts as off.
        return locationManager.IsProviderEnabled(LocationManager.GpsProvider);
    }
}
