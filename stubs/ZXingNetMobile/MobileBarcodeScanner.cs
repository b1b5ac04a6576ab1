// Stand-in for ZXing.Net.Mobile's scanner (MobileBarcodeScanner): the camera is the device's part. A device
// stand-in sets Camera to whatever gives it a code (the Android device: its `scan <text>` command); without one
// the scan is cancelled (null).
using System;
using System.Threading.Tasks;
using ZXing;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        /// <summary>The device's camera: the text of the code it reads next, or null when the user cancels.</summary>
        public static Func<MobileBarcodeScanner, Task<string>> Camera;

        /// <summary>The Android binding takes the Android application.</summary>
        public static void Initialize(object application) { }

        public string TopText { get; set; }
        public string BottomText { get; set; }

        public async Task<Result> Scan(MobileBarcodeScanningOptions options = null)
        {
            var text = Camera == null ? null : await Camera(this);
            return text == null ? null : new Result(text, null, null, BarcodeFormat.QR_CODE);
        }
    }
}
