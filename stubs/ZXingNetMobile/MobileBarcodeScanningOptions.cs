// Stand-in for ZXing.Net.Mobile (assembly ZXingNetMobile): the scanning options, written from their callers.
using System.Collections.Generic;
using ZXing;

namespace ZXing.Mobile
{
    public delegate CameraResolution CameraResolutionSelectorDelegate(List<CameraResolution> availableResolutions);

    public class CameraResolution
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }

    public class MobileBarcodeScanningOptions
    {
        public MobileBarcodeScanningOptions()
        {
            PossibleFormats = new List<BarcodeFormat>();
        }

        public bool? AutoRotate { get; set; }

        /// <summary>The formats looked for; empty means all.</summary>
        public IList<BarcodeFormat> PossibleFormats { get; set; }

        public CameraResolutionSelectorDelegate CameraResolutionSelector { get; set; }
    }
}
