namespace MobileApp.Logic.Platform.Hook
{
	using System.Collections.Generic;
	using System.Net;
	using System.Threading.Tasks;

	/// <summary>
	/// Cookie container hook allows to perform CRUD actions on a system's cookies container
	/// </summary>
	public interface ICookieStoreHook
	{
		/// <summary>
		/// Asynchronously obtains the current activated cookies for the given url.
		/// </summary>
		/// <param name="url">The url.</param>
		/// <param name="domain">The domain.</param>
		/// <returns>An ordered list of cookies from the sytem's activated cookies container</returns>
		Task<List<Cookie>> CurrentCookiesAsync(string url, string domain);

		/// <summary>
		/// Forces the cookie synchronise - process incoming call of webview
		/// </summary>
		void ForceSync();
	}
}
