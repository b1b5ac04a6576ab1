/*
 * Handles the UI events of a document detail page whose BindingContext is expected to be a
 * DocumentDetailViewModel; most handlers cast it and then set properties or run commands on it.
 * When the page becomes visible it calls InitializeAsync with that view model and resets the link
 * toggle button. A view-model subscription refreshes the signature list whenever
 * SignDocumentAttachments changes. Attachment taps show per-item action buttons, one item at a
 * time, and open detail, download or verification popups through the app's navigation services,
 * passing data in string-keyed dictionaries.
 */
using System.ComponentModel;
using LocalizationResourceManager.Maui;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Managers.Phone;
using MobileApp.Shared.Models.Authorization;
using MobileApp.Shared.Views.Phone.Communication.CBDocuments;
using MobileApp.Shared.Views.Popup.Communication.CBDocument;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;
using MobileApp.Shared.Views.Popup.Communication.Attachment;
using MobileApp.Shared.Views.Controls;
using DrameLix.Modules.Validation;
using MobileApp.Shared.Views.Popup.Communication.Letters;
using ZalriFen.Frontend.Shared;
using ZalriFen.Frontend.Shared.Modules.Documents.Services;
using MobileApp.Shared.Models.Authorization.Rest;
using DrameLix.Modules;
using MobileApp.Shared.Views.Popup.Communication.DocumentLink;
using MobileApp.Shared.Views.Popup.Communication.NewCommentAttachments;
using MobileApp.Shared.Views.DocumentSign;
using MobileApp.Shared.ViewModels.Communication.Documents;
using System.Linq;
using MobileApp.Shared.Models.Communication.CBDocuments;
using MobileApp.Shared.Services.Communication;
using MobileApp.Shared.Models.Communication.Receipt;
using MobileApp.Shared.Models.Communication.Hash;
using Microsoft.Maui;
using MobileApp.Shared.Models.Communication.Documents;
using DrameLix;
using Microsoft.Maui.ApplicationModel;
using MobileApp.Shared.Models.Communication.MessageHeaderInfo;

namespace MobileApp.Shared.Views.Phone.Communication.Documents;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DocumentDetailPage : BaseContentPage
{
    public DocumentDetailPage()
    {
        InitializeComponent();
        // The `as Brush` cast leaves Background null if the TransparentBrush resource is not a
        // Brush.
        this.Background = Application.Current.Resources["TransparentBrush"] as Brush;

        // The page listens to its own PropertyChanged so that OnPropertyChanged can react to
        // IsVisible changes.
        this.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
    }
    /// <summary>
    /// Chaining to the parameterless constructor runs InitializeComponent before BindingContext is
    /// set, so OnBindingContextChanged can subscribe to the view model.
    /// </summary>
    public DocumentDetailPage(DocumentDetailViewModel viewmodel) : this()
    {
        this.BindingContext = viewmodel;
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(IsVisible))
        {
            // This runs on every change to visible, not only the first, so initialization repeats
            // each time the page is shown again.
            if (base.IsVisible && BindingContext is DocumentDetailViewModel dcp)
            {
                InitializeAsync(dcp);
                // Resets the toggle label to the localized "Show" text, which
                // DocumentLinkLoadMoreButton_Clicked uses when the expander is collapsed.
                DocumentLinkLoadMoreButton.Label = (Application.Current as App).AppDependencyHolder.LocalizationResourceManager.GetValue("Show");
                DocumentListingsReloadSearchButton?.SetButtonType(MobileApp.Shared.Views.Controls.PrimaryButton.TypeEnum.Primary);

            }
        }
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Styles are built from the page's merged resource dictionaries and applied before
        // CalculateSizes is called.
        Initializer = new StyleManager(this.Resources.MergedDictionaries);
        Initializer.ApplyVdkStyles();

