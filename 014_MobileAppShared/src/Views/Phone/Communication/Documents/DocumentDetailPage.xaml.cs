namespace MobileApp.Shared.Views.Phone.Communication.Documents;

/// <summary>
/// Contentpage showing all detail information about a document
/// </summary>
public partial class DocumentDetailPage : BaseContentPage
{
    /// <summary>
    /// Constructor
    /// </summary>
    public DocumentDetailPage()
    {
        // Creates the XAML-named elements, so ContentContainer and BstConfirmDeletion are null
        // until this call has run.
        InitializeComponent();
    }

    /// <summary>
    /// Get all elements which should be covered (not visible behind bottomsheet background)
    /// </summary>
    protected override IEnumerable<Element> GetElementsToHideBehindBottomSheet()
    {
        // Only hide main content as background
        return new List<Element> { ContentContainer };
    }

    /// <summary>
    /// Open confirmation bottomsheet if delete button clicked
    /// </summary>
    protected override async Task OpenConfirmationBottomSheet()
    {
        // Awaits the sheet opening so the base page continues only once opening has finished.
        await this.BstConfirmDeletion.OpenSheet();
    }
}
