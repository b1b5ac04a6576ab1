using BarcodeScanning;
using MobileApp.Shared.Models.Scanning;
using MobileApp.Shared.Mvvm;
using System;
using System.Threading.Tasks;

namespace MobileApp.Shared.Managers
{
    /// <summary>
    /// Defines the contract for scanning QR codes.
    /// This interface provides a standardized way to handle different methods of scanning.
    /// </summary>
    public interface IScanQrManager : IManager
    {
        /// <summary>
        /// Gets or sets whether the device has camera.
        /// This is used to determine whether the camera-dependent screens should be shown to the user.
        /// </summary>
        public bool HasCamera { get; set; }

        /// <summary>
        /// Gets or sets whether the user has enabled payment info in the user settings pages.
        /// </summary>
        public bool ShowPaymentInfo { get; set; }

        /// <summary>
        /// Gets or sets the open result sheet interaction.
        /// This is used to trigger opening a result sheet when the scanning was successful.
        /// </summary>
        public IInteraction OpenResultSheetInteraction { get; set; }

        /// <summary>
        /// Starts the scanning process by checking for device permission.
        /// </summary>
        /// <param name="openDevicePermissionInteraction"> Interaction to request device permissions. </param>
        /// <param name="scanType"> The type of barcode to scan. </param>
        /// <param name="OnAfterScan"> Action to perform after scanning is completed, with the scan result as parameter. </param>
        public Task StartScanning(IInteraction openDevicePermissionInteraction, ScanType scanType, Func<BarcodeResult, Task> OnAfterScan);

        /// <summary>
        /// Checks whether the scanned code is a valid code to be processed as a transfer.
        /// </summary>
        /// <param name="scanResult"> The scanned code result </param>
        /// <returns> A task representing the asynchronous operation. </returns>
        public Task HandleScanResult(BarcodeResult scanResult);
    }
}
