// Stands in for the BarcodeScanning.Native.Maui package: the builder call that enables the camera scanner, and what one scanned code gives.
using Microsoft.Maui.Hosting;

namespace BarcodeScanning
{
    public static class BarcodeScanningExtensions
    {
        /// <summary>
        /// No camera exists without a platform, so no scanner handler is registered.
        /// </summary>
        public static MauiAppBuilder UseBarcodeScanning(this MauiAppBuilder builder)
        {
            return builder;
        }
    }

    /// <summary>
    /// One code the scanner read: its text as encoded.
    /// </summary>
    public class BarcodeResult
    {
        public string RawValue { get; set; }
    }
}
