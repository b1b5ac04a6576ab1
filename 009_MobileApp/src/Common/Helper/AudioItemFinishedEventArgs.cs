/*
 * Event data carrying the AudioItem an audio-finished event refers to.
 */
using System;
using MobileApp.Common.ApiContainer;

namespace MobileApp.Common.Helper
{
    public class AudioItemFinishedEventArgs : EventArgs
    {
        public AudioItemFinishedEventArgs(AudioItem item)
        {
            Item = item;
        }

        public AudioItem Item { get; set; }
    }
}
