// Stand-in for the ZXing.Net.Mobile.Forms package: the camera scanner view. A machine has no camera: the device
// hands frames to AnalyzeFrame, which decodes them with ZXing.Net and raises OnScanResult while analysing.
using System.Linq;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);

        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);

        public static readonly BindableProperty IsAnalyzingProperty =
            BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);

        public static readonly BindableProperty IsTorchOnProperty =
            BindableProperty.Create(nameof(IsTorchOn), typeof(bool), typeof(ZXingScannerView), false);

        public static readonly BindableProperty OptionsProperty =
            BindableProperty.Create(nameof(Options), typeof(MobileBarcodeScanningOptions), typeof(ZXingScannerView), null);

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning
        {
            get { return (bool)GetValue(IsScanningProperty); }
            set { SetValue(IsScanningProperty, value); }
        }

        public bool IsAnalyzing
        {
            get { return (bool)GetValue(IsAnalyzingProperty); }
            set { SetValue(IsAnalyzingProperty, value); }
        }

        public bool IsTorchOn
        {
            get { return (bool)GetValue(IsTorchOnProperty); }
            set { SetValue(IsTorchOnProperty, value); }
        }

        public MobileBarcodeScanningOptions Options
        {
            get { return (MobileBarcodeScanningOptions)GetValue(OptionsProperty); }
            set { SetValue(OptionsProperty, value); }
        }

        /// <summary>
        /// One camera frame: decoded only while scanning and analysing; a hit raises OnScanResult.
        /// </summary>
        public Result AnalyzeFrame(LuminanceSource frame)
        {
            if (!IsScanning || !IsAnalyzing || frame == null)
            {
                return null;
            }

            var reader = new BarcodeReaderGeneric { AutoRotate = Options?.AutoRotate ?? false };
            if (Options?.PossibleFormats != null && Options.PossibleFormats.Any())
            {
                reader.Options.PossibleFormats = Options.PossibleFormats.ToList();
            }

            var result = reader.Decode(frame);
            if (result != null)
            {
                OnScanResult?.Invoke(result);
            }

            return result;
        }
    }
}
