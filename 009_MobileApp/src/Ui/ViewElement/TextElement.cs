/*
 * Shows an element's Content text in a label, taking margin, font size, horizontal alignment and
 * font family from the element's page design style.
 */
using System;
using MobileApp.Common.ApiContainer;
using MobileApp.DataObjects.Enums;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using Xamarin.Forms;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace MobileApp.Ui.ViewElement
{
    public class TextElement : LabelViewDefault
    {
        /// <inheritdoc />
        public TextElement(DataContentPageElement element) : base(element.DesignStylePageSafe())
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            this.Label.Text = element.Content;

            // The margin copies the style padding only when DesignStylePage is set; otherwise the
            // default margin stays.
            if (element.DesignStylePage != null)
            {
                this.Margin = new Thickness(
                    element.DesignStylePage.Padding.Left,
                    element.DesignStylePage.Padding.Top,
                    element.DesignStylePage.Padding.Right,
                    element.DesignStylePage.Padding.Bottom);
            }

            var style = element.DesignStylePageSafe();
            // The style's text size is converted to a platform font size for a Label.
            this.Label.FontSize = Common.ApiContainer.DesignStyleHelper.TextSizePlatform(style.Text.TextSize, typeof(Label));
            // Center maps to Center and Right to End; any other alignment keeps the label's
            // existing alignment.
            switch (style.Text.TextAlignment)
            {
                case DesignStyleTextAlignment.Center:
                    this.Label.HorizontalTextAlignment = TextAlignment.Center;
                    break;
                case DesignStyleTextAlignment.Right:
                    this.Label.HorizontalTextAlignment = TextAlignment.End;
                    break;
            }

            UiHelper.ApplyFontFamily(this.Label, null);
        }
    }
}
