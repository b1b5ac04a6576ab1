/*
 * View models for announcements, messages, documents and offices, working through shared managers
 * that carry the chosen item from a list page to its detail page. A list sets the manager's
 * selection and navigates; the detail page reads that selection in OnAppearingAsync, loads what
 * else it needs from the services and marks an unread message read. Lists load through a Load that
 * runs once at a time and resets its flags in finally. Documents are filtered locally from the
 * loaded lists by the search text. A chosen office is shown through OfficeDetails, which sets it
 * on the office manager first.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Communication.Enums;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;

namespace MobileApp.Shared.ViewModels.Communication
{
    /// <summary>
    /// An announcement opened from the products tab: its title, picture and full text.
    /// </summary>
    public class CommunicationArticleDetailViewModel : BaseViewModel
    {
        private readonly ICommunicationManager _communicationManager;

        public CommunicationArticleDetailViewModel(ICommunicationManager communicationManager)
        {
            _communicationManager = communicationManager;
            GoBackCommand = new AsyncRelayCommand(() => Shell.Current.GoToAsync(".."));
        }

        /// <summary>
        /// Read straight from the shared manager; OnAppearingAsync raises the change so a newly
        /// chosen announcement shows on each visit.
        /// </summary>
        public AnnouncementModel SelectedAnnouncement => _communicationManager.SelectedAnnouncement;

        public IAsyncRelayCommand GoBackCommand { get; }

        protected override Task OnAppearingAsync()
        {
            OnPropertyChanged(nameof(SelectedAnnouncement));
            return Task.CompletedTask;
        }
    }
}

namespace MobileApp.Shared.ViewModels.Communication.Messages
{
    /// <summary>
    /// The user's personal messages; a failed load says so in the page's message bar.
    /// Choosing one opens it.
    /// </summary>
    public partial class MessageListViewModel : BaseViewModel
    {
        private readonly ICommunicationService _communicationService;
        private bool _loading;

        public MessageListViewModel(IMessageManager messageManager, ICommunicationService communicationService)
        {
            MessageManager = messageManager;
            _communicationService = communicationService;
            RefreshCommand = new AsyncRelayCommand(Load);
            SelectionChangedCommand = new AsyncRelayCommand(OnSelect);
        }

        public IMessageManager MessageManager { get; }

        public IAsyncRelayCommand RefreshCommand { get; }

        public IAsyncRelayCommand SelectionChangedCommand { get; }

        [ObservableProperty]
        public partial List<CommunicationMessageModel> Messages { get; set; } = [];

        [ObservableProperty]
        public partial bool IsFetchingMessages { get; set; }

        [ObservableProperty]
        public partial bool HasError { get; set; }

        protected override Task OnAppearingAsync()
        {
            // Clears any former choice so OnSelect, which navigates only when a message is
            // selected, does not reopen the last one.
            MessageManager.SelectedMessage = null;
            return Load();
        }

        /// <summary>
        /// One load at a time: the page's refresh view runs the refresh command again when the
        /// load shows its spinner.
        /// </summary>
        private async Task Load()
        {
            // A second call while loading returns at once; the flag is cleared in finally, so a
            // failing load never blocks later refreshes.
            if (_loading)
            {
                return;
            }

            _loading = true;
            IsFetchingMessages = true;
            try
            {
                var result = await _communicationService.GetPersonalMessages();
                // Lets the page show its error state; a successful load sets it back to false.
                HasError = result.HasError;
                if (result.HasError)
                {
                    // Falls back to generic texts when the service gives no title or an empty
                    // message.
                    MessageHandler.Show(result.Title ?? AppResources.general_oops, string.IsNullOrEmpty(result.Message) ? AppResources.general_technical_difficulties : result.Message, MessageWidgetType.ERROR);
                    return;
                }

                // Hides an error left by an earlier failed load.
                MessageHandler.Hide();
                // Newest first; a null list from the service counts as empty.
                Messages = (result.Response.PersonalCommunicationMessages ?? []).OrderByDescending(message => message.CreationDate).ToList();
            }
            catch (Exception exception)
            {
                // An exception is treated like a failed result: error state on, logged and a
                // generic message shown.
                HasError = true;
                LogHandler.LogException(exception);
                MessageHandler.Show(AppResources.general_oops, AppResources.general_technical_difficulties, MessageWidgetType.ERROR);
            }
            finally
            {
                _loading = false;
                IsFetchingMessages = false;
            }
        }

        /// <summary>
        /// Navigates only when a message is selected.
        /// </summary>
        private Task OnSelect() =>
            MessageManager.SelectedMessage == null ? Task.CompletedTask : ExecuteBlockingAsync(() => Shell.Current.GoToAsync("MessageDetailPage"));
    }

    /// <summary>
    /// One message: opening it marks it read; its attachments open on the device; deleting it asks
    /// first.
    /// </summary>
    public partial class MessageDetailViewModel : BaseViewModel
    {
        private readonly ICommunicationService _communicationService;
        private readonly DrameLix.IPlatform _platform;

        public MessageDetailViewModel(IMessageManager messageManager, ICommunicationService communicationService, DrameLix.IPlatform platform)
        {
            MessageManager = messageManager;
            _communicationService = communicationService;
            _platform = platform;
            DeleteCommand = new RelayCommand(OnDelete);
            OpenAttachmentCommand = new AsyncRelayCommand<CommunicationMessageAttachmentModel>(OnOpenAttachment);
        }

        public IMessageManager MessageManager { get; }

        public IRelayCommand DeleteCommand { get; }

        public IAsyncRelayCommand<CommunicationMessageAttachmentModel> OpenAttachmentCommand { get; }

        /// <summary>
        /// Only the webbanking kind of message carries HTML; for any other kind this is null.
        /// </summary>
        public string HtmlContent => (MessageManager.SelectedMessage as CommunicationMessageWebbankingModel)?.ContentHtml;

        [ObservableProperty]
        public partial List<CommunicationMessageAttachmentModel> Attachments { get; set; } = [];

        protected override async Task OnAppearingAsync()
        {
            // Raised first because the selected message may have changed since the last visit.
            OnPropertyChanged(nameof(HtmlContent));
            var message = MessageManager.SelectedMessage;
            // Cleared before loading so attachments of the previous message never show for this
            // one.
            Attachments = [];
            if (message == null)
            {
                return;
            }

            await ExecuteBlockingAsync(async () =>
            {
                try
                {
                    // The local status turns Read only when the service confirms the mark;
                    // otherwise it stays Unread and the mark is tried again on the next visit.
                    if (message.Status == CommunicationMessageStatus.Unread && await _communicationService.MarkCommunicationMessageAsRead(message.HashedId))
                    {
                        message.Status = CommunicationMessageStatus.Read;
                    }

                    // Attachments are fetched only when the message says it has some; a failed
                    // fetch gives an empty list without a message.
                    if (message.AttachmentCount > 0)
                    {
                        var result = await _communicationService.GetMessageAttachments(message.HashedId);
                        Attachments = result.HasError ? [] : result.Response.Attachments ?? [];
                    }
                }
                catch (Exception exception)
                {
                    HandleException(exception);
                }
            });
        }

        private void OnDelete()
        {
            RequestBottomSheetConfirmation(AppResources.general_confirmation_required, AppResources.accessibility_communication_message_detail_page_delete, async () =>
            {
                await ExecuteBlockingAsync(async () =>
                {
                    // Runs only after the confirmation; on success the selection is cleared before
                    // going back, so the list does not see the deleted message as chosen.
                    var result = await _communicationService.DeleteCommunicationMessage(MessageManager.SelectedMessage?.HashedId);
                    if (result.HasError)
                    {
                        await result.ShowControllerResultMessage();
                        return;
                    }

                    MessageManager.SelectedMessage = null;
                    await Shell.Current.GoToAsync("..");
                });
            });
        }

        /// <summary>
        /// Fetches the bytes for the selected message; an error or missing data shows the result's
        /// message and opens nothing.
        /// </summary>
        private Task OnOpenAttachment(CommunicationMessageAttachmentModel attachment) => ExecuteBlockingAsync(async () =>
        {
            if (attachment == null)
            {
                return;
            }

            var result = await _communicationService.GetDocumentCommunicationMessageAttachmentData(MessageManager.SelectedMessage?.HashedId, attachment.AttachmentId);
            if (result.HasError || result.Response?.AttachmentData == null)
            {
                await result.ShowControllerResultMessage();
                return;
            }

            await _platform.FileManager.OpenFileFromStream(new MemoryStream(result.Response.AttachmentData), attachment.AttachmentName, true, false);
        });
    }
}

namespace MobileApp.Shared.ViewModels.Communication.Documents
{
    using MobileApp.Shared.Models.Communication;
    using MobileApp.Shared.Models.Communication.Documents;
    using MobileApp.Shared.Signers;
    using MobileApp.Shared.Views.Phone.Communication.Documents;
    using ZalriFen.Frontend.Shared.Modules.Documents.Models;

    /// <summary>
    /// The documents in two tabs: those to read (document messages, then the signed and
    /// cancelled history) and those to sign. A search narrows both to what holds the text.
    /// </summary>
    public partial class DocumentListViewModel : BaseViewModel
    {
        private readonly IDocumentService _documentService;
        private readonly ICommunicationService _communicationService;
        /// <summary>
        /// The full loaded lists; Filter derives the shown lists from these, so a new search never
        /// needs a reload.
        /// </summary>
        private List<DocumentInfoModel> _toSign = [];
        /// <summary>
        /// Holds two kinds of item, document messages and history documents, hence object.
        /// </summary>
        private List<object> _toRead = [];
        private bool _loading;

        public DocumentListViewModel(IDocumentManager documentManager, IDocumentService documentService, ICommunicationService communicationService)
        {
            DocumentManager = documentManager;
            _documentService = documentService;
            _communicationService = communicationService;
            RefreshCommand = new AsyncRelayCommand(Load);
            GoToSearchCommand = new AsyncRelayCommand(OnSearch);
            SelectionChangedCommand = new AsyncRelayCommand(OnSelect);
        }

        public IDocumentManager DocumentManager { get; }

        public IAsyncRelayCommand RefreshCommand { get; }
        public IAsyncRelayCommand GoToSearchCommand { get; }
        public IAsyncRelayCommand SelectionChangedCommand { get; }

        [ObservableProperty]
        public partial bool SignDocumentsTabSelected { get; set; }

        [ObservableProperty]
        public partial bool IsFetchingDocuments { get; set; }

        [ObservableProperty]
        public partial List<object> SignDocumentsList { get; set; } = [];

        [ObservableProperty]
        public partial List<object> CommunicationDocumentsList { get; set; } = [];

        [ObservableProperty]
        public partial object SelectedItem { get; set; }

        /// <summary>
        /// The text the lists are narrowed to (none: everything).
        /// </summary>
        [ObservableProperty]
        public partial string SearchText { get; set; }

        partial void OnSearchTextChanged(string value) => Filter();

        protected override Task OnAppearingAsync() => Load();

        private async Task Load()
        {
            if (_loading)
            {
                return;
            }

            _loading = true;
            IsFetchingDocuments = true;
            try
            {
                // The calls run one after another, each awaited before the next; the manager's
                // counts are refreshed with every load.
                var messages = await _communicationService.GetDocumentCommunicationMessages();
                var toSign = await _documentService.GetDocumentsToSign();
                var history = await _documentService.GetDocumentsHistory();
                await DocumentManager.CountDocuments();

                // Only the first failed result is reported, so several failures give one message;
                // the lists of the calls that succeeded still load.
                var failed = new Models.Common.IControllerResult[] { messages, toSign, history }.FirstOrDefault(result => result.HasError);
                if (failed != null)
                {
                    await failed.ShowControllerResultMessage();
                }

                _toSign = toSign.HasError ? [] : toSign.Response.Documents ?? [];
                // Messages newest first, then history in service order; e.g. two messages and
                // three history documents give five items, the messages on top.
                _toRead = (messages.HasError ? [] : messages.Response.DocumentCommunicationMessages ?? []).OrderByDescending(message => message.CreationDate).Cast<object>()
                    .Concat(history.HasError ? [] : history.Response.Documents ?? []).ToList();
                Filter();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
            finally
            {
                _loading = false;
                IsFetchingDocuments = false;
            }
        }

        private void Filter()
        {
            var text = SearchText?.Trim();
            // Case-insensitive in the current culture: name or description for documents, subject
            // or sender for messages; an empty or whitespace-only search matches everything, and
            // an item of another type never matches. E.g. "loan" matches a document named "Loan
            // contract".
            bool Matches(object item) => string.IsNullOrEmpty(text) || item switch
            {
                DocumentInfoModel document => (document.Name?.Contains(text, StringComparison.CurrentCultureIgnoreCase) ?? false)
                                              || (document.Description?.Contains(text, StringComparison.CurrentCultureIgnoreCase) ?? false),
                CommunicationMessageModel message => (message.Subject?.Contains(text, StringComparison.CurrentCultureIgnoreCase) ?? false)
                                                     || (message.Sender?.Contains(text, StringComparison.CurrentCultureIgnoreCase) ?? false),
                _ => false
            };

            SignDocumentsList = _toSign.Cast<object>().Where(Matches).ToList();
            CommunicationDocumentsList = _toRead.Where(Matches).ToList();
        }

        private async Task OnSearch()
        {
            // Cancelling the prompt returns null and keeps the current search; an empty entry
            // clears it, and setting SearchText filters at once.
            var text = await Shell.Current.DisplayPromptAsync(AppResources.communication_documents_list_page_title, AppResources.accessibility_search_documents, initialValue: SearchText);
            if (text != null)
            {
                SearchText = text;
            }
        }

        private Task OnSelect()
        {
            // The selection is taken and cleared first, so the list shows nothing selected on
            // return and the same item can be chosen again.
            var item = SelectedItem;
            SelectedItem = null;
            switch (item)
            {
                // Exactly one of the two selections is set, so the detail page knows which kind of
                // document to show.
                case DocumentInfoModel document:
                    DocumentManager.SelectedSignDocument = document;
                    DocumentManager.SelectedCommunicationDocument = null;
                    break;
                case CommunicationMessageModel message:
                    DocumentManager.SelectedCommunicationDocument = message;
                    DocumentManager.SelectedSignDocument = null;
                    break;
                default:
                    return Task.CompletedTask;
            }

            return ExecuteBlockingAsync(() => Shell.Current.GoToAsync(nameof(DocumentDetailPage)));
        }
    }

    /// <summary>
    /// One document: a document message (marked read when opened) with its attachments, or a
    /// document of the bank with its details, its signatures and attachments, which the user may
    /// sign or cancel (after confirming).
    /// </summary>
    public partial class DocumentDetailViewModel : BaseViewModel
    {
        private readonly IDocumentService _documentService;
        private readonly ICommunicationService _communicationService;
        private readonly IDocumentSigner _documentSigner;
        private readonly DrameLix.IPlatform _platform;

        public DocumentDetailViewModel(IDocumentManager documentManager, IDocumentService documentService, ICommunicationService communicationService,
            IDocumentSigner documentSigner, DrameLix.IPlatform platform)
        {
            DocumentManager = documentManager;
            _documentService = documentService;
            _communicationService = communicationService;
            _documentSigner = documentSigner;
            _platform = platform;
            OpenAttachmentCommand = new AsyncRelayCommand<Attachment>(OnOpenAttachment);
            // CanSign and CanCancel raise the commands' can-execute change when they change, so
            // the buttons follow the shown document.
            SignCommand = new AsyncRelayCommand(OnSign, () => CanSign);
            CancelCommand = new AsyncRelayCommand(OnCancel, () => CanCancel);
        }

        public IDocumentManager DocumentManager { get; }

        public IAsyncRelayCommand<Attachment> OpenAttachmentCommand { get; }
        public IAsyncRelayCommand SignCommand { get; }
        public IAsyncRelayCommand CancelCommand { get; }

        [ObservableProperty]
        public partial string Title { get; set; }

        [ObservableProperty]
        public partial string Description { get; set; }

        [ObservableProperty]
        public partial string HtmlContent { get; set; }

        [ObservableProperty]
        public partial List<Attachment> Attachments { get; set; } = [];

        [ObservableProperty]
        public partial List<string> DownloadedAttachmentIds { get; set; } = [];

        [ObservableProperty]
        public partial List<SignDocumentModel> SignDocuments { get; set; } = [];

        [ObservableProperty]
        public partial List<DocumentAdditionalInfo> AdditionalInfoItems { get; set; } = [];

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SignCommand))]
        public partial bool CanSign { get; set; }

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(CancelCommand))]
        public partial bool CanCancel { get; set; }

        protected override async Task OnAppearingAsync()
        {
            // Reset on each visit so marks from another document do not carry over.
            DownloadedAttachmentIds = [];
            await ExecuteBlockingAsync(async () =>
            {
                try
                {
                    // A document message is shown first if both selections are set; the list
                    // always sets only one.
                    if (DocumentManager.SelectedCommunicationDocument is { } message)
                    {
                        await ShowMessage(message);
                    }
                    else if (DocumentManager.SelectedSignDocument is { } document)
                    {
                        await ShowDocument(document);
                    }
                }
                catch (Exception exception)
                {
                    HandleException(exception);
                }
            });
        }

        private async Task ShowMessage(CommunicationMessageModel message)
        {
            Title = message.Subject;
            Description = message.Sender;
            HtmlContent = (message as CommunicationMessageWebbankingModel)?.ContentHtml;
            SignDocuments = [];
            AdditionalInfoItems = [];
            CanSign = CanCancel = false;
            // Message attachments come from the manager's map keyed by hashed id; a null id looks
            // up the empty string and no entry gives an empty list. The numeric id becomes text
            // here to fit Attachment.
            Attachments = (DocumentManager.CommunicationAttachments.TryGetValue(message.HashedId ?? string.Empty, out var attachments) ? attachments : [])
                .Select(attachment => new Attachment(attachment.AttachmentId.ToString(), attachment.AttachmentName, attachment.MimeType)).ToList();

            if (message.Status == CommunicationMessageStatus.Unread && await _communicationService.MarkCommunicationMessageAsRead(message.HashedId))
            {
                message.Status = CommunicationMessageStatus.Read;
                // Counts are refreshed only after a successful mark, so the manager's counts
                // reflect the newly read message.
                await DocumentManager.CountDocuments();
            }
        }

        private async Task ShowDocument(DocumentInfoModel document)
        {
            // Fields from the list item show at once; the details call below then fills
            // attachments and extra info.
            Title = document.Name;
            Description = document.Description;
            HtmlContent = null;
            SignDocuments = document.SignDocuments ?? [];
            CanSign = document.CanUserSign;
            CanCancel = document.CanUserCancel;

            var result = await _documentService.GetDocumentDetails(document.HashedId);
            if (result.HasError)
            {
                await result.ShowControllerResultMessage();
                return;
            }

            var detail = result.Response.Document;
            Attachments = (detail?.Attachments ?? []).Select(attachment => new Attachment(attachment.HashedId, attachment.Name, attachment.MimeType)).ToList();
            AdditionalInfoItems = (detail?.RequestDetails ?? []).Select(pair => new DocumentAdditionalInfo(pair.Key, pair.Value)).ToList();
            // The details' signatures replace those of the list item only when the details hold
            // some.
            SignDocuments = detail?.SignDocuments ?? SignDocuments;
        }

        private Task OnOpenAttachment(Attachment attachment) => ExecuteBlockingAsync(async () =>
        {
            if (attachment == null)
            {
                return;
            }

            byte[] data;
            Models.Common.IControllerResult result;
            // The kind of document decides the service; a message attachment id was made from a
            // number in ShowMessage, so parsing it back holds.
            if (DocumentManager.SelectedCommunicationDocument is { } message)
            {
                var file = await _communicationService.GetDocumentCommunicationMessageAttachmentData(message.HashedId, int.Parse(attachment.AttachmentId));
                (data, result) = (file.Response?.AttachmentData, file);
            }
            else
            {
                var file = await _documentService.GetDocumentAttachmentData(DocumentManager.SelectedSignDocument?.HashedId, attachment.AttachmentId);
                (data, result) = (file.Response?.AttachmentByteArray, file);
            }

            if (result.HasError || data == null)
            {
                await result.ShowControllerResultMessage();
                return;
            }

            await _platform.FileManager.OpenFileFromStream(new MemoryStream(data), attachment.Name, true, false);
            // A new list is assigned instead of adding to the old one so the property change
            // fires; an attachment opened twice is listed twice.
            DownloadedAttachmentIds = [.. DownloadedAttachmentIds, attachment.AttachmentId];
        });

        private Task OnSign() => ExecuteBlockingAsync(async () =>
        {
            _documentSigner.Prepare(DocumentManager.SelectedSignDocument, false);
            await _documentSigner.StartSigning();
        });

        /// <summary>
        /// Asked in the cancel pop-up first; a cancelled document leaves the list of documents to sign.
        /// </summary>
        private async Task OnCancel()
        {
            var page = Shell.Current?.CurrentPage;
            // Goes on only when the pop-up returns true; any other result, or no current page,
            // cancels nothing.
            if (page == null || await CommunityToolkit.Maui.Views.PopupExtensions.ShowPopupAsync(page, new CancelDocumentConfirmationModal()) is not true)
            {
                return;
            }

            await ExecuteBlockingAsync(async () =>
            {
                var result = await _documentService.CancelDocument(DocumentManager.SelectedSignDocument?.HashedId);
                if (result.HasError)
                {
                    await result.ShowControllerResultMessage();
                    return;
                }

                // The selection is cleared and the counts refreshed before going back; the list
                // reloads on appearing, so the cancelled document is gone.
                DocumentManager.SelectedSignDocument = null;
                await DocumentManager.CountDocuments();
                await Shell.Current.GoToAsync("..");
            });
        }
    }
}

namespace MobileApp.Shared.ViewModels.Communication.Office
{
    /// <summary>
    /// The user's own offices, the search for another one and the customer care centre;
    /// choosing an office shows its address and opening status, with the way to go there.
    /// </summary>
    public class OfficeListViewModel : BaseViewModel
    {
        private readonly ICommunicationManager _communicationManager;
        private readonly IOfficeService _officeService;

        public OfficeListViewModel(ICommunicationManager communicationManager, IOfficeManager officeManager, IOfficeService officeService)
        {
            _communicationManager = communicationManager;
            OfficeManager = officeManager;
            _officeService = officeService;
            SearchCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("OfficeSearchPage")));
            // The care centre is fetched on every tap; a null result makes OfficeDetails show the
            // generic error pop-up.
            CustomerCareCenterCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () => await OfficeDetails.Show(OfficeManager, await _officeService.GetCCC())));
            SelectOfficeCommand = new AsyncRelayCommand<OfficeInfoModel>(office => OfficeDetails.Show(OfficeManager, office));
        }

        public IOfficeManager OfficeManager { get; }

        /// <summary>
        /// Never null for the view: a missing list becomes empty.
        /// </summary>
        public IEnumerable<OfficeInfoModel> MyOffices => _communicationManager.MyOffices ?? [];

        public IAsyncRelayCommand SearchCommand { get; }
        public IAsyncRelayCommand CustomerCareCenterCommand { get; }
        public IAsyncRelayCommand<OfficeInfoModel> SelectOfficeCommand { get; }

        protected override Task OnAppearingAsync() => ExecuteBlockingAsync(async () =>
        {
            try
            {
                // Offices are loaded once into the manager; later visits reuse them unless the
                // manager's flag is reset.
                if (!_communicationManager.OfficesInitialized)
                {
                    await _communicationManager.GetMyOffices();
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
            finally
            {
                // Raised in finally so the list updates even when loading fails.
                OnPropertyChanged(nameof(MyOffices));
            }
        });
    }

    /// <summary>
    /// Searching the offices by name, town or postal code. Opened to choose an office (for a flow
    /// that needs one), the choice goes back to it; else the office is shown.
    /// </summary>
    public partial class OfficeSearchViewModel : BaseViewModel
    {
        private readonly IOfficeService _officeService;

        public OfficeSearchViewModel(IOfficeManager officeManager, IOfficeService officeService)
        {
            OfficeManager = officeManager;
            _officeService = officeService;
            SearchCommand = new AsyncRelayCommand(OnSearch);
            CloseCommand = new AsyncRelayCommand(() => Shell.Current.GoToAsync(".."));
            SelectRemoteOfficeCommand = new AsyncRelayCommand(() => Select(RemoteOffice));
            SelectOfficeCommand = new AsyncRelayCommand<OfficeInfoModel>(Select);
        }

        public IOfficeManager OfficeManager { get; }

        public IAsyncRelayCommand SearchCommand { get; }
        public IAsyncRelayCommand CloseCommand { get; }
        public IAsyncRelayCommand SelectRemoteOfficeCommand { get; }
        public IAsyncRelayCommand<OfficeInfoModel> SelectOfficeCommand { get; }

        /// <summary>
        /// When true a chosen office is handed back through the manager and the page closes; when
        /// false the office is shown.
        /// </summary>
        public bool IsOfficeSelection { get; set; }

        [ObservableProperty]
        public partial string SearchTerm { get; set; }

        [ObservableProperty]
        public partial bool IsSearching { get; set; }

        [ObservableProperty]
        public partial List<OfficeInfoModel> Offices { get; set; } = [];

        [ObservableProperty]
        public partial OfficeInfoModel RemoteOffice { get; set; }

        private async Task OnSearch()
        {
            // A blank term empties the results without calling the service; otherwise the trimmed
            // term is sent, e.g. " Gent " becomes "Gent".
            if (string.IsNullOrWhiteSpace(SearchTerm))
            {
                Offices = [];
                return;
            }

            IsSearching = true;
            try
            {
                Offices = (await _officeService.SearchOffices(SearchTerm.Trim())).ToList();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
            finally
            {
                IsSearching = false;
            }
        }

        private async Task Select(OfficeInfoModel office)
        {
            if (office == null)
            {
                return;
            }

            // Clears RemoteOffice on any valid choice, remote or from the list.
            RemoteOffice = null;
            if (IsOfficeSelection)
            {
                OfficeManager.Office = office;
                await Shell.Current.GoToAsync("..");
                return;
            }

            await OfficeDetails.Show(OfficeManager, office);
        }
    }

    /// <summary>
    /// An office's name, address and whether it is open now; the user may open the way there.
    /// </summary>
    internal static class OfficeDetails
    {
        /// <summary>
        /// The manager's Office is set first because the open status and address are read from the
        /// manager right after; a null office shows the generic error instead.
        /// </summary>
        public static async Task Show(IOfficeManager officeManager, OfficeInfoModel office)
        {
            if (office == null)
            {
                await DisplayUtils.ShowPopup(AppResources.general_oops, AppResources.general_technical_difficulties);
                return;
            }

            officeManager.Office = office;
            // Any status other than Closed counts as open.
            var status = officeManager.OpenStatus == ZalriFen.Frontend.Shared.Modules.Contact.Enums.OpeningHourType.Closed ? AppResources.offices_closed : AppResources.offices_open;
            // Empty parts are left out, so an office without a phone number gives just the address
            // and status lines.
            var text = string.Join(Environment.NewLine, new[] { officeManager.AccessibilityOfficeAddress, office.ContactInfo?.PhoneNumber, status }.Where(part => !string.IsNullOrEmpty(part)));
            if (await DisplayUtils.ShowQuestion(office.Name, text, AppResources.offices_navigate_to_office, AppResources.general_close)
                && !string.IsNullOrEmpty(officeManager.AccessibilityOfficeAddress))
            {
                // Opens the address in a map app through a geo URI; the address is escaped so
                // spaces and commas survive.
                await Launcher.Default.OpenAsync($"geo:0,0?q={Uri.EscapeDataString(officeManager.AccessibilityOfficeAddress)}");
            }
        }
    }
}
