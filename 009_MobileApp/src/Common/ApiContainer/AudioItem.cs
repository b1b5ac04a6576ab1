/*
 * Pairs an audio file name with its playing duration.
 */
using System;

namespace MobileApp.Common.ApiContainer
{
    public class AudioItem
    {
        public string Filename { get; set; }

        public TimeSpan Duration { get; set; }
    }
}
