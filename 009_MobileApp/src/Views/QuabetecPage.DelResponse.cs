/*
 * Defines a private nested type inside the page that holds a status, a message and an untyped data
 * value.
 */
using static MobileApp.Entity;
using MobileApp.Models;
using MobileApp.ViewModels;
using Newtonsoft.Json;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Views
{
    public partial class QuabetecPage : ContentPage
    {
        [Serializable]
        private class DelResponse
        {
            public string Status { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// Typed as object, so callers must cast or inspect it before use.
            /// </summary>
            public object Data { get; set; }
        }
    }
}
