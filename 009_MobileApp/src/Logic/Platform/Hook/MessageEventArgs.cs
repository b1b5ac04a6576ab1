/*
 * Event data for an incoming message whose text, news id and options are fixed at construction.
 * FromAppStart is the only writable property and starts as false.
 */
using System;

namespace MobileApp.Logic.Platform.Hook
{
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string message, string newsId, string options)
        {
            Message = message;
            NewsId = newsId;
            Options = options;
        }

        public string Message { get; private set; }

        public string NewsId { get; private set; }

        public string Options { get; private set; }

        public bool FromAppStart { get; set; }
    }
}
