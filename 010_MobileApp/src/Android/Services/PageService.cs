/*
 * Opens the screen for a tapped page by choosing an activity from the page's settings, passing
 * pages to the next activity as JSON intent extras.
 */
using Android.App;
using Android.Content;
using MobileApp.Android.Activities;
using MobileApps.Common;
using MobileApps.Common.Models;
using Newtonsoft.Json;

namespace MobileApp.Android.Services
{
	public class PageService
	{
		public static void GotoPage(Activity context, AppApiPage gotoPage, AppApiPage currentPage = null)
		{
			Intent intent = null;

			// Checked first: for logged-out users, a login-walled page opens the login screen as a
			// popup whatever its type, passing the target page ID as a string.
			if (gotoPage.LoginWall && !SharedMobileHelper.APP_SETTINGS.IsLoggedIn)
			{
				// goto login wall
				intent = new Intent(context, typeof(LoginActivity));
				intent.PutExtra("asPopup", true);
				intent.PutExtra("promptMessage", gotoPage.LoginWallText);
				intent.PutExtra("launchPageUniqueID", gotoPage.UniqueID.ToString());
				context.StartActivity(intent);
			}
			else if (gotoPage.PageTypeCode == SharedMobileHelper.GetPageTypeCodeString(SharedMobileHelper.PageTypeCode.Catalog))
			{
				// Catalog pages open in the slider view; the current page, when given, goes along
				// as parentPage.
				intent = new Intent(context, typeof(PageDetailSliderActivity));
				intent.PutExtra("page", JsonConvert.SerializeObject(gotoPage));
				if (currentPage != null)
					intent.PutExtra("parentPage", JsonConvert.SerializeObject(currentPage));
				context.StartActivity(intent);
			}
			else
			{
				// A link URL takes precedence over container status.
				if (!string.IsNullOrEmpty(gotoPage.LinkUrl))
				{
					string url = SharedMobileHelper.ParseUrl(gotoPage.LinkUrl);

					var uri = global::Android.Net.Uri.Parse(url);

					// The test uses the raw LinkUrl, case-insensitively. PDFs go to whatever app
					// handles ACTION_VIEW for the parsed URI. Other links go to the in-app web
					// page, which receives the unparsed LinkUrl.
					if (gotoPage.LinkUrl.ToLower().EndsWith(".pdf"))
					{
						intent = new Intent(Intent.ActionView, uri);
						context.StartActivity(intent);
					}
					else
					{
						intent = new Intent(context, typeof(WebPageActivity));
						intent.PutExtra("url", gotoPage.LinkUrl);
						intent.PutExtra("title", gotoPage.Title);
						context.StartActivity(intent);
					}
				}
				else if (gotoPage.IsContainer && string.IsNullOrEmpty(gotoPage.LinkUrl))
				{
					intent = new Intent(context, typeof(PageTileViewActivity));
					intent.PutExtra("page", JsonConvert.SerializeObject(gotoPage));
					if (currentPage != null)
						intent.PutExtra("parentPage", JsonConvert.SerializeObject(currentPage));
					context.StartActivity(intent);
				}
				else
				{
					// Remaining pages, with no link and not containers, open in
					// PageDetailActivity.
					if ((int)global::Android.OS.Build.VERSION.SdkInt < 21)
					{
						intent = new Intent(context, typeof(PageDetailActivity));
						intent.PutExtra("page", JsonConvert.SerializeObject(gotoPage));
						if (currentPage != null)
							intent.PutExtra("parentPage", JsonConvert.SerializeObject(currentPage));
						context.StartActivity(intent);
						return;
					}

					intent = new Intent(context, typeof(PageDetailActivity));
					intent.PutExtra("page", JsonConvert.SerializeObject(gotoPage));
					if (currentPage != null)
						intent.PutExtra("parentPage", JsonConvert.SerializeObject(currentPage));
					context.StartActivity(intent);
				}
			}
		}
	}
}
