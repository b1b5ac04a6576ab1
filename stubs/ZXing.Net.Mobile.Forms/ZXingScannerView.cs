// Stand-in for the ZXing.Net.Mobile.Forms package: the camera scanner view, with the bindable properties its callers
// set. Its frames come from the device's camera (Xamarin.Essentials MediaPicker: on the console device, an image
// file): each time scanning starts the camera is asked for a picture, which ZXing.Net decodes in the formats of the
// options; a code found raises OnScanResult. A view whose page is not on screen asks for no picture.
using System.Linq;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);

        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false,
                propertyChanged: (view, wasScanning, scanning) => { if ((bool)scanning) Device.BeginInvokeOnMainThread(((ZXingScannerView)view).ScanFrame); });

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

        // One frame from the camera, decoded while the view scans and analyses on the screen.
        async void ScanFrame()
        {
            if (!OnScreen())
                return;
            var photo = await MediaPicker.CapturePhotoAsync();
            if (photo == null || !IsScanning || !IsAnalyzing)
                return;
            using (var stream = await photo.OpenReadAsync())
            using (var bitmap = SKBitmap.Decode(stream))
            {
                var pixels = bitmap?.Pixels.SelectMany(p => new[] { p.Red, p.Green, p.Blue }).ToArray();
                var reader = new BarcodeReaderGeneric { AutoRotate = Options?.AutoRotate ?? false };
                if (Options?.PossibleFormats?.Count > 0)
                    reader.Options.PossibleFormats = Options.PossibleFormats;
                var result = pixels == null ? null : reader.Decode(new RGBLuminanceSource(pixels, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.RGB24));
                if (result != null)
                    OnScanResult?.Invoke(result);
            }
        }

        // The camera shows the view only while its page is on screen: the current page of every page holding it,
        // up to the app's main or top modal page.
        bool OnScreen()
        {
            Element child = this;
            for (var parent = Parent; parent != null; child = parent, parent = parent.Parent)
            {
                if (parent is Application app)
                    return app == Application.Current && (app.MainPage == child || app.MainPage?.Navigation.ModalStack.LastOrDefault() == child);
                if (parent is Page && parent.GetType().GetProperty("CurrentPage")?.GetValue(parent) is Page current && current != child)
                    return false;
            }
            return false;
        }
    }
}
