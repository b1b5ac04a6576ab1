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
        Nothing
    }
}
