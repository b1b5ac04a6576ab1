namespace MobileApp.Common.Enums;

/// <summary>
/// Tells how a page's content was produced.
/// </summary>
public enum PageOriginKind
{
    /// <summary>
    /// Default configuration for page content
    /// </summary>
    Normal,

    /// <summary>
    /// PageContent is a list of linkable pages of map
    /// </summary>
    FilteredLinkablePages
}
