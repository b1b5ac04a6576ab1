/*
 * Enumerates seven view targets, from Back through ForgotPassword, numbered zero to six.
 */
namespace MobileApp.Specific.Ui.SytaNo.Enums
{
	public enum ToViewEnum
	{
		Back,
		Connect,
		Register,
		Login,
		Logout,
		Parameters,
		ForgotPassword
	}
}
