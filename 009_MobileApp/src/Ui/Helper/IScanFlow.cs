using System.Threading.Tasks;
namespace MobileApp.Ui.Helper
{
	/// <summary>
	/// Manage the device barcode/qrcode scanning flow
	/// </summary>
	public interface IScanFlow
	{
		/// <summary>
		/// Init the camera use make Scanning faster
		/// </summary>
		/// <param name="licenseKey">Scan library license qioth code strip</param>
		/// <returns>Nothing</returns>
		Task Init(string licenseKey);
		/// <summary>
		/// Start Scanning barcode/qrcode
		/// </summary>
		/// <returns>string barcode scanned</returns>
		Task<string> StartScanning();
	}
}
