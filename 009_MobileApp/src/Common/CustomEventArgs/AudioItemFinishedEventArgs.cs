/*
 * Event arguments carrying the AudioItem given at construction; Item remains settable afterwards.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Common.CustomEventArgs;

namespace MobileApp.Common.CustomEventArgs;

public class AudioItemFinishedEventArgs : EventArgs
{
    public AudioItemFinishedEventArgs(AudioItem item)
    {
        Item = item;
    }

    public AudioItem Item { get; set; }

}
