/*
 * Holds the definition of one action button and the response that returns a set of them.
 * ActionButtonResponse pairs the ResponseMessage inherited from Response with the buttons in
 * Result. Neither type has logic: every member is an auto-property that keeps its type's default
 * until set.
 */
using System.Collections.Generic;
using ValtaTra.Engage.Portable.Enums;

namespace ValtaTra.Engage.Models
{
    /// <summary>
    /// Gets a long Id from BaseEntity; the condition, options and SQL procedure members are plain
    /// strings that nothing here checks or evaluates.
    /// </summary>
    public class ActionButton:BaseEntity
    {
        public long SectionId { get; set; }
        public string EncodedId { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Tooltip { get; set; }

        public string IconName { get; set; }

        public ActionType ActionType { get; set; }

        public int ButtonOrder { get; set; }

        public string VisibleCondition { get; set; }

        public string EnableCondition { get; set; }

        public string ButtonOptions { get; set; }

        public long EntityId { get; set; }

        public string ConfirmMessage { get; set; }
        public string SuccessMessage { get; set; }
        public string WebUrl { get; set; }
        public UrlOpenAction UrlOpenAction { get; set; }
        public string ButtonValidateSQLProc { get; set; }
    }

    public class ActionButtonResponse : Response
    {
        public IEnumerable<ActionButton> Result { get; set; }
    }
}
