/*
 * Event data holding one ImageItem, set in the constructor and read-only afterward.
 */
using System;
using MobileApp.Common.ApiContainer;

namespace MobileApp.Common.Helper
{
    public class ImageItemEventArgs : EventArgs
    {
        public ImageItemEventArgs(ImageItem value)
        {
            Value = value;
        }

        public ImageItem Value { get; private set; }
    }
}
