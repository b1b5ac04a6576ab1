/*
 * Maps a Bluetooth status to the title and message of a dialog, both read from the app's localized
 * GlobalResources. The two properties use the same case list, so a new status has to be added to
 * both switches to get matching texts. Enabled and EnabledForeground share one text in each, and a
 * status missing from the switches yields an empty string.
 */
using MobileApp.Common.Enums;
using MobileApp.Resources;

namespace MobileApp.Common.ApiContainer
{
    public class BluetoothInfo
    {
        public BluetoothStatus Status { get; set; }

        public string DialogTitle
        {
            get
            {
                switch (Status)
                {
                    case BluetoothStatus.Undefined:
                        return GlobalResources.BluetoothStatusUndefiedTitle;
                    case BluetoothStatus.Enabled:
                    // EnabledForeground falls through to Enabled, so the dialog cannot tell these
                    // two states apart.
                    case BluetoothStatus.EnabledForeground:
                        return GlobalResources.BluetoothStatusEnabledTitle;
                    case BluetoothStatus.Disabled:
                        return GlobalResources.BluetoothStatusDisabledTitle;
                    case BluetoothStatus.NotAvailable:
                        return GlobalResources.BluetoothStatusNotAvailableTitle;
                    case BluetoothStatus.LENotAvailable:
                        return GlobalResources.BluetoothStatusLENotAvailableTitle;
                    case BluetoothStatus.Denied:
                        return GlobalResources.BluetoothStatusDeniedTitle;
                    // Reached for any status value not listed above; the empty string lets a
                    // caller detect that no title exists.
                    default:
                        return string.Empty;
                }
            }
        }

        public string DialogMessage
        {
            get
            {
                switch (Status)
                {
                    case BluetoothStatus.Undefined:
                        return GlobalResources.BluetoothStatusUndefinedMessage;
                    case BluetoothStatus.Enabled:
                    // Same fall-through as the title, keeping the title and message of one
                    // instance about the same status.
                    case BluetoothStatus.EnabledForeground:
                        return GlobalResources.BluetoothStatusEnabledMessage;
                    case BluetoothStatus.Disabled:
                        return GlobalResources.BluetoothStatusDisabledMessage;
                    case BluetoothStatus.NotAvailable:
                        return GlobalResources.BluetoothStatusNotAvailableMessage;
                    case BluetoothStatus.LENotAvailable:
                        return GlobalResources.BluetoothStatusLENotAvailableMessage;
                    case BluetoothStatus.Denied:
                        return GlobalResources.BluetoothStatusDeniedMessage;
                    // Unlisted statuses return an empty message, mirroring the empty title.
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
