/*
 * Sends email from the device in two ways: through an email intent handed to a system app chooser,
 * or directly over SMTP with the System.Net.Mail client. The intent path can attach up to four
 * optional pictures. Each picture is written to a fixed-named JPEG file in external storage,
 * shrunk through AndroidHelper.ReducePictureFile, and attached as a file URI. SendEmail reuses the
 * intent path with no pictures. The SMTP path attaches files the caller already has on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Java.IO;
using MobileApp.Droid.Helpers;
using MobileApp.Logic.Platform.Hook;
using Environment = Android.OS.Environment;
using File = Java.IO.File;

namespace MobileApp.Droid.Hook
{
    public class DeviceEmailSendingHook : IDeviceEmailSendingHook
    {
        public event EventHandler<EventArgs> EmailSent;
        public event EventHandler<EventArgs> EmailFailed;
        public event EventHandler<EventArgs> EmailCancelled;

        public void SendEmail(IList<string> recipients, IList<string> recipientsCC,
             IList<string> recipientsBcc, string subject, string htmlMessage)
        {
            // All four pictures are passed as null, so the intent carries an empty attachment
            // list.
            SendEmailAccidentObdavio(recipients, recipientsCC, recipientsBcc, subject, null, null, null, null, htmlMessage);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Managed by OS.")]
        public void SendEmailAccidentObdavio(IList<string> recipients, IList<string> recipientsCC,
             IList<string> recipientsBcc, string subject, byte[] picture1, byte[] picture2, byte[] picture3, byte[] picture4, string htmlMessage)
        {
            // Only the To list is required. The CC and BCC extras are added only when their lists
            // have entries, so an empty list leaves that extra off entirely.
            if (recipients == null) throw new ArgumentNullException(nameof(recipients));
            // ActionSendMultiple is used even when there are no pictures, so ExtraStream can carry
            // a list of URIs.
            var emailIntent = new Intent(Intent.ActionSendMultiple);
            emailIntent.SetType("text/plain");
            emailIntent.PutExtra(Intent.ExtraEmail, recipients.ToArray());
            if (recipientsCC != null && recipientsCC.Count > 0)
                emailIntent.PutExtra(Intent.ExtraCc, recipientsCC.ToArray());
            if (recipientsBcc != null && recipientsBcc.Count > 0)
                emailIntent.PutExtra(Intent.ExtraBcc, recipientsBcc.ToArray());
            // The HTML is converted to styled text because the intent type is plain text, so mail
            // apps receive formatting rather than raw tags.
            emailIntent.PutExtra(Intent.ExtraText, Html.FromHtml(htmlMessage));
            emailIntent.PutExtra(Intent.ExtraSubject, subject);
            // Attachments are collected in a fixed order, picture1 to picture4, skipping nulls, so
            // the chooser receives between 0 and 4 URIs.
            IList<IParcelable> uris = new List<IParcelable>();
            if (picture1 != null)
            {
                // Each picture slot has its own fixed file name, so sending again replaces the
                // file from the previous send.
                using (File f = WriteContentToTempFile(picture1, "LieuAccident"))
                {
                    uris.Add(Android.Net.Uri.FromFile(f));
                }
            }
            if (picture2 != null)
            {
                using (File f = WriteContentToTempFile(picture2, "VotreVehicule"))
                {
                    uris.Add(Android.Net.Uri.FromFile(f));
                }
            }

            if (picture3 != null)
            {
                using (File f = WriteContentToTempFile(picture3, "VehiculeTiers"))
                {
                    uris.Add(Android.Net.Uri.FromFile(f));
                }
            }
            if (picture4 != null)
            {
                using (File f = WriteContentToTempFile(picture4, "PlaqueImmatriculation"))
                {
                    uris.Add(Android.Net.Uri.FromFile(f));
                }
            }

            emailIntent.PutParcelableArrayListExtra(Intent.ExtraStream, uris);
            // CreateChooser with an empty title lets the user pick the mail app. The call returns
            // at once, without waiting for the mail to be sent or cancelled.
            MainActivity.Instance.StartActivity(Intent.CreateChooser(emailIntent, string.Empty));
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Returned to caller.")]
        static File WriteContentToTempFile(byte[] content, string subpath)
        {
            // The file sits directly under the external storage root as the name plus ".jpg"; for
            // example, picture1 goes to LieuAccident.jpg. Any existing file of that name is
            // deleted first.
            File path = new File(Android.OS.Environment.ExternalStorageDirectory, subpath + ".jpg");
            if (path.Exists())
            {
                path.Delete();
            }
            try
            {
                using (var os = new FileOutputStream(path.Path))
                {
                    os.Write(content);
                }
                // The written file is passed to AndroidHelper.ReducePictureFile with 1600 and 1600
                // before its handle is returned.
                AndroidHelper.ReducePictureFile(path.ToString(), 1600, 1600);
                return path;
            }
            catch (Java.IO.IOException)
            {
                // A Java write failure returns null instead of throwing, and the caller receives
                // that null.
                return null;
            }
        }

        public void SendDirectEmailWithPictures(string emailHostname, string emailUsername, string emailPassword,
            string from, string to, string subject, string body, IList<string> pictureFiles)
        {
            MailMessage message = new MailMessage();
            var toMailAdresses = to.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var toMailAdress in toMailAdresses)
            {
                message.To.Add(toMailAdress);  //adding multiple TO Email Id
            }

            // The sender address also serves as its own display name.
            message.From = new MailAddress(from, from);
            message.Subject = subject;
            message.Body = body;
            message.IsBodyHtml = true;

            //adding multiple file attachment
            for (int i = 0; i < pictureFiles.Count; i++)
            {
                // Each entry in pictureFiles is a file path, attached with Base64 transfer
                // encoding. The list itself must not be null, since Count is read directly.
                Attachment attachment = new Attachment(pictureFiles[i]);
                attachment.TransferEncoding = System.Net.Mime.TransferEncoding.Base64;
                message.Attachments.Add(attachment);
            }

            // The client uses port 587 with EnableSsl and the given credentials. Send blocks until
            // the server accepts the message or an exception is thrown.
            SmtpClient smtp = new SmtpClient(emailHostname);
            smtp.Port = 587;
            smtp.Credentials = new NetworkCredential(emailUsername, emailPassword);
            smtp.EnableSsl = true;
            smtp.Send(message);
        }



    }
}
