// Stands in for Xamarin.Essentials 1.8.1 Browser, Launcher, Share, Email, PhoneDialer and Flashlight: the
// console device has no other apps, so what would open in one (the browser, the share sheet, the e-mail
// composer, the dialer) or light up is printed on its screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        /// <summary>
        /// Only SystemPreferred exists here; the real enum also has External.
        /// </summary>
        SystemPreferred = 0
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(new Uri(uri), launchMode);

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            StandIn.Print($"[browser] {uri.AbsoluteUri}");
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            StandIn.Print($"[launcher] {uri.AbsoluteUri}");
            return Task.CompletedTask;
        }
    }

    public abstract class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public string Text { get; set; }

        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            if (string.IsNullOrEmpty(request.Text) && string.IsNullOrEmpty(request.Uri))
                throw new ArgumentException("Both the text and uri are invalid. Make sure to include at least one of them in the request.");
            StandIn.Print($"[share] {request.Title}: {string.Join(" ", new[] { request.Text, request.Uri }.Where(s => !string.IsNullOrEmpty(s)))}");
            return Task.CompletedTask;
        }
    }

    public enum EmailBodyFormat
    {
        PlainText = 0,
        Html = 1
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public EmailBodyFormat BodyFormat { get; set; }

        public List<string> To { get; set; } = new List<string>();

        public List<string> Cc { get; set; } = new List<string>();

        public List<string> Bcc { get; set; } = new List<string>();

        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public class EmailAttachment : FileBase
    {
        public EmailAttachment(string fullPath)
            : base(fullPath)
        {
        }
    }

    public static class Email
    {
        // Opens the composer filled in; the user sends it from there.
        public static Task ComposeAsync(EmailMessage message)
        {
            static string List(List<string> addresses) => string.Join(", ", addresses ?? new List<string>());
            foreach (var attachment in message?.Attachments ?? new List<EmailAttachment>())
                if (!File.Exists(attachment.FullPath))
                    throw new FileNotFoundException("The attachment does not exist.", attachment.FullPath);
            StandIn.Print($"[email] to: {List(message?.To)}; cc: {List(message?.Cc)}; bcc: {List(message?.Bcc)}");
            StandIn.Print($"[email] subject: {message?.Subject}");
            StandIn.Print($"[email] body ({message?.BodyFormat ?? EmailBodyFormat.PlainText}): {message?.Body}");
            foreach (var attachment in message?.Attachments ?? new List<EmailAttachment>())
                StandIn.Print($"[email] attachment: {attachment.FullPath}");
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            StandIn.Print($"[dialer] {number}");
        }
    }

    public static class Flashlight
    {
        /// <summary>
        /// Turns on without the Flashlight permission check the real one makes on Android, and
        /// never throws FeatureNotSupportedException.
        /// </summary>
        public static Task TurnOnAsync()
        {
            StandIn.Print("[flashlight] on");
            return Task.CompletedTask;
        }

        public static Task TurnOffAsync()
        {
            StandIn.Print("[flashlight] off");
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Only the parameterless constructor exists here; the real exception also takes a message and
    /// an inner exception.
    /// </summary>
    public class FeatureNotSupportedException : NotSupportedException
    {
    }
}
