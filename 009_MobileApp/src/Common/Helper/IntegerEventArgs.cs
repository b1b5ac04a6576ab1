/*
 * Event data holding one integer value, fixed at construction.
 */
using System;

namespace MobileApp.Common.Helper
{
    public class IntegerEventArgs : EventArgs
    {
        public IntegerEventArgs(int value)
        {
            Value = value;
        }

        public int Value { get; private set; }
    }
}
