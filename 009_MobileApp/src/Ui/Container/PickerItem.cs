/*
 * Bindable row model for a picker list that notifies through PropertyChanged. Its display
 * properties are computed from itemId, isSelected and position, plus four colours fixed in the
 * constructor. Changing one of those inputs re-notifies the computed properties that depend on it,
 * so a bound row restyles itself. An itemId equal to GroupId marks a group header.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace MobileApp.Ui.Container
{
    public class PickerItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// An item whose ItemId is -1 is drawn as a group header: size 19, centred, bold unless
        /// selected, on the header colours.
        /// </summary>
        public const int GroupId = -1;

        private Color groupHeaderBackgroundColor;
        private Color groupHeaderTextColor;
        private Color selectedBackgroundColor;
        private Color selectedTextColor;
        private int position;
        private int itemId;
        private string itemText;
        private string searchText;
        private bool isSelected;
        private int textSize;
        private Color textColor;
        private Color textBackgroundColor;
        private FontAttributes textFontAttributes;
        private TextAlignment textHorizontalTextAlignment;
        private bool useSwitch;
        private bool hideInSearch;

        /// <summary>
        /// The colours go straight into fields because they have no public setters. The other four
        /// values go through their properties, which raise PropertyChanged for any subscriber.
        /// </summary>
        public PickerItem(int itemId, string itemText, string searchText, int position, Color groupHeaderBackgroundColor, Color groupHeaderTextColor, Color selectedBackgroundColor, Color selectedTextColor)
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
            get { return position; }
            set
            {
                // An equal value returns early, so setting a property to its current value raises
                // nothing; every setter here follows this pattern.
                if (value == position)
                    return;

                position = value;
                OnPropertyChanged();
                // Position only affects the background stripe, so TextBackgroundColor is the only
                // computed property re-notified.
                OnPropertyChanged("TextBackgroundColor");
            }
        }

        public int ItemId
        {
            get { return itemId; }
            set
            {
                if (value == itemId)
                    return;

                itemId = value;
                // The four computed style properties read itemId, so each is re-notified.
                OnPropertyChanged();
                OnPropertyChanged("TextSize");
                OnPropertyChanged("TextColor");
                OnPropertyChanged("TextBackgroundColor");
                OnPropertyChanged("TextFontAttributes");
            }
        }

        public string ItemText
        {
            get { return itemText; }
            set
            {
                if (value == itemText)
                    return;

                itemText = value;
                OnPropertyChanged();
            }
        }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                if (value == searchText)
                    return;

                searchText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Text that searches match against: ItemText alone, or ItemText, a space and SearchText.
        /// For example, "Paris" and "FR" give "Paris FR".
        /// </summary>
        public string SearchCriteria
        {
            get
            {
                if (string.IsNullOrEmpty(searchText))
                    return itemText;

                return itemText + " " + searchText;
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (value == isSelected)
                    return;

                isSelected = value;
                OnPropertyChanged();
                // Selection changes size, colours and font, so all four are re-notified.
                OnPropertyChanged("TextSize");
                OnPropertyChanged("TextColor");
                OnPropertyChanged("TextBackgroundColor");
                OnPropertyChanged("TextFontAttributes");
            }
        }

        public int TextSize
        {
            get
            {
                // Computed from state: a header gets 19, a selected item 16, and any other item
                // 14.
                if (itemId == GroupId) return 19;
                return isSelected ? 16 : 14;
            }
            set
            {
                if (value == textSize)
                    return;

                textSize = value;
                OnPropertyChanged();
            }
        }

        public Color TextColor
        {
            get
            {
                // The header colour takes precedence over selection, then the selected colour,
                // otherwise black.
                if (itemId == GroupId) return groupHeaderTextColor;
                if (isSelected) return selectedTextColor;
                return Color.Black;
            }
            set
            {
                if (value == textColor)
                    return;

                textColor = value;
                OnPropertyChanged();
            }
        }

        public Color TextBackgroundColor
        {
            get
            {
                if (itemId == GroupId) return groupHeaderBackgroundColor;
                if (isSelected) return selectedBackgroundColor;

                // Odd positions get light grey (0.95 in each channel) and even positions get
                // white, striping the rows: position 3 is grey and 4 is white. In C#, -3 % 2 is
                // -1, so a negative odd position is white.
                return position % 2 == 1 ? new Color(.95) : Color.White;
            }
            set
            {
                if (value == textBackgroundColor)
                    return;

                textBackgroundColor = value;
                OnPropertyChanged();
            }
        }

        public FontAttributes TextFontAttributes
        {
            get
            {
                // Selection is checked before the header test, so a selected header is italic
                // rather than bold.
                if (isSelected) return FontAttributes.Italic;
                return itemId == GroupId ? FontAttributes.Bold : FontAttributes.None;
            }
            set
            {
                if (value == textFontAttributes)
                    return;

                textFontAttributes = value;
                OnPropertyChanged();
            }
        }

        public TextAlignment TextHorizontalTextAlignment
        {
            // Headers are centred; all other rows are start-aligned.
            get { return itemId == GroupId ? TextAlignment.Center : TextAlignment.Start; }
            set
            {
                if (value == textHorizontalTextAlignment)
                    return;

                textHorizontalTextAlignment = value;
                OnPropertyChanged();
            }
        }

        public bool UseSwitch
        {
            get { return useSwitch; }
            set
            {
                if (value == useSwitch)
                    return;

                useSwitch = value;
                OnPropertyChanged();
            }
        }

        public bool HideInSearch
        {
            get { return hideInSearch; }
            set
            {
                if (value == hideInSearch)
                    return;

                hideInSearch = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name when no name is passed. Because
        /// the method is public, outside code can also raise a notification by giving a name
        /// explicitly.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
