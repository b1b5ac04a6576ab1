using System.ComponentModel;

namespace Domain.Enums
{
    /// <summary>
    /// The Description attributes hold Spanish display labels; Nothing means the task does not
    /// repeat.
    /// </summary>
    public enum TaskRecurrence
    {
        [Description("Diariamente")]
        Daily,
        [Description("Días laborables")]
        WorkDays,
        [Description("Semanalmente")]
        Weekly,
        [Description("Mensualmente")]
        Monthly,
        [Description("Anualmente")]
        Annually,
        [Description("Ninguna")]
        Nothing,
        // Names the UI uses for the same recurrences (the form pieces label the five recurrence ids
        // as in TaskDTO's table).
        [Description("Diariamente")]
        Day = Daily,
        [Description("Semanalmente")]
        Week = Weekly,
        [Description("Mensualmente")]
        Month = Monthly,
        [Description("Anualmente")]
        Year = Annually,
        [Description("Ninguna")]
        None = Nothing,
        [Description("Ninguna")]
        DaysToRepeat = Nothing,
        [Description("Diariamente")]
        SpecificTime = Daily,
        [Description("Semanalmente")]
        TimeSpecificAndJusUntil = Weekly
    }
}
