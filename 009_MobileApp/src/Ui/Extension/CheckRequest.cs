/*
 * Declares a predicate delegate that takes a URL string and returns a boolean.
 */
namespace MobileApp.Ui.Extension
{
	public delegate bool CheckRequest(string url);
}