        var locator = new DrameLix.StyleInitializerFreeSize();
        locator.CalculateSizes();
    }
    #region AttachmentList
    private void AttachmentList_Scrolled(object sender, ItemsViewScrolledEventArgs e)
    {
        HideAttachmentButtons();
    }

    private void HideAttachmentButtons()
    {
        // The `as` cast gives null for any other binding context, and reading Attachments from it
        // would then throw.
        var attachments = (BindingContext as DocumentDetailViewModel).Attachments;
        if (attachments != null)
        {
            // Copies the collection into a list with ToList, then clears ShowButtons on every item
            // so no action buttons stay open while scrolling.
            attachments.ToList().ForEach(f => f.ShowButtons = false);
        }
    }

    public void AttachmentList_SelectionChanged(System.Object sender, Microsoft.Maui.Controls.SelectionChangedEventArgs e)
    {
        // Clearing the selection lets the same item trigger SelectionChanged again on the next
        // tap.
        if (sender is CollectionView collectionView)
            collectionView.SelectedItem = null;
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        if (this.BindingContext is DocumentDetailViewModel vm)
        {
            // Removing the handler before adding it keeps a single subscription if the same view
            // model is assigned again.
            vm.PropertyChanged -= VmOnPropertyChanged;
            vm.PropertyChanged += VmOnPropertyChanged;
        }
    }

    private void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (sender is DocumentDetailViewModel vm)
        {
            if (e.PropertyName == nameof(DocumentDetailViewModel.SignDocumentAttachments))
            {
                // UI updates are queued on the main thread because the change notification may
                // come from another thread.
                MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // A null or empty list leaves the current ItemsSource unchanged.
                        if (vm.SignDocumentAttachments?.Count > 0)
                        {
                            System.Diagnostics.Debug.WriteLine("PropertyChanged SignDocumentAttachments");

                            // Setting ItemsSource to null and then back forces the list to
                            // rebuild, even when the collection instance is the same.
                            SignDocumentListView.ItemsSource = null;
                            SignDocumentListView.ItemsSource = vm.SignDocumentAttachments;
                        }
                    });
            }
        }
    }

    private void DownloadAttachment_Clicked(object sender, EventArgs e)
    {
        // The handler acts only if the topmost page in the navigation stack is a popup bound to a
        // DocumentDetailViewModel. The document ID comes from that popup's view model, not from
        // this page's.
        if (Navigation.NavigationStack.Last() is IPopupPage<DocumentDetailViewModel> page)
        {
            var query = new Dictionary<string, object>();
            var attachment = (sender as BindableObject).BindingContext as Models.Communication.Attachment;
            query.Add("DocumentId", page.ViewModel.CommunicationId);
            query.Add("AttachmentID", attachment.Id);
            query.Add("AttachmentKind", attachment.Kind);
            (Application.Current as App).MyNavigationService.NavigateAsync(typeof(DownloadAttachmentPopupPage), query);
        }
    }
    private async void OpenAttachmentTapped(object sender, EventArgs e)
    {
        if ((sender as SKImageButton)?.BindingContext is Models.Communication.Attachment attachment)
        {
            // A virtual attachment of kind "SSHR" opens a new detail page for its parent document
            // instead of the attachment itself.
            if (attachment.IsVirtual && attachment.Kind == "SSHR")
            {
                var id = attachment.ParentId.ToGuid();
                var page = new DocumentDetailPage(new DocumentDetailViewModel(id));
                await (Application.Current as App).AppDependencyHolder.NavigationManager().NavigateAsync(page);
            }
            else
            {
                bool open = true;
                // Only attachments with IsSigned set to true need the extra check: opening is
                // refused once MaxSignsNumReached is set, and otherwise the user must confirm in
                // the popup.
                if (attachment.IsSigned == true)
                {
                    if (attachment.MaxSignsNumReached)
                        open = false;
                    else
                    {
                        var popupPage = new LoadingPopupPage();
                        bool confirm = await popupPage.ShowAsync(BindingContext);
                        if (!confirm)
                            open = false;
                    }
                }

                if (open)
                {
                    // The capacity is 1 because the query carries a single entry, the attachment
                    // under "Model".
                    var query = new Dictionary<string, object>(1);
                    query.Add("Model", attachment);
                    await (Application.Current as App).MyNavigationService.NavigateAsync(typeof(AttachmentDetailPopupPage), query);
                }
            }
        }
    }

    private async void AttachmentVerificationListView_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        if (e.Item is AttachmentVerificationInfo item)
        {
            var query = new Dictionary<string, object>();
            query.Add("Model", item);
            // The tapped verification entry is passed under "Model" to the verification detail
            // popup.
            await (Application.Current as App).MyNavigationService.NavigateAsync(typeof(AttachmentVerificationDetail), query);

        }
    }

    private void ItemTapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        if (this.BindingContext is not DocumentDetailViewModel)
        {
            return;
        }

        // Example: if the tapped attachment is in Attachments and its buttons are already shown,
        // the loop sets them to false and the toggle sets them back to true, so a tap always
        // leaves only that item's buttons visible.
        var model = (sender as View).BindingContext as Models.Communication.Attachment;
        var pagedCollectionView = (this.BindingContext as DocumentDetailViewModel).Attachments;
        if (pagedCollectionView != null)
        {
            pagedCollectionView.ToList().ForEach(f => f.ShowButtons = false);
        }
        model.ShowButtons = !model.ShowButtons;
    }

    private void AttachmentList_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        if (this.BindingContext is not DocumentDetailViewModel)
        {
            return;
        }

        // Uses the same reset-then-toggle logic as ItemTapGestureRecognizer_Tapped, applied only
        // when the tapped item is an Attachment.
        if (e.Item is Models.Communication.Attachment model)
        {
            var pagedCollectionView = (this.BindingContext as DocumentDetailViewModel).Attachments;
            if (pagedCollectionView != null)
            {
                pagedCollectionView.ToList().ForEach(f => f.ShowButtons = false);
            }
            model.ShowButtons = !model.ShowButtons;
        }
    }
    #endregion
    #region Document Link

    /// <summary>
    /// Starting and finishing a link edit both run LoadLinkCommand with the same argument, true.
    /// </summary>
    private void DocumentLinkEdit_Started(object sender, EventArgs e)
    {
        (this.BindingContext as DocumentDetailViewModel).LoadLinkCommand.Execute(true);
    }
    private void DocumentLinkEdit_Completed(object sender, EventArgs e)
    {
        (this.BindingContext as DocumentDetailViewModel).LoadLinkCommand.Execute(true);
    }
    #endregion

    #region CBDocuments
    private async void CBDocument_Detail_Clicked(object sender, EventArgs e)
    {
        var query = new Dictionary<string, object>();
        // The current view model is passed under "Header" to a new DocumentDetailPage opened by
        // type.
        query.Add("Header", this.BindingContext as DocumentDetailViewModel);
        await (Application.Current as App).AppDependencyHolder.NavigationManager().NavigateAsync(typeof(DocumentDetailPage), query);

    }
    #endregion
    #region DocumentListing

    /// <summary>
    /// Runs ReloadLinkCommand with true on the current view model.
    /// </summary>
    private void DocumentListingsReloadSearchButton_Clicked(object sender, EventArgs e)
    {
        (this.BindingContext as DocumentDetailViewModel).ReloadLinkCommand.Execute(true);
    }
    #endregion
    #region DocumentLinkListing
    private void DocumentLinkLoadMoreButton_Clicked(object sender, EventArgs e)
    {
        // The label shows the next action: "Hide" while the expander is open, "Show" while it is
        // closed.
        SearchExpander.IsExpanded = !SearchExpander.IsExpanded;
        if (SearchExpander.IsExpanded)
            DocumentLinkLoadMoreButton.Label = (Application.Current as App).AppDependencyHolder.LocalizationResourceManager.GetValue("Hide");
        else
            DocumentLinkLoadMoreButton.Label = (Application.Current as App).AppDependencyHolder.LocalizationResourceManager.GetValue("Show");
    }

    /// <summary>
    /// Sets the view model's CommunicationGroup to "My"; the handler below sets it to "All".
    /// </summary>
    private void SelectableContentView_Clicked(object sender, TappedEventArgs e)
    {
        (this.BindingContext as DocumentDetailViewModel).CommunicationGroup = "My";
    }

    private void SelectableContentView_Clicked_1(object sender, TappedEventArgs e)
    {
        (this.BindingContext as DocumentDetailViewModel).CommunicationGroup = "All";
    }
    #endregion
    #region TabView

    private void outTabView_TabSelected(object sender, TabSelectedEventArgs e)
    {
        // Every tab selection sets the same padding, with 10 on the right and 80 at the bottom.
        outTabView.Padding = new Thickness(0, 0, 10, 80);
    }

    #endregion
}
