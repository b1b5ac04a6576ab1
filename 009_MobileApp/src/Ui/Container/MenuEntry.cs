/*
 * Represents one bindable menu row, identified by its kind and its position in the current
 * content's sorted pages. Text, icon, background image, indent, font and colours are recomputed on
 * every read from the global LogicState.CurrentDataContent and NavigationState.MenuSelection.
 * Positions beyond the page count yield an empty text, icon or image and a zero indent. The
 * Parameters and Demo kinds take their text and icon from resources and the design style rather
 * than from page data. Only Position and Text raise change notifications, so LanguageChanged must
 * be called after a language switch for bound labels to re-read.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Resources;
using MobileApp.Specific.Ui;
using SkiaSharp;

namespace MobileApp.Ui.Container
{
    public class MenuEntry : INotifyPropertyChanged
    {
        /// <summary>
        /// A plain auto-property: changing it raises no notification, so bound Text and Icon are
        /// not refreshed by that change alone.
        /// </summary>
        public MenuEntryKind MenuKind { get; set; }

        private int position;

        public int Position
        {
            get { return position; }
            set
            {
                position = value;
                // Only "Position" is announced; the properties derived from it, such as Icon,
                // BackgroundImage and IndentedMargin, raise no event of their own.
                OnPropertyChanged("Position");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void LanguageChanged()
        {
            // Text is rebuilt from resources and page titles on every read, so announcing it is
            // enough for bindings to pick up the new language.
            OnPropertyChanged("Text");
        }

        public string Text
        {
            get
            {
                return ToString();
            }
        }

        public string Icon
        {
            get
            {
                return MenuKindIcon(MenuKind, Position);
            }
        }

        public string BackgroundImage
        {
            get
            {
                return BackgroundImageAtPosition(Position);
            }
        }

        public string LabelFont
        {
            get
            {
                return LabelFontAtPosition(Position);
            }
        }

        public Xamarin.Forms.Color CellBackgroundColor
        {
            get
            {
                // The row counts as selected when its Position equals the selected entry's
                // Position; the stored hex colour strings are converted to Xamarin colours.
                if (NavigationState.MenuSelection.CurrentMenuEntrySelected.Position == Position)
                {
                    return Common.ApiContainer.DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemSelectedBackgroundColor);
                }
                return Common.ApiContainer.DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemBackgroundColor);
            }
        }

        public Xamarin.Forms.Color IconBackgroundColor
        {
            get
            {
                // Uses the same selection test as CellBackgroundColor, but with the icon-specific
                // colour pair.
                if (NavigationState.MenuSelection.CurrentMenuEntrySelected.Position == Position)
                {
                    return Common.ApiContainer.DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemIconSelectedBackgroundColor);
                }
                return Common.ApiContainer.DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemIconBackgroundColor);
            }
        }

        public int IndentedMargin
        {
            get
            {
                return IntendedMarginAtPosition(Position);
            }
        }

        public MenuEntry(MenuEntryKind menuKind, int position)
        {
            MenuKind = menuKind;
            // Assigning through the property raises PropertyChanged, although no handler can be
            // attached yet during construction.
            Position = position;
        }

        public override string ToString()
        {
            return MenuKindText(MenuKind, Position);
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public static string MenuKindText(MenuEntryKind menuKind, int position)
        {
            if (menuKind == MenuEntryKind.Parameters)
            {
                // The SpecificUiConstants flag chooses between the uppercase and the normal
                // resource string.
                return SpecificUiConstants.ParametersLabelUppercase ? GlobalResources.ParametersUppercase : GlobalResources.Parameters;
            }

            if (menuKind == MenuEntryKind.Demo)
            {
                return GlobalResources.MenuEntryDemo;
            }

            var pages = LogicState.CurrentDataContent.PagesSorted();
            // With 3 sorted pages, positions 0 to 2 return a page title and position 3 returns an
            // empty string.
            if (pages.Count() > position)
            {
                return pages.ElementAt(position).Title;
            }

            return string.Empty;
        }

        public static string MenuKindIcon(MenuEntryKind menuKind, int position)
        {
            string path = string.Empty;
            // Parameters takes its path from the design style, Demo uses a fixed asset path, and
            // every other kind uses the TabIcon of the page at that position.
            switch (menuKind)
            {
                case MenuEntryKind.Parameters:
                    path = LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ParametersIconPath;
                    break;
                case MenuEntryKind.Demo:
                    path = "data/tabIcons/4/zTelmerix-apps.png";
                    break;
                default:
                    var pages = LogicState.CurrentDataContent.PagesSorted();
                    if (pages.Count() > position)
                    {
                        path = pages.ElementAt(position).TabIcon;
                    }
                    break;
            }

            return path;
        }

        public static int IntendedMarginAtPosition(int position)
        {
            var indented = 0;
            var pages = LogicState.CurrentDataContent.PagesSorted();

            if (pages.Count() > position)
            {
                // When the page carries the tag, the margin is parsed by TagsConst.GetTagPageId
                // from the first tag containing "menu.indented"; otherwise the result stays 0.
                if (DataContentSearchHelper.HasPageElementThisTag(pages.ElementAt(position).Element, "menu.indented", false))
                {
                    indented = Common.TagsConst.GetTagPageId(pages.ElementAt(position).Element.Tags.First(t => t.Contains("menu.indented")));
                    return indented;
                }
            }

            return indented;
        }

        public static string BackgroundImageAtPosition(int position)
        {
            var backgroundImage = string.Empty;
            var pages = LogicState.CurrentDataContent.PagesSorted();

            if (pages.Count() > position)
            {
                var element = pages.ElementAt(position).Element;
                if (element != null && element.Tags != null)
                {
                    // The prefix match ignores case and the first matching tag wins; the text
                    // after the prefix is the image, so "menu.bgd.night.png" gives "night.png".
                    if (element.Tags.Any(t => t.StartsWith("menu.bgd.", System.StringComparison.OrdinalIgnoreCase)))
                    {
                        backgroundImage = element.Tags.First(t => t.StartsWith("menu.bgd.", System.StringComparison.OrdinalIgnoreCase)).Substring("menu.bgd.".Length);
                    }
                }
            }

            return backgroundImage;
        }

        public static string LabelFontAtPosition(int position)
        {
            // The position is not consulted, so every entry gets the same font, or an empty string
            // when none is set.
            if (!string.IsNullOrEmpty(LogicState.CurrentDataContent.DesignStyle.Font))
            {
                return LogicState.CurrentDataContent.DesignStyle.Font;
            }
            return string.Empty;
        }
    }
}
