/*
 * Event data holding one Uri value, fixed at construction.
 */
using System;

namespace MobileApp.Common.Helper
{
    public class UriEventArgs : EventArgs
    {
        public UriEventArgs(Uri value)
        {
            Value = value;
        }

        public Uri Value { get; private set; }
    }
}
