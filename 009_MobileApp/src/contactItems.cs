/*
 * A single contact entry for a feedback record, with its type, code and subcode, text, data
 * source, and creator and updater IDs.
 */
using System;

public class contactitems
{

    public int FeedbackID { get; set; }
    public int ContactItemID { get; set; }
    public int FeedbackContactID { get; set; }
    /// <summary>
    /// SourceDate is held as a string, while CreatedDate is a DateTime.
    /// </summary>
    public string SourceDate { get; set; }
    public string Type { get; set; }
    public int Code { get; set; }
    public int SubCode { get; set; }
    public string Text { get; set; }
    public int DataSourceID { get; set; }
    public int CreatedBy { get; set; }
    /// <summary>
    /// Nullable, unlike CreatedBy, so an item can have no updater.
    /// </summary>
    public int? UpdatedBy { get; set; }
    public DateTime CreatedDate { get; set; }
}
