// Stands in for Xamarin.Essentials 1.8.1 FilePicker, MediaPicker and Contacts: the picker is a dialog on the
// console device's screen, answered with file paths or a contact typed as "Given Family; phone; e-mail".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Each pick here is a typed answer to StandIn.Ask rather than the platform picker UI that
    /// Xamarin.Essentials opens. FilePicker splits that answer into trimmed paths and gives
    /// FileResults only when every path names an existing file. MediaPicker hands both its gallery
    /// and camera calls to FilePicker, so a photo is always an existing file. Contacts turns one
    /// typed line into a Contact: a part containing '@' becomes an e-mail, and any other part
    /// becomes a phone.
    /// </summary>
    public abstract class FileBase
    {
        internal FileBase(string fullPath)
        {
            if (string.IsNullOrWhiteSpace(fullPath))
                throw new ArgumentNullException(nameof(fullPath));
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath)
            : base(fullPath)
        {
        }
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }

        public FilePickerFileType FileTypes { get; set; }
    }

    public class FilePickerFileType
    {
        readonly IDictionary<DevicePlatform, IEnumerable<string>> fileTypes;

        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes) => this.fileTypes = fileTypes;

        internal IEnumerable<string> Value => fileTypes != null && fileTypes.TryGetValue(DeviceInfo.Platform, out var types) ? types : Enumerable.Empty<string>();
    }

    public static class FilePicker
    {
        public static async Task<FileResult> PickAsync(PickOptions options = null) => (await Pick(options, false))?.FirstOrDefault();

        public static Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null) => Pick(options, true);

        // The answer is a path, or paths separated by ';' when several may be picked; nothing picked, or a path that
        // names no file: null, as a cancelled pick.
        static async Task<IEnumerable<FileResult>> Pick(PickOptions options, bool multiple)
        {
            var types = string.Join(", ", options?.FileTypes?.Value ?? Enumerable.Empty<string>());
            var answer = await StandIn.Ask(options?.PickerTitle ?? "Pick a file",
                (multiple ? "Type the paths of the files, separated by ';'" : "Type the path of the file") + (types.Length > 0 ? $" ({types})" : ""),
                Array.Empty<string>());
            var paths = (answer ?? "").Split(';').Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
            if (paths.Count == 0 || paths.Any(p => !File.Exists(p)))
                return null;
            return paths.Select(p => new FileResult(Path.GetFullPath(p))).ToList();
        }
    }

    public class MediaPickerOptions
    {
    }

    // The gallery and the camera of the console device: the photo is an image file whose path is typed.
    public static class MediaPicker
    {
        public static async Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) =>
            await FilePicker.PickAsync(new PickOptions { PickerTitle = "Pick a photo" });

        public static async Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) =>
            await FilePicker.PickAsync(new PickOptions { PickerTitle = "Take a photo (the path of an image file)" });
    }

    public class ContactPhone
    {
        public ContactPhone(string phoneNumber) => PhoneNumber = phoneNumber;

        public string PhoneNumber { get; }

        public override string ToString() => PhoneNumber;
    }

    public class ContactEmail
    {
        public ContactEmail(string emailAddress) => EmailAddress = emailAddress;

        public string EmailAddress { get; }

        public override string ToString() => EmailAddress;
    }

    public class Contact
    {
        public string GivenName { get; set; }

        public string FamilyName { get; set; }

        public List<ContactPhone> Phones { get; set; } = new List<ContactPhone>();

        public List<ContactEmail> Emails { get; set; } = new List<ContactEmail>();

        public override string ToString() => $"{GivenName} {FamilyName}".Trim();
    }

    public static class Contacts
    {
        // The contact is typed as "Given Family; phone; e-mail" (parts after the name may be left out).
        public static async Task<Contact> PickContactAsync()
        {
            var answer = await StandIn.Ask("Pick a contact", "Type the contact as: Given Family; phone; e-mail", Array.Empty<string>());
            if (string.IsNullOrWhiteSpace(answer))
                return null;
            var parts = answer.Split(';').Select(p => p.Trim()).ToArray();
            var names = parts[0].Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var contact = new Contact { GivenName = names.ElementAtOrDefault(0), FamilyName = names.ElementAtOrDefault(1) };
            foreach (var part in parts.Skip(1).Where(p => p.Length > 0))
            {
                if (part.Contains('@'))
                    contact.Emails.Add(new ContactEmail(part));
                else
                    contact.Phones.Add(new ContactPhone(part));
            }
            return contact;
        }
    }
}
