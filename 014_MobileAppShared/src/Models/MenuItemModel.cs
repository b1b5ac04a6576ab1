/*
 * Describes one menu entry: text, image, and either a page type to navigate to or an action to
 * run. Optional delegates decide its enabled state, visibility and text; Refresh evaluates
 * whichever are set. Colours come from Settings.Colours on each read.
 */
using System;
using MobileApp.Shared.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Shared.Models
{
    public class MenuItemModel : BindableObject
    {
        public MenuItemModel()
        {
        }

        // === Public Members

        public string ListViewText { get; set; }
        public string ImageSource { get; set; }
        public Type NavigationPage { get; set; } // A Type representing a page that inherits from Page
        public object NavigationPageConstructorArg { get; set; } // A single parameter (usually a Model) that must be passed to the constructor of the NavigationPage during construction
        public Action CommandAction { get; set; }

        public bool Enabled { get; private set; } = true;
        public bool Visible { get; private set; } = true;
        
        /// <summary>
        /// Disabled items are gray. Enabled items use SecondaryText when Settings.IsCYVETO is set
        /// and PrimaryText otherwise.
        /// </summary>
        public Color TextColor { get { return Enabled ? (Settings.IsCYVETO ? Settings.Colours.SecondaryText.ToColor() : Settings.Colours.PrimaryText.ToColor()) : Color.Gray; } }
        public Color SeparatorColor { get { return Settings.Colours.SecondaryText.ToColor(); } }

        public Func<Boolean> IsVisibleCommand { get; set; }
        public Func<Boolean> IsEnabledCommand { get; set; }

        public Func<String> TextCommand { get; set; }

        /// <summary>
        /// An unset delegate leaves its value alone, so Enabled and Visible stay true unless a
        /// delegate says otherwise. Only TextColor and ListViewText raise change notifications
        /// here.
        /// </summary>
        public void Refresh()
        {
            // === EnabledCommand
            if(IsEnabledCommand != null)
            {
                Enabled = IsEnabledCommand();
                OnPropertyChanged(nameof(TextColor));
            }

            // === VisibleCommand
            if (IsVisibleCommand != null)
            {
                Visible = IsVisibleCommand();
            }

            // === Text Command
            if (TextCommand != null)
            {
                ListViewText = TextCommand();
                OnPropertyChanged(nameof(ListViewText));
            }
        }
    }
}
