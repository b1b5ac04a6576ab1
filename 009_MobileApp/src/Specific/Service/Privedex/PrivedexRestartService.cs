/*
 * Declares plain data holders with no behavior. A photo element carries coordinates, a name, raw
 * bytes and an image source. A set of string constants names messages, and an email attachment
 * carries a file name, string content and a media type.
 */
using Xamarin.Forms;
using Plugin.Settings.Abstractions;

using MobileApp.Common.ApiContainer;

using Newtonsoft.Json;
using System.Net.Mail;
using MobileApp.Helpers;
using MobileApp.Specific.Resources;
using MobileApp.Ui.Container;
using Xamarin.Essentials;

namespace MobileApp.Specific.Service.Privedex
{
    public class PhotoImageElement
    {
        public double[] Coordinates { get; set; }
        public string ImageName { get; set; }
        public byte[] ImageBytes { get; set; }
        public ImageSource ImageSource { get; set; }
    }

    public class Message
    {
        /// <summary>
        /// Each constant's value is identical to its own name, so the constants and any literal
        /// copies of the names stay interchangeable.
        /// </summary>
        public const string OpenPhotoMessage = "OpenPhotoMessage";
        public const string OpenCameraMessage = "OpenCameraMessage";
        public const string OpenDetectedSituationMessage = "OpenDetectedSituationMessage";

        public const string SendEmailMessage = "SendEmailMessage";
        public const string OpenAgreementMessage = "OpenAgreementMessage";
    }

    public class EmailAttachment
    {
        public string FileName { get; set; }
        /// <summary>
        /// Content is held as a string, not as bytes; any encoding of binary data has to happen
        /// before it is stored here.
        /// </summary>
        public string Content { get; set; }
        public string MediaType { get; set; }
    }
}
