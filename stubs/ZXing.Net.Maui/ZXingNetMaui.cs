// Stands in for the ZXing.Net.Maui package: the reader's options, the barcode formats (flags, as the package numbers
// them), the results and the event that hands them over.
using System;

namespace ZXing.Net.Maui
{
    [Flags]
    public enum BarcodeFormat
    {
        Aztec = 1,
        Codabar = 2,
        Code39 = 4,
        Code93 = 8,
        Code128 = 16,
        DataMatrix = 32,
        Ean8 = 64,
        Ean13 = 128,
        Itf = 256,
        MaxiCode = 512,
        Pdf417 = 1024,
        QrCode = 2048,
        Rss14 = 4096,
        RssExpanded = 8192,
        UpcA = 16384,
        UpcE = 32768,
        UpcEanExtension = 65536,
    }

    public class BarcodeReaderOptions
    {
        public bool AutoRotate { get; set; }

        public bool TryHarder { get; set; }

        public bool TryInverted { get; set; }

        public bool Multiple { get; set; }

        // No format: every format the reader knows.
        public BarcodeFormat Formats { get; set; }
    }

    public class BarcodeResult
    {
        public BarcodeResult(string value, BarcodeFormat format, byte[] raw)
        {
            Value = value;
            Format = format;
            Raw = raw;
        }

        public string Value { get; }

        public BarcodeFormat Format { get; }

        public byte[] Raw { get; }
    }

    public class BarcodeDetectionEventArgs : EventArgs
    {
        public BarcodeDetectionEventArgs(BarcodeResult[] results) => Results = results;

        public BarcodeResult[] Results { get; }
    }
}
