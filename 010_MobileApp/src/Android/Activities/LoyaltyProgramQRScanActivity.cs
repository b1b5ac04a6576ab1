/*
 * Scans a loyalty QR code with the camera and submits it to the loyalty scan API for the program
 * whose GUID arrives in the "loyaltyProgramUniqueID" extra. startScan first asks for camera
 * permission and then runs the ZXing scanner. On a thread-pool thread it waits up to about six
 * seconds for a current location before calling the API. FinishScan returns the serialized
 * response to the caller as an OK result and closes the activity. A cancelled scan also ends in
 * FinishScan, with a null response.
 */
using System;
using System.Net;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MobileApp.Android.Helpers;
using MobileApp.Android.Services;
using MobileApps.Common;
using MobileApps.Common.Models;
using MobileApps.Common.Models.Loyalty;
using static MobileApps.Common.SharedMobileHelper;
using Newtonsoft.Json;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace MobileApp.Android.Activities
{
    [Activity(Label = "QR Scan")]
    public class LoyaltyProgramQRScanActivity : BaseActivity
    {
        private Guid loyaltyProgramUniqueID;

        protected override void OnCreate(Bundle bundle)
        {
            // Guid.Parse throws if the extra is missing or is not a GUID string.
            loyaltyProgramUniqueID = Guid.Parse(Intent.Extras.GetString("loyaltyProgramUniqueID"));
            Title = "Rewards";
            // A window feature has to be requested before any content view is set, so this
            // precedes base.OnCreate.
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(bundle);

            this.Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);

            //initialize the scanner first
            ZXing.Mobile.MobileBarcodeScanner.Initialize(Application);

            startScan();
        }

        async void startScan()
        {
            // If camera permission is refused, the activity closes without setting a result.
            var permission = await MobileAppHelper.AskPermission(this, Permission.Camera);
            if (!permission)
            {
                this.Finish();
                return;
            }
            var scanner = new ZXing.Mobile.MobileBarcodeScanner();
            scanner.BottomText = "Scan QR Code. Press to Auto Focus.";

            // The scanner yields null when the user leaves without scanning, which leads to
            // FinishScan(null).
            var result = await scanner.Scan();

            // The loading overlay stays up until FinishScan hides it.
            MobileAppHelper.ShowLoading(this, true, "Processing...");
            var response = default(ScanLoyaltyCodeApiResponse);

            if (result != null)
            {
                var url = result.Text;

                Action loyaltyScan = async () =>
                {
                    // The scanned text is URL-encoded and sent with the program GUID and the
                    // current location.
                    response = await ApiHelper.AppApiService.LoyaltyScan(new ScanLoyaltyCodeApiRequest(WebUtility.UrlEncode(url), loyaltyProgramUniqueID, App.Current.CurrentLatLng));
                    FinishScan(response);
                };

                // Polls every 100 ms while the location is null and count ≤ 60 (6 × 10). That
                // allows at most 61 sleeps, about 6.1 s. The scan is sent afterwards even if the
                // location is still null.
                System.Threading.ThreadPool.QueueUserWorkItem(o =>
                {
                    int count = 0;
                    int threshold = 6;
                    while (count <= (threshold * 10) && App.Current.CurrentLatLng == null)
                    {
                        count++;
                        System.Threading.Thread.Sleep(100);
                    }
                    loyaltyScan();
                });
            }
            else
                FinishScan(null);

        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        void FinishScan(ScanLoyaltyCodeApiResponse response)
        {
            // The intent only carries data back through SetResult; the caller reads
            // "loyaltyResponse", and a null response serializes to "null".
            Intent resultIntent = new Intent(this, typeof(LoyaltyProgramDetailActivity));
            resultIntent.PutExtra("loyaltyResponse", JsonConvert.SerializeObject(response));

            this.SetResult(Result.Ok, resultIntent);

            MobileAppHelper.ShowLoading(this, false);
            this.Finish();
        }



        public override void OnBackPressed()
        {
            base.OnBackPressed();
            this.Finish();
        }
    }
}
