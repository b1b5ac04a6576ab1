/*
 * Event data holding the integer position of an image touch, fixed at construction.
 */
using System;

namespace MobileApp.Common.Helper
{
    public class ImageTouchEventArgs : EventArgs
    {
        public ImageTouchEventArgs(int position)
        {
            Position = position;
        }

        public int Position { get; private set; }
    }
}
