/*
 * Styles a label for menu item titles: it applies the default font family and takes its size and
 * color from the MenuCommon item title settings of the current design style, left-aligned,
 * vertically centered and on a transparent background.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Helpers;

namespace MobileApp.Ui.Navigation
{
	public class LabelMenuDefault : LabelDefault
	{
		public LabelMenuDefault(DesignStylePage designStylePage) : base(designStylePage)
		{
			UiHelper.ApplyFontFamily(this, null);
			HorizontalOptions = LayoutOptions.Start;
			FontSize = DesignStyleHelper.TextSizePlatform(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemTitleTextSize, typeof(Label));
			TextColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemTitleTextColor);
			BackgroundColor = Colors.Transparent;
			VerticalOptions = LayoutOptions.Center;
		}
	}
}
