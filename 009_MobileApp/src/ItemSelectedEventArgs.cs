/*
 * Event arguments that carry one integer, SelectedIndex.
 */
using System;

namespace MobileApp
{ 
    public class ItemSelectedEventArgs : EventArgs
    {
        public int SelectedIndex { get; set; }
    }
}
