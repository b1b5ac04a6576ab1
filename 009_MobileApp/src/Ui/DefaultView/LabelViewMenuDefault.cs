/*
 * Menu-item variant of LabelViewDefault. After the base styling, it re-applies the font family
 * with null and takes size and color from the current data content's menu style instead of the
 * given page.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui.DefaultView
{
    public class LabelViewMenuDefault : LabelViewDefault
    {
        public LabelViewMenuDefault(DesignStylePage designStylePage) : base(designStylePage)
        {
            Label.ApplyFontFamily(null);

            HorizontalOptions = LayoutOptions.StartAndExpand;
            Label.FontSize = DesignStyleHelper.TextSizePlatform(
                LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemTitleTextSize,
                typeof(Label));
            Label.TextColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemTitleTextColor);
            Label.BackgroundColor = Color.Transparent;
            VerticalOptions = LayoutOptions.Center;
            // Clearing the wrapper's color undoes the text background set by the base constructor.
            BackgroundColor = Color.Transparent;
        }
    }
}
