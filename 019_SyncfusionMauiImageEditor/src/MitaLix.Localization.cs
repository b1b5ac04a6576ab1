/*
 * Looks up the image editor's UI strings through the shared localization accessor and falls back
 * to built-in English text. GetLocalizedString points the accessor at the current UI culture on
 * each call and asks for the key. When there is no resource manager, or the lookup comes back
 * empty, GetDefaultString supplies the text instead. The fallback returns each known key's own
 * text and an empty string for any other key.
 */
using System.Globalization;
using Syncfusion.Maui.Core.Localization;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// ImageEditor Localization Resources.
    /// </summary>
    public class SfImageEditorResources : LocalizationResourceAccessor
    {
        /// <summary>
        /// Returns the text for the current UI culture, or the built-in default when the resource
        /// lookup gives nothing.
        /// </summary>
        internal static string GetLocalizedString(string key)
        {
            // Starts empty so that a missing resource manager leads straight to the fallback.
            string localizedString = string.Empty;
            if (LocalizationResourceAccessor.ResourceManager is not null)
            {
                // Culture is set on every call, so a change in CurrentUICulture is picked up by
                // the next lookup.
                LocalizationResourceAccessor.Culture = CultureInfo.CurrentUICulture;
                localizedString = LocalizationResourceAccessor.GetString(key);
            }

            // Null and empty results are treated alike: both fall back to the built-in text.
            if(string.IsNullOrEmpty(localizedString))
            {
                return GetDefaultString(key);
            }
            
            return localizedString;
        }

        /// <summary>
        /// The built-in text for each known key equals the key itself, so "Crop" returns "Crop".
        /// Callers therefore get readable English even without any resource files.
        /// </summary>
        private static string GetDefaultString(string key)
        {
            // The key comparison is exact and case-sensitive: "Circle" and "circle" are separate
            // entries, and "crop" would fall through to the default.
            switch (key)
            {
                case "Undo": return "Undo";
                case "Redo": return "Redo";
                case "Zoom in": return "Zoom in";
                case "Zoom out": return "Zoom out";
                case "Reset": return "Reset";
                case "Save": return "Save";
                case "Save edit": return "Save edit";
                case "Crop": return "Crop";
                case "Shape": return "Shape";
                case "Text": return "Text";
                case "Pen": return "Pen";
                case "Effects": return "Effects";
                case "Back": return "Back";
                case "Blur": return "Blur";
                case "Contrast": return "Contrast";
                case "Sharpen": return "Sharpen";
                case "Brightness": return "Brightness";
                case "Saturation": return "Saturation";
                case "Hue": return "Hue";
                case "Opacity": return "Opacity";
                case "Exposure": return "Exposure";
                case "Rotate": return "Rotate";
                case "Flip horizontal": return "Flip horizontal";
                case "Flip vertical": return "Flip vertical";
                case "Stroke thickness": return "Stroke thickness";
                case "Color": return "Color";
                case "Delete": return "Delete";
                case "Fill": return "Fill";
                case "Stroke": return "Stroke";
                case "Font family": return "Font family";
                case "Font size": return "Font size";
                case "Text color": return "Text color";
                case "Text alignment": return "Text alignment";
                case "Font attributes": return "Font attributes";
                case "Add text": return "Add text";
                case "Browse": return "Browse";
                case "Please select an image": return "Please select an image";
                case "Image saved successfully": return "Image saved successfully";
                // Aspect-ratio keys return the ratio text unchanged, for example "16:9".
                case "3:1": return "3:1";
                case "3:2": return "3:2";
                case "4:3": return "4:3";
                case "5:4": return "5:4";
                case "7:5": return "7:5";
                case "16:9": return "16:9";
                case "custom": return "custom";
                case "original": return "original";
                case "circle": return "circle";
                case "ellipse": return "ellipse";
                case "square": return "square";
                case "Button": return "Button";
                case "Label": return "Label";
                case "Rectangle": return "Rectangle";
                case "Circle": return "Circle";
                case "Line": return "Line";
                case "Arrow": return "Arrow";
                case "DoubleArrow": return "DoubleArrow";
                case "Dotted": return "Dotted";
                case "DottedArrow": return "DottedArrow";
                case "DottedDoubleArrow": return "DottedDoubleArrow";
                case "Double tab to activate": return "Double tab to activate";
                // Font family names are returned unchanged.
                case "Boogaloo": return "Boogaloo";
                case "Handlee": return "Handlee";
                case "DefaultText": return "DefaultText";
                case "KaushanScript": return "KaushanScript";
                case "PinyonScript": return "PinyonScript";
                case "Bold": return "Bold";
                case "Italic": return "Italic";
                case "Start": return "Start";
                case "Center": return "Center";
                case "End": return "End";
                case "TextColor": return "TextColor";
                case "Background": return "Background";
                case "Polygon": return "Polygon";
                case "Polyline": return "Polyline";
                // An unknown key gives an empty string, so GetLocalizedString can return empty
                // text.
                default : return string.Empty;
            }
        }
    }
}
