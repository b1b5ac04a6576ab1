/// <summary>
/// Static constant groups shared across the app: icon glyph strings, integer font sizes for heading
/// levels, household status values, data type labels and user-facing messages. Every member is a
/// const field, so its value is compiled into each caller, and changing one means rebuilding those
/// callers.
/// </summary>
public static class FAICON
{
    // Font Awesome 5 Free - Solid
    public const string ChevronLeft = "\uF053";
    public const string ChevronRight = "\uF054";

    public const string ChevronCircleLeft = "\uF137";
    public const string ChevronCircleRight = "\uF138";
   
    public const string Male = "\uF183";
    public const string Female = "\uF182";

    public const string Phone = "\uF095";
    public const string Mobile = "\uF3CD";

    public const string Envelope = "\uF0E0";

    public const string Star = "\uF005";
    public const string Clipboard = "\uF328";
    public const string Retweet = "\uF079";
    public const string Lock = "\uF023";
    public const string LocationArrow = "\uF124";
    public const string VoteYea = "\uF772";
    public const string Comment = "\uF075";
    public const string Plus = "\uF067";

    public const string Ellipsis = "\uF141";
    public const string Trash = "\uF2ED";
    public const string Users = "\uF0C0";
    public const string Circle = "\uF111";
    public const string Tags = "\uF02C";
    public const string Times = "\uF00D";
}

public static class FONTSIZE
{
    /// <summary>
    /// Sizes fall from H1 to H5 in steps of 2, except for the gap of 4 between H2 and H3.
    /// </summary>
    public const int H1 = 22;
    public const int H2 = 20;
    public const int H3 = 16;
    public const int H4 = 14;
    public const int H5 = 12;

}

public static class STATUS
{
    public const string SIMY = "SIMY";
    public const string Doorknocked = "Doorknocked";
    /// <summary>
    /// PENDING holds the text None, not PENDING.
    /// </summary>
    public const string PENDING = "None";
}

public static class DATATYPE
{
    public const string FederalVote = "Federal Vote";
    public const string StateVote = "State Vote";
    public const string CouncilVote = "Council Vote";
    public const string Email = "Email";
    /// <summary>
    /// WorkPhone maps to the label Landline, and Mobile here is a text label, separate from the
    /// glyph FAICON.Mobile.
    /// </summary>
    public const string WorkPhone = "Landline";
    public const string Mobile = "Mobile Phone";
    public const string LocalIssue = "Local Issue";
    public const string Issue = "Issue";
    public const string GeneralTag = "General Tag";
}

public static class TEXT
{
    public const string NoCampaign = "No available canvasses at the moment";
    public const string NoHousehold = "No available households at the moment";
    public const string ForceUpdate = "Your app version is below the minimum requirement needed to run this app. Please update your app to continue using this application.";
    public const string NoInternet = "Please check your network connection settings and try again.";

}
