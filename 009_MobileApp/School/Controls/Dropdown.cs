using System;
using Xamarin.Forms;

namespace MobileApp
{
    /// <summary>
    /// The page switcher of the diary header: a picker of page names that raises ItemSelected with
    /// the chosen position (on Android a spinner draws it, 010 DropdownRenderer).
    /// </summary>
    public class Dropdown : Picker
    {
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public Dropdown()
        {
            SelectedIndexChanged += (s, e) => OnItemSelected(SelectedIndex);
        }

        public void OnItemSelected(int pos)
        {
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs { SelectedIndex = pos });
        }
    }
}
