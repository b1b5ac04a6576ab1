// Stands in for the ZXing.Net.Maui.Controls package: the camera views and the handlers the app registers for them.
// The reader's frames come from the device's camera (MAUI's MediaPicker: on the console device, an image file whose
// path is typed): while the view detects and its page is on screen the camera is asked for a picture, which the
// served ZXing.Net decodes in the formats of the options; codes found raise BarcodesDetected.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Media;
using SkiaSharp;
using ZXing.Net.Maui.Controls;

namespace ZXing.Net.Maui.Controls
{
    public class CameraView : View
    {
        public static readonly BindableProperty IsTorchOnProperty =
            BindableProperty.Create(nameof(IsTorchOn), typeof(bool), typeof(CameraView), false);

        public bool IsTorchOn
        {
            get => (bool)GetValue(IsTorchOnProperty);
            set => SetValue(IsTorchOnProperty, value);
        }
    }

    public class CameraBarcodeReaderView : CameraView
    {
        public static readonly BindableProperty IsDetectingProperty =
            BindableProperty.Create(nameof(IsDetecting), typeof(bool), typeof(CameraBarcodeReaderView), true,
                propertyChanged: (view, _, detecting) => { if ((bool)detecting) ((CameraBarcodeReaderView)view).Dispatcher.Dispatch(((CameraBarcodeReaderView)view).ScanFrame); });

        public static readonly BindableProperty OptionsProperty =
            BindableProperty.Create(nameof(Options), typeof(BarcodeReaderOptions), typeof(CameraBarcodeReaderView), null);

        public CameraBarcodeReaderView()
        {
            // The camera starts when the view is shown (its page gets a handler on screen) and it detects.
            HandlerChanged += (_, _) => { if (Handler != null && IsDetecting) ScanFrame(); };
            ParentChanged += (_, _) => { if (IsDetecting) Dispatcher.Dispatch(ScanFrame); };
        }

        public event EventHandler<BarcodeDetectionEventArgs> BarcodesDetected;

        public bool IsDetecting
        {
            get => (bool)GetValue(IsDetectingProperty);
            set => SetValue(IsDetectingProperty, value);
        }

        public BarcodeReaderOptions Options
        {
            get => (BarcodeReaderOptions)GetValue(OptionsProperty);
            set => SetValue(OptionsProperty, value);
        }

        bool scanning;

        // One frame from the camera, decoded while the view detects on the screen.
        async void ScanFrame()
        {
            if (scanning || !OnScreen())
                return;
            scanning = true;
            try
            {
                var photo = await MediaPicker.Default.CapturePhotoAsync();
                if (photo == null || !IsDetecting)
                    return;
                using var stream = await photo.OpenReadAsync();
                using var bitmap = SKBitmap.Decode(stream);
                if (bitmap == null)
                    return;
                var pixels = bitmap.Pixels.SelectMany(p => new[] { p.Red, p.Green, p.Blue }).ToArray();
                var reader = new ZXing.BarcodeReaderGeneric { AutoRotate = Options?.AutoRotate ?? false };
                reader.Options.TryHarder = Options?.TryHarder ?? false;
                var formats = ZXingFormats(Options?.Formats ?? 0);
                if (formats.Count > 0)
                    reader.Options.PossibleFormats = formats;
                var source = new ZXing.RGBLuminanceSource(pixels, bitmap.Width, bitmap.Height, ZXing.RGBLuminanceSource.BitmapFormat.RGB24);
                var found = Options?.Multiple == true ? reader.DecodeMultiple(source) : reader.Decode(source) is ZXing.Result one ? new[] { one } : null;
                if (found != null && found.Length > 0)
                    BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs(found.Select(r =>
                        new BarcodeResult(r.Text, (BarcodeFormat)(int)r.BarcodeFormat, r.RawBytes)).ToArray()));
            }
            finally
            {
                scanning = false;
            }
        }

        // The package numbers its formats as ZXing.Net does.
        static List<ZXing.BarcodeFormat> ZXingFormats(BarcodeFormat formats) =>
            Enum.GetValues<ZXing.BarcodeFormat>().Where(f => (int)f != 0 && ((int)formats & (int)f) == (int)f && ((int)f & ((int)f - 1)) == 0).ToList();

        // The camera shows the view only while its page is on screen: the page shown has a handler.
        bool OnScreen()
        {
            Element element = this;
            while (element != null && element is not Page)
                element = element.Parent;
            return element is Page page && page.Handler != null && page.Window != null;
        }
    }

    public class BarcodeGeneratorView : View
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(string), typeof(BarcodeGeneratorView), null);

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
    }
}

namespace ZXing.Net.Maui
{
    // The handlers the app registers; a platform's handler draws the camera's picture, the console device has none.
    public class CameraViewHandler : ViewHandler<CameraView, object>
    {
        public CameraViewHandler() : base(new PropertyMapper<CameraView, CameraViewHandler>())
        {
        }

        protected override object CreatePlatformView() => new object();
    }

    public class CameraBarcodeReaderViewHandler : ViewHandler<CameraBarcodeReaderView, object>
    {
        public CameraBarcodeReaderViewHandler() : base(new PropertyMapper<CameraBarcodeReaderView, CameraBarcodeReaderViewHandler>())
        {
        }

        protected override object CreatePlatformView() => new object();
    }

    public class BarcodeGeneratorViewHandler : ViewHandler<BarcodeGeneratorView, object>
    {
        public BarcodeGeneratorViewHandler() : base(new PropertyMapper<BarcodeGeneratorView, BarcodeGeneratorViewHandler>())
        {
        }

        protected override object CreatePlatformView() => new object();
    }
}
