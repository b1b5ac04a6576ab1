using System;
using System.IO;
using System.Text;

namespace Telmerix.Hooks
{
    /// <summary>
    /// The device's calendar on a machine, for both generations' DeviceHook: each event an iCalendar file under
    /// calendar/ in the data folder.
    /// </summary>
    public static class CalendarFile
    {
        public static void Write(string folder, string title, string description, DateTime start, DateTime end)
        {
            var ics = new StringBuilder()
                .AppendLine("BEGIN:VCALENDAR").AppendLine("VERSION:2.0").AppendLine("BEGIN:VEVENT")
                .AppendLine("UID:" + Guid.NewGuid())
                .AppendLine("DTSTART:" + start.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'"))
                .AppendLine("DTEND:" + end.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'"))
                .AppendLine("SUMMARY:" + title)
                .AppendLine("DESCRIPTION:" + (description ?? string.Empty).Replace("\n", "\\n"))
                .AppendLine("END:VEVENT").AppendLine("END:VCALENDAR");
            Directory.CreateDirectory(Path.Combine(folder, "calendar"));
            File.WriteAllText(Path.Combine(folder, "calendar", Guid.NewGuid().ToString("N") + ".ics"), ics.ToString());
        }
    }
}
