/*
 * Payload types for notifications and forms. NotificationsForApplicationResponse returns the sent
 * notifications and the receipts, each receipt holding translated text. SendFormRequest carries
 * device, sender and message details for a form, and SendFormResponse adds nothing beyond the base
 * warning and error lists. Translated text is held in TranslationContainer, with one string per
 * language key.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MobileApp.DataObjects.Helper
{
    /// <summary>
    /// Both lists start empty, so a response missing "not" or "rec" gives empty lists.
    /// </summary>
    public class NotificationsForApplicationResponse : ResponseBase
    {
        [JsonProperty("not")]
        public IList<SentNotification> Notifications { get; set; } = new List<SentNotification>();

        /// <summary>
        /// Key "rec" appears here for the receipt list and again inside ReceiptForNotification for
        /// the translated text, at different levels of the JSON.
        /// </summary>
        [JsonProperty("rec")]
        public IList<ReceiptForNotification> ReceiptsForNotification { get; set; } = new List<ReceiptForNotification>();
    }

    /// <summary>
    /// Pairs a receipt id with its translated texts.
    /// </summary>
    public class ReceiptForNotification
    {
        [JsonProperty("id")]
        public int NotificationReceiptId { get; set; }

        /// <summary>
        /// Starts as an empty container, so its language fields are null until filled, but the
        /// container itself is not.
        /// </summary>
        [JsonProperty("rec")]
        public TranslationContainer Receipts { get; set; } = new TranslationContainer();
    }

    /// <summary>
    /// Form submission data sent as a request; every field is optional on the C# side except the
    /// numeric ids, version and device type, which default to 0.
    /// </summary>
    public class SendFormRequest : RequestBase
    {
        [JsonProperty("aid")]
        public int ApplicationId { get; set; }

        /// <summary>
        /// Application version is a double here.
        /// </summary>
        [JsonProperty("av")]
        public double ApplicationVersion { get; set; }

        [JsonProperty("dt")]
        public int DeviceType { get; set; }

        [JsonProperty("did")]
        public string DeviceId { get; set; }

        [JsonProperty("dn")]
        public string DeviceName { get; set; }

        [JsonProperty("eid")]
        public int ElementId { get; set; }

        [JsonProperty("l")]
        public string Language { get; set; }

        [JsonProperty("re")]
        public string ReceiverEmail { get; set; }

        [JsonProperty("sfn")]
        public string SenderFirstName { get; set; }

        [JsonProperty("sln")]
        public string SenderLastName { get; set; }

        [JsonProperty("sp")]
        public string SenderPhone { get; set; }

        [JsonProperty("se")]
        public string SenderEmail { get; set; }

        [JsonProperty("t")]
        public string Theme { get; set; }

        [JsonProperty("m")]
        public string Message { get; set; }

        [JsonProperty("pc")]
        public string PictureContent { get; set; }

        /// <summary>
        /// Latitude and longitude are nullable decimals, unlike the double coordinates in
        /// MapRoutePoint, so a form can be sent without a position.
        /// </summary>
        [JsonProperty("lt")]
        public decimal? Latitude { get; set; }

        [JsonProperty("lg")]
        public decimal? Longitude { get; set; }

        [JsonProperty("loc")]
        public string Location { get; set; }
    }

    /// <summary>
    /// Adds no fields; a result is read only through the inherited Warnings and Errors.
    /// </summary>
    public class SendFormResponse : ResponseBase
    {
    }

    /// <summary>
    /// One sent notification, with its id, date, optional receipt id, push API id strings, filters,
    /// type, options and translated message and body.
    /// </summary>
    public class SentNotification
    {
        [JsonProperty("id")]
        public int NotificationId { get; set; }

        /// <summary>
        /// Not nullable, so a missing "date" key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("date")]
        public DateTime NotificationDate { get; set; }

        /// <summary>
        /// Nullable, so a notification can have no receipt id.
        /// </summary>
        [JsonProperty("recid")]
        public int? NotificationReceiptId { get; set; }

        /// <summary>
        /// The push API ids for push, email and SMS are each held in a single string.
        /// </summary>
        [JsonProperty("panid")]
        public string PushApiNotificationIds { get; set; }

        [JsonProperty("panemid")]
        public string PushApiNotificationEmailIds { get; set; }

        [JsonProperty("pansmsid")]
        public string PushApiNotificationSmsIds { get; set; }

        /// <summary>
        /// The role, language and device type filters are strings, each null when its key is
        /// missing.
        /// </summary>
        [JsonProperty("rolef")]
        public string RoleFilter { get; set; }

        [JsonProperty("nottyp")]
        public int NotificationType { get; set; }

        /// <summary>
        /// Message and body start as empty containers, so their fields can be read without a null
        /// check on the container.
        /// </summary>
        [JsonProperty("msg")]
        public TranslationContainer Message { get; set; } = new TranslationContainer();

        [JsonProperty("body")]
        public TranslationContainer Body { get; set; } = new TranslationContainer();

        [JsonProperty("opts")]
        public string Options { get; set; }

        [JsonProperty("lang")]
        public string LangFilter { get; set; }

        [JsonProperty("devt")]
        public string DeviceTypeFilter { get; set; }
    }

    /// <summary>
    /// Holds one text per language under the keys "fr", "de", "it", "en" and "pt"; any language
    /// missing from the JSON stays null.
    /// </summary>
    public class TranslationContainer
    {
        [JsonProperty("fr")]
        public string FrenchCH { get; set; }

        [JsonProperty("de")]
        public string GermanCH { get; set; }

        [JsonProperty("it")]
        public string ItalianCH { get; set; }

        [JsonProperty("en")]
        public string EnglishUS { get; set; }

        [JsonProperty("pt")]
        public string PortuguesePT { get; set; }
    }
}
