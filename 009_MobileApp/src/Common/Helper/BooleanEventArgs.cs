/*
 * Event data holding one boolean value, fixed at construction.
 */
using System;

namespace MobileApp.Common.Helper
{
    public class BooleanEventArgs : EventArgs
    {
        public BooleanEventArgs(bool value)
        {
            Value = value;
        }

        public bool Value { get; private set; }
    }
}
