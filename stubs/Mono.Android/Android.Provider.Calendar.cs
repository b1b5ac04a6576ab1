// Stand-in for Mono.Android's CalendarContract and the stand-in device's calendar provider: one local calendar
// (id 1) and the events inserted into it, kept in memory; a query filters rows with a selection made of
// "column = ?", "column = value" and "column != value" terms joined by AND.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;

namespace Android.Provider
{
    public static class CalendarContract
    {
        public const string Authority = "com.android.calendar";

        static readonly Dictionary<string, List<Dictionary<string, object>>> tables = new Dictionary<string, List<Dictionary<string, object>>>
        {
            ["calendars"] = new List<Dictionary<string, object>> { new Dictionary<string, object> { ["_id"] = 1L, ["name"] = "Local", ["deleted"] = 0 } },
            ["events"] = new List<Dictionary<string, object>>(),
        };

        public static class Calendars
        {
            public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://" + Authority + "/calendars");

            public static class InterfaceConsts
            {
                public const string Id = "_id";
            }
        }

        public static class Events
        {
            public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://" + Authority + "/events");

            public static class InterfaceConsts
            {
                public const string Id = "_id";
                public const string Title = "title";
                public const string Description = "description";
                public const string Dtstart = "dtstart";
                public const string Dtend = "dtend";
                public const string EventTimezone = "eventTimezone";
                public const string EventEndTimezone = "eventEndTimezone";
                public const string CalendarId = "calendar_id";
            }
        }

        static List<Dictionary<string, object>> Table(Android.Net.Uri uri)
            => tables.TryGetValue(uri.Path.Trim('/').Split('/')[0], out var table) ? table : throw new Java.Lang.IllegalArgumentException("Unknown URL " + uri);

        /// <summary>
        /// Any values are accepted, whereas the real calendar provider rejects an event without a
        /// calendar id, start time or time zone.
        /// </summary>
        internal static Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            var table = Table(uri);
            lock (tables)
            {
                var id = table.Count == 0 ? 1L : table.Max(r => Convert.ToInt64(r["_id"])) + 1;
                var row = new Dictionary<string, object>(values.Values) { ["_id"] = id, ["deleted"] = 0 };
                table.Add(row);
                return Android.Net.Uri.Parse(uri + "/" + id);
            }
        }

        internal static Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs)
        {
            var table = Table(uri);
            var terms = string.IsNullOrWhiteSpace(selection) ? new string[0] : selection.Split(new[] { " AND " }, StringSplitOptions.RemoveEmptyEntries);
            var argument = 0;
            var conditions = terms.Select(term =>
            {
                var not = term.Contains("!=");
                var parts = term.Split(new[] { not ? "!=" : "=" }, 2, StringSplitOptions.None);
                var value = parts[1].Trim() == "?" ? selectionArgs[argument++] : parts[1].Trim();
                return (column: parts[0].Trim(), value, not);
            }).ToList();
            lock (tables)
            {
                // A row without the column compares as null, so "column != value" keeps it, unlike
                // SQL, where a comparison with NULL is never true.
                var rows = table.Where(row => conditions.All(c => string.Equals(row.TryGetValue(c.column, out var v) ? Convert.ToString(v, CultureInfo.InvariantCulture) : null, c.value) != c.not))
                    .Select(row => projection == null ? new Dictionary<string, object>(row) : projection.ToDictionary(p => p, p => row.TryGetValue(p, out var v) ? v : null))
                    .ToList();
                return new Android.Database.ListCursor(rows);
            }
        }
    }
}
