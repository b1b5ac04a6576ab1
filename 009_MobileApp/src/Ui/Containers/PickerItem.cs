/*
 * Represents one row of a picker list as a bindable item, where an ItemId equal to GroupId marks a
 * group header rather than an ordinary entry. The display properties for size, colour, font style
 * and alignment are computed on each read from itemId, isSelected and position, together with the
 * four colours passed to the constructor. Changing ItemId, IsSelected or Position also raises
 * PropertyChanged for the computed properties that depend on them, so bound views re-read those
 * values. SearchCriteria joins the visible text with the extra search text for matching.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using MobileApp.Ui.Helpers;

namespace MobileApp.Ui.Containers
{
    public class PickerItem : INotifyPropertyChanged
    {
        /// <summary>
        /// The computed display getters style an item whose ItemId equals this value as a group
        /// header.
        /// </summary>
        public const int            GroupId = -1;

        /// <summary>
        /// The four colours are set only in the constructor and have no setters; they feed the
        /// header and selected branches of TextColor and TextBackgroundColor.
        /// </summary>
        private Color               groupHeaderBackgroundColor;
        private Color               groupHeaderTextColor;
        private Color               selectedBackgroundColor;
        private Color               selectedTextColor;
        private int                 position;
        private int                 itemId;
        private string              itemText;
        private string              searchText;
        private bool                isSelected;
        private int                 textSize;
        private Color               textColor;
        private Color               textBackgroundColor;
        private FontAttributes      textFontAttributes;
        private TextAlignment       textHorizontalTextAlignment;
        private bool                useSwitch;
        private bool                hideInSearch;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Identity values go through the property setters before any handler can be attached. A
        /// value equal to the field's default, such as ItemId 0 or Position 0, returns early and
        /// leaves that same default in place.
        /// </summary>
        public PickerItem(int itemId, string itemText, string searchText, int position,
            Color groupHeaderBackgroundColor, Color groupHeaderTextColor, Color selectedBackgroundColor, Color selectedTextColor)
        {
            ItemId = itemId;
            ItemText = itemText;
            SearchText = searchText;
            Position = position;
            this.groupHeaderBackgroundColor = groupHeaderBackgroundColor;
            this.groupHeaderTextColor = groupHeaderTextColor;
            this.selectedBackgroundColor = selectedBackgroundColor;
            this.selectedTextColor = selectedTextColor;
        }

        public int Position
        {
            get
            {
                return position;
            }

            set
            {
                if (value == position)
                {
                    return;
                }

                position = value;
                // The alternating row shading in TextBackgroundColor depends on position, so its
                // binding is refreshed too.
                OnPropertyChanged(nameof(Position));
                OnPropertyChanged(nameof(TextBackgroundColor));
            }
        }

        public int ItemId
        {
            get
            {
                return itemId;
            }

            set
            {
                if (value == itemId)
                {
                    return;
                }

                itemId = value;
                // ItemId decides whether the row is a header, so the style properties that branch
                // on it are announced with it.
                OnPropertyChanged(nameof(ItemId));
                OnPropertyChanged(nameof(TextSize));
                OnPropertyChanged(nameof(TextColor));
                OnPropertyChanged(nameof(TextBackgroundColor));
                OnPropertyChanged(nameof(TextFontAttributes));
            }
        }

        public string ItemText
        {
            get
            {
                return itemText;
            }

            set
            {
                if (value == itemText)
                {
                    return;
                }

                itemText = value;
                OnPropertyChanged(nameof(ItemText));
            }
        }

        public string SearchText
        {
            get 
            {
                return searchText;
            }

            set
            {
                if (value == searchText)
                {
                    return;
                }

                searchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }

        public string SearchCriteria
        {
            get
            {
                // ItemText "Geneva" with SearchText "GE" gives "Geneva GE"; with a null or empty
                // SearchText only the item text is used.
                if (!string.IsNullOrEmpty(searchText))
                {
                    return itemText + " " + searchText;
                }

                return itemText;
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                if (value == isSelected)
                {
                    return;
                }

                isSelected = value;
                // Selection changes size, colours and font style, so each dependent binding is
                // told to re-read.
                OnPropertyChanged(nameof(IsSelected));
                OnPropertyChanged(nameof(TextSize));
                OnPropertyChanged(nameof(TextColor));
                OnPropertyChanged(nameof(TextBackgroundColor));
                OnPropertyChanged(nameof(TextFontAttributes));
            }
        }

        public int TextSize
        {
            get
            {
                // The header test comes first, so a header row keeps the largest pair even when
                // selected; UiHelper.DeviceOnPlatform chooses between the two numbers given in
                // each branch.
                if (itemId == GroupId)
                { 
                    return UiHelper.DeviceOnPlatform<int>(19, 18);
                }
                else if (isSelected)
                {
                    return UiHelper.DeviceOnPlatform<int>(17, 16);
                }
                else
                {
                    return UiHelper.DeviceOnPlatform<int>(15, 14);
                }
            }

            set
            {
                if (value == textSize)
                {
                    return;
                }

                textSize = value;
                OnPropertyChanged(nameof(TextSize));
            }
        }

        public Color TextColor
        {
            get 
            {
                // The priority order matches TextSize: header colour first, then the selected
                // colour, otherwise black.
                if (itemId == GroupId)
                {
                    return groupHeaderTextColor;
                }
                else if (isSelected)
                {
                    return selectedTextColor;
                }
                else
                { 
                    return Colors.Black;
                }
            }

            set
            {
                if (value == textColor)
                {
                    return;
                }

                textColor = value;
                OnPropertyChanged(nameof(TextColor));
            }
        }

        public Color TextBackgroundColor
        {
            get
            {
                if (itemId == GroupId)
                {
                    return groupHeaderBackgroundColor;
                }
                else if (isSelected)
                {
                    return selectedBackgroundColor;
                }
                else if ((position % 2) == 1)
                {
                    return new Color(0.95f);
                }
                else
                {
                    return Colors.White;
                }
            }

            set
            {
                if (value == textBackgroundColor)
                {
                    return;
                }

                textBackgroundColor = value;
                OnPropertyChanged(nameof(TextBackgroundColor));
            }
        }

        public FontAttributes TextFontAttributes
        {
            get
            {
                // Unlike the other getters, this one checks selection before the header test, so a
                // selected header row is italic rather than bold.
                if (isSelected)
                {
                    return FontAttributes.Italic;
                }
                else if (itemId == GroupId)
                {
                    return FontAttributes.Bold;
                }
                else
                {
                    return FontAttributes.None;
                }
            }

            set
            {
                if (value == textFontAttributes)
                {
                    return;
                }

                textFontAttributes = value;
                OnPropertyChanged(nameof(TextFontAttributes));
            }
        }

        public TextAlignment TextHorizontalTextAlignment
        {
            get
            {
                // Header rows are centred, and every other row is start-aligned.
                if (itemId == GroupId)
                {
                    return TextAlignment.Center;
                }
                else
                {
                    return TextAlignment.Start;
                }
            }

            set
            {
                if (value == textHorizontalTextAlignment)
                {
                    return;
                }

                textHorizontalTextAlignment = value;
                OnPropertyChanged(nameof(TextHorizontalTextAlignment));
            }
        }

        public bool UseSwitch
        {
            get
            {
                return useSwitch;
            }

            set
            {
                if (value == useSwitch)
                {
                    return;
                }

                useSwitch = value;
                OnPropertyChanged(nameof(UseSwitch));
            }
        }

        public bool HideInSearch
        {
            get
            {
                return hideInSearch;
            }

            set
            {
                if (value == hideInSearch)
                {
                    return;
                }

                hideInSearch = value;
                OnPropertyChanged(nameof(HideInSearch));
            }
        }

        /// <summary>
        /// CallerMemberName supplies the caller's name when no argument is given; the setters above
        /// pass explicit names so they can also announce dependent properties.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
