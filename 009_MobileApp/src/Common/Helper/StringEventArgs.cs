/*
 * Event data holding one string value, fixed at construction.
 */
using System;

namespace MobileApp.Common.Helper
{
    public class StringEventArgs : EventArgs
    {
        public StringEventArgs(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}
