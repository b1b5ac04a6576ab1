/*
 * Calendar entry built from content fields: a null or empty title or description becomes an empty
 * string, a missing parsed start falls back to the current local time, and a missing parsed end
 * leaves DateEnd at DateTime's default. The date container must not be null, since it is
 * dereferenced.
 */
using MobileApp.Common.ApiContainer;

namespace MobileApp.Common.Models;

public class CalendarEvent
{
    public string? Id { get; set; }
    public string? Title { get; set; }
    public string? Description { get; set; }
    public DateTime Date { get; set; }
    public DateTime DateEnd { get; set; }

    public CalendarEvent(string id, string contentTitle, string contentDescription, DataContentDate contentDate)
    {
        Id = id;
        Title = string.Empty;
        Description = string.Empty;
        Date = DateTime.Now;
        if (!string.IsNullOrEmpty(contentTitle))
        {
            Title = contentTitle;
        }

        if (!string.IsNullOrEmpty(contentDescription))
        {
            Description = contentDescription;
        }

        if (contentDate.ValueDateTimeParsed != null)
        {
            Date = contentDate.ValueDateTimeParsed.Value;
        }

        if (contentDate.ValueEndDateTimeParsed != null)
        {
            DateEnd = contentDate.ValueEndDateTimeParsed.Value;
        }
    }
}
