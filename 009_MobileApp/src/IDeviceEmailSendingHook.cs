/*
 * Device hook for email: one method composes a mail with recipients, copies and an HTML body,
 * another adds four picture byte arrays, and a third sends directly through a given host with
 * login details and picture file paths. The outcome is reported through three events for sent,
 * failed and cancelled.
 */
namespace MobileApp
{
    using System;
    using System.Collections.Generic;

    public interface IDeviceEmailSendingHook
    {
        void SendEmail(IList<string> recipients, IList<string> recipientsCC, IList<string> recipientsBcc, string subject, string htmlMessage);
        void SendEmailAccidentObdavio(IList<string> recipients, IList<string> recipientsCC, IList<string> recipientsBcc, string subject, byte[] picture1, byte[] picture2, byte[] picture3, byte[] picture4, string htmlMessage);

        /// <summary>
        /// The three events use plain EventArgs, so they report only the outcome and carry no
        /// details.
        /// </summary>
        event EventHandler<EventArgs> EmailSent;

        event EventHandler<EventArgs> EmailFailed;

        event EventHandler<EventArgs> EmailCancelled;

        void SendDirectEmailWithPictures(string emailHostname, string emailUsername, string emailPassword, string from, string to, string subject, string body, IList<string> pictureFiles);
    }
}
