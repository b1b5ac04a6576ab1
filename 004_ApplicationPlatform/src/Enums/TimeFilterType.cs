/*
 * Time filter choices, each carrying a Spanish display text in a DescriptionAttribute.
 */
using System.ComponentModel;

namespace Application.Platform.Enums
{
    public enum TimeFilterType
    {
        [Description("Todas")]
        All = 0,

        [Description("Última semana")]
        LastWeek = 1,

        [Description("Último mes")]
        LastMonth = 2,

        [Description("Próxima semana")]
        NextWeek = 3,

        [Description("Próximo mes")]
        NextMonth = 4,

        [Description("Personalizado")]
        Personalized = 5,

        // Names the UI uses for the same filters.
        [Description("Todas")]
        None = All,
        /// <summary>
        /// Each alias shares its target's number and repeats its target's Description, so a text
        /// lookup through Enum.ToString, which may return either name for a shared value, still
        /// yields the same label; keep the two equal when editing.
        /// </summary>
        [Description("Todas")]
        Past = All,
        [Description("Última semana")]
        ThisWeek = LastWeek,
        [Description("Último mes")]
        ThisMonth = LastMonth,
        [Description("Personalizado")]
        Other = Personalized,
        [Description("Personalizado")]
        Custom = Personalized
    }
}
