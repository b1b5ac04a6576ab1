namespace MobileApp.Logic.Platform.Hook
{
	using Xamarin.Forms;

	/// <summary>
	/// Interface to use to change the navigation bar regarding to the current theme
	/// The checking must be done in another class
	/// </summary>
	public interface IThemeHook
	{
		/// <summary>
		/// Defines the style.
		/// </summary>
		/// <param name="barBackgroundColor">Color of the bar background.</param>
		void DefineStyle(
			Color barBackgroundColor);
	}
}
