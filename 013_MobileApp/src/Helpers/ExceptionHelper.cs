/*
 * Reports errors to App Center Crashes, either as a caught exception or as a message wrapped in a
 * new Exception.
 */
using System;
using Microsoft.AppCenter.Crashes;

namespace MobileApp.Helpers
{
    public class ExceptionHelper
    {
        public static void Handle(Exception ex, string msg = null)
        {
            Crashes.TrackError(ex);
        }

        public static void Handle(string msg)
        {
            Crashes.TrackError(new Exception(msg));
        }
    }
}
