/*
 * Builds a label from a page element. The element's Content becomes the text and its own page
 * style's padding becomes the margin. The safe design style sets the alignment and the background
 * colour.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.DataObjects.Enums;
using MobileApp.Ui.Defaults;

namespace MobileApp.Ui.Elements
{
    public class TextElement : LabelDefault
    {
        public TextElement(DataContentPageElement element)
            : base(element.DesignStylePageSafe())
        {
            ArgumentNullException.ThrowIfNull(element, nameof(element));

            this.Text = element.Content;

            // Padding/Margin
            if (element.DesignStylePage != null)
            {
                // Applied only when the element has its own page style; otherwise the margin keeps
                // its default.
                this.Margin = new Microsoft.Maui.Thickness(
                    element.DesignStylePage.Padding.Left,
                    element.DesignStylePage.Padding.Top,
                    element.DesignStylePage.Padding.Right,
                    element.DesignStylePage.Padding.Bottom);
            }

            // Get design style
            var designStyle = element.DesignStylePageSafe();

            // Text alignment
            switch (designStyle.Text.TextAlignment)
            {
                case DesignStyleTextAlignment.Center:
                    this.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
                    break;

                // Right maps to End; Left and any other value keep the label's default alignment.
                case DesignStyleTextAlignment.Right:
                    this.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.End;
                    break;

                default:
                    // default left alignment
                    break;
            }

            // Special case: Text needs background
            this.BackgroundColor = designStyle.Background.BackgroundColor.ConvertFromHex();
        }
    }
}
