/*
 * Describes a wizard and the data entered into it. A WizardDef holds its pages, and each page
 * holds its display sections and its branches. WizardData carries entered values back page by page
 * as FieldValue items, and WizardPageDataResponse returns field values with the ResponseMessage
 * inherited from Response.
 */
using System;
using System.Collections.Generic;

namespace ValtaTra.Engage.Models
{
    public class WizardDefResponse:Response
    {
        public WizardDef Result { get; set; }
    }

    public class WizardDef:BaseEntity
    {
        public string Name { get; set; }
        public string CompletionSqlProc { get; set; }
        public IEnumerable<WizardPageDef> Pages { get; set; }
    }

    public class WizardPageDef:BaseEntity
    {
        public long WizardId { get; set; }
        public long PageId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int PageOrder { get; set; }
        public string Criteria { get; set; }
        public bool AllowFinish { get; set; }

        /// <summary>
        /// Kept alongside PrePageSqlProc; any code that still references it gets a compiler
        /// warning.
        /// </summary>
        [System.Obsolete("Replaced by PrePageSqlProc")]
        public string PageLoadSqlProc { get; set; }
        public string PrePageSqlProc { get; set; }
        public string PostPageSqlProc { get; set; }
        public string PageValidateSqlProc { get; set; }

        public IEnumerable<DisplaySection> Sections { get; set; }
        public IEnumerable<WizardBranchDef> Branches { get; set; }
    }

    public class WizardBranchDef:BaseEntity
    {
        public long WizardPageId { get; set; }
        /// <summary>
        /// Holds a page Id, not a page object, so the target page must be found among the wizard's
        /// pages by matching Id.
        /// </summary>
        public long NextWizardPageId { get; set; }
        public string Criteria { get; set; }
        public int EvaluateOrder { get; set; }
    }

    public class WizardData
    {
        public long WizardId { get; set; }
        public IEnumerable<WizardPageData> Pages { get; set; }
    }

    /// <summary>
    /// Unlike WizardPageDef, it does not derive from BaseEntity and declares its own Id.
    /// </summary>
    public class WizardPageData
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public IEnumerable<FieldValue> Items { get; set; }
    }

    public class FieldValue:BaseEntity
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public bool IsDirty { get; set; }
    }

    public class WizardPageDataResponse:Response
    {
        public IEnumerable<FieldValue> Items { get; set; }
    }
    
}
