/*
 * Sets a TextView's typeface from a FontType, either loading a custom font file from the app's
 * Fonts asset folder or falling back to the system default in bold.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using static MobileApps.Common.SharedMobileHelper;

namespace MobileApp.Android.Helpers
{
	public static class TextViewExtensions
	{
		public static void SetTypeFace(this TextView textView, Context context, FontType fontType, TypefaceStyle typefaceStyle = TypefaceStyle.Normal)
		{
			try
			{
				string fontName = null;
				// Default picks the primary font only when one is configured; otherwise Default,
				// like BoldDefault, gets the bold system font and typefaceStyle is ignored. Any
				// other type uses the FONT_THAI_TEXT resource. Any failure leaves the typeface
				// unchanged.
				if (fontType == FontType.PrimaryWithDefault || (fontType == FontType.Default && !String.IsNullOrEmpty(MobileAppHelper.CUSTOM_PRIMARY_FONT)))
				{
					fontName = MobileAppHelper.CUSTOM_PRIMARY_FONT_FILENAME;
				}
				else if (fontType == FontType.Secondary)
				{
					fontName = MobileAppHelper.CUSTOM_SECONDARY_FONT_FILENAME;
				}
				else
				{
					if (fontType == FontType.Default)
					{
						textView.SetTypeface(Typeface.Default, TypefaceStyle.Bold);
						return;
					}
					if (fontType == FontType.BoldDefault)
					{
						textView.SetTypeface(Typeface.Default, TypefaceStyle.Bold);
						return;
					}
					fontName = context.GetString(Resource.String.FONT_THAI_TEXT);
				}
				textView.SetTypeface(Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, $"Fonts/{fontName}"), typefaceStyle);
			}
			catch
			{
			
			}
		}
	}
}
