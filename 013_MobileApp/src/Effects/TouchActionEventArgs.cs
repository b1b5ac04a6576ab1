/*
 * Event data for one touch action: the pointer id, the action type, its location and whether the
 * pointer is still in contact. Only the constructor sets the values.
 */
using System;
using Xamarin.Forms;

namespace MobileApp.Effects
{
    public class TouchActionEventArgs : EventArgs
    {
        public TouchActionEventArgs(long id, TouchActionType type, Point location, bool isInContact)
        {
            Id = id;
            Type = type;
            Location = location;
            IsInContact = isInContact;
        }

        public long Id { private set; get; }

        public TouchActionType Type { private set; get; }

        public Point Location { private set; get; }

        public bool IsInContact { private set; get; }
    }
}
