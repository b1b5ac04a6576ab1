/*
 * Form submission payload: application and device identity, the target element, language, receiver
 * and sender contact details, theme, message, optional picture content and an optional position.
 */
namespace MobileApp.Common.ApiContainer
{
    using System;

    public class SendFormRequest
    {
        public int ApplicationId { get; set; }

        public double ApplicationVersion { get; set; }

        public string DeviceName { get; set; }

        public int DeviceType { get; set; }

        public string DeviceKind { get; set; }

        public string DeviceId { get; set; }

        public int ElementId { get; set; }

        public string Language { get; set; }

        public string ReceiverEmail { get; set; }

        public string SenderFirstName { get; set; }

        public string SenderLastName { get; set; }

        public string SenderPhone { get; set; }

        public string SenderEmail { get; set; }

        public string Theme { get; set; }

        public string Message { get; set; }

        public string PictureContent { get; set; }

        /// <summary>
        /// Nullable, so a form sent without a position leaves Latitude and Longitude null rather
        /// than zero.
        /// </summary>
        public decimal? Latitude { get; set; }

        public decimal? Longitude { get; set; }

        public string Location { get; set; }
    }
}
