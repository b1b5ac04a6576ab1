/*
 * Event data for picked media. Each constructor fills only one of the single-picture bytes or the
 * picture list, leaving the other null. Rotation and the ShowPicture and Cancel flags stay
 * writable after construction.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.Logic.Platform.Hook
{
    public class MediaPickerEventArgs : EventArgs
    {
        public MediaPickerEventArgs(byte[] content)
        {
            PictureBytes = content;
        } 

        public MediaPickerEventArgs(IList<byte[]> contents)
        {
            PicturesBytes = contents;
        }

        public byte[] PictureBytes { get; private set; }

        public IList<byte[]> PicturesBytes { get; private set; }

        public int Rotation { get; set; }

        public bool ShowPicture { get; set; }

        public bool Cancel { get; set; }
    }
}
