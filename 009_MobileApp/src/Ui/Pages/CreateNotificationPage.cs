/*
 * Lets a user compose a notification, with a short text per configured language, an optional email
 * body, channel and category switches, and optional linked page, receipt and role choices, then
 * queues a CreateNotification call through PageBase. The constructor builds the form and, after a
 * delay, queues GetAvailableLinkablePages, whose answer in CallResultOk fills the pickers. The
 * disabled language button marks the language whose text sits in the editors; switching language
 * or sending copies the editors into the per-language dictionaries. Android uses inline
 * PickerExtended controls, and other platforms use SfPicker dialogs layered over the form. A
 * successful create answer resets the form through CleanFields.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.DataObjects.Helper;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using Plugin.Connectivity;
using Syncfusion.SfPicker.XForms;
using CreateNotificationRequest = MobileApp.Common.ApiContainer.CreateNotificationRequest;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using NavigationState = MobileApp.Ui.Container.NavigationState;
using Settings = MobileApp.Helpers.Settings;

namespace MobileApp.Ui.Pages {
    /// <summary>
    /// Implements IApiCallerDone so that queued API calls can report back to the page. CallResultOk
    /// and CallInvalidResult post their UI work to the main thread, and TaskDone forwards to
    /// PageBase.
    /// </summary>
    public class CreateNotificationPage : ContentPageExtended, IApiCallerDone {
        /// <summary>
        /// Row height of each category line built in BuildCategoriesSection.
        /// </summary>
        private const int ContentItemHeight = 40;
        /// <summary>
        /// Padding and spacing of the email/SMS channel block built in BuildChannelsSection.
        /// </summary>
        private const int ContentPadding = 10;
        private const int ContentSpacing = 10;
        /// <summary>
        /// Heights requested for the short message editor and the email body editor.
        /// </summary>
        private const int ShortEditorHeight = 90;
        private const int LongEditorHeight = 150;
        /// <summary>
        /// Shared helper that shows and hides the waiting indicator and queues API callers. It is
        /// created in the constructor before any call is queued.
        /// </summary>
        private PageBase pageBase;
        private DesignStylePage currentDesignStylePage;
        /// <summary>
        /// One switch per notification category, keyed by category Id. CreateNotification sends the
        /// Ids whose switch is on.
        /// </summary>
        private readonly Dictionary<int, Switch> categorySwitches;
        /// <summary>
        /// Both switches stay null when their channel is disabled, so every read of them in this
        /// class is null-guarded.
        /// </summary>
        private Switch mailSwitch;
        private Switch smsSwitch;
        private LabelViewDefault shortContentLabel;
        private Editor shortContentEditor;
        private LabelViewDefault longContentLabel;
        private Editor longContentEditor;
        /// <summary>
        /// Saved text per language for the short message and the email body. The editors hold the
        /// active language's text, which is copied here only when another language is chosen or the
        /// notification is sent.
        /// </summary>
        private readonly Dictionary<Language, string> translatedShortContents;
        private readonly Dictionary<Language, string> translatedLongContents;
        /// <summary>
        /// Language buttons. The single disabled button marks the active language, and the first
        /// entry is the active one when the page opens or is cleared.
        /// </summary>
        private readonly Dictionary<Language, ButtonViewDefault> languageButtons;
        /// <summary>
        /// Only one control of each picker group is used: PickerExtended on Android, or elsewhere
        /// the SfPicker plus the tappable label that shows its confirmed choice.
        /// </summary>
        private PickerExtended linkedPagePicker;
        private SfPicker linkedPagePickerSf;
        private LabelExtendedViewDefault linkedPagePickerEditor;
        /// <summary>
        /// ElementId last confirmed with OK in the SfPicker dialog; Cancel reselects it. It starts
        /// at 0, which is also the Id of the "-" placeholder entry.
        /// </summary>
        private int selectedLinkedPage;
        private PickerExtended receiptsPicker;
        private SfPicker receiptsPickerSf;
        private LabelExtendedViewDefault receiptsPickerEditor;
        /// <summary>
        /// ReceiptId last confirmed with OK. It starts at 0, the Id of the "-" placeholder receipt.
        /// </summary>
        private int selectedReceipts;
        private LabelViewDefault receiptsLabel;
        private PickerExtended rolesPicker;
        private SfPicker rolesPickerSf;
        private LabelExtendedViewDefault rolesPickerEditor;
        private LabelViewDefault rolesLabel;
        /// <summary>
        /// Answer of GetAvailableLinkablePages, stored by CallResultOk and null until then. The
        /// Cancel handlers rebuild their sorted lists from it.
        /// </summary>
        private AvailableLinkablePagesResponse availableLinkablePagesResponse;
        /// <summary>
        /// RoleId last confirmed with OK. It starts empty, which equals the RoleId of the "-"
        /// placeholder role, so Cancel can find that entry before any OK.
        /// </summary>
        private string selectedRole = string.Empty;

        /// <summary>
        /// Builds the form from top to bottom: language buttons, message editor, channel switches,
        /// hidden email body, receipts, categories, roles, linked page and send button. Everything
        /// sits in a ScrollView inside a one-cell grid, with the SfPicker dialogs layered in the
        /// same cell. The lookup data arrives later, so the pickers start empty.
        /// </summary>
        public CreateNotificationPage ()
            : base (LogicState.CurrentDataContent.DesignStyleSafe ().PageDefault)
        {
            // The same page style is handed to the base class and kept here for every control
            // built below.
            this.currentDesignStylePage = LogicState.CurrentDataContent.DesignStyleSafe ().PageDefault;
            this.pageBase = new PageBase (this, true, this.currentDesignStylePage);

            this.Title = UiHelper.FormatBarTitle (GlobalResources.CreateNotification);

            // These dictionaries must exist before BuildLanguagesSelector runs, because that
            // method fills the translated contents and the language buttons.
            this.categorySwitches = new Dictionary<int, Switch> ();

            this.translatedShortContents = new Dictionary<Language, string> ();
            this.translatedLongContents = new Dictionary<Language, string> ();

            this.languageButtons = new Dictionary<Language, ButtonViewDefault> ();

            // One star row and one star column, so the scroll view and the dialog pickers all
            // occupy cell 0,0 and overlap.
            var grid = new Grid {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            grid.RowDefinitions.Add (new RowDefinition {
                Height = new GridLength (1, GridUnitType.Star),
            });
            grid.ColumnDefinitions.Add (new ColumnDefinition {
                Width = new GridLength (1, GridUnitType.Star)
            });

            var main = new StackLayoutDefault {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10
            };

            // Language buttons come first. Their commands use the editors created below only when
            // tapped, so building the buttons before the editors works.
            main.Children.Add (this.BuildLanguagesSelector ());

            this.shortContentLabel = new LabelViewDefault (this.currentDesignStylePage) {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Label = {
                    Text = GlobalResources.NotificationContent
                }
            };
            main.Children.Add (this.shortContentLabel);
            this.shortContentEditor = new Editor {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = ShortEditorHeight,
                BackgroundColor = new Color (0.95, 0.95, 0.95)
            };
            // Attaches the effect registered under this name; the long editor gets the same
            // effect.
            this.shortContentEditor.Effects.Add (Effect.Resolve ("Effects.ClearEntryEffect"));
            main.Children.Add (this.shortContentEditor);

            // The channel block is built only when email or SMS is enabled; otherwise mailSwitch
            // and smsSwitch remain null.
            if (LogicState.CurrentDataContent.NotificationByEmailEnabled || LogicState.CurrentDataContent.NotificationBySmsEnabled) {
                main.Children.Add (this.BuildChannelsSection ());
            }

            // The email body label and editor start hidden. MailSwitch_Toggled shows them while
            // the email switch is on.
            this.longContentLabel = new LabelViewDefault (this.currentDesignStylePage) {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Label = {
                    Text = GlobalResources.MailBody
                }
            };
            main.Children.Add (this.longContentLabel);

            this.longContentEditor = new Editor {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                HeightRequest = LongEditorHeight,
                BackgroundColor = new Color (0.95, 0.95, 0.95)
            };
            this.longContentEditor.Effects.Add (Effect.Resolve ("Effects.ClearEntryEffect"));
            main.Children.Add (this.longContentEditor);

            // The receipts label starts hidden. CallResultOk shows it only when the server offers
            // at least one real receipt.
            this.receiptsLabel = new LabelViewDefault (this.currentDesignStylePage) {
                Margin = new Thickness (0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Label = {
                    Text = GlobalResources.NotificationReceipts
                },
                IsVisible = false
            };
            // Android gets an inline PickerExtended; other platforms get an SfPicker dialog that
            // opens when a label field is tapped.
            if (Device.RuntimePlatform == Device.Android) {
                main.Children.Add (this.receiptsLabel);
                // Hidden until receipts arrive; its items show their ReceiptText.
                this.receiptsPicker = new PickerExtended {
                    Margin = new Thickness (0, 0, 0, 10),
                    ItemDisplayBinding = new Binding ("ReceiptText"),
                    TextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Text.TextColor),
                    PickerTextSize = 12,
                    ButtonBackgroundColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.BackgroundColor),
                    ButtonTextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.TextColor),
                    IsVisible = false
                };
                main.Children.Add (this.receiptsPicker);
            } else {
                main.Children.Add (this.receiptsLabel);
                // Dialog-mode SfPicker with a custom OK/Cancel footer. It is added to the grid at
                // the end of the constructor so it can appear above the form.
                this.receiptsPickerSf = new SfPicker {
                    HeaderText = GlobalResources.NotificationReceipts,
                    ItemHeight = 60,
                    Margin = new Thickness (0),
                    SelectedItemTextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Text.TextColor),
                    UnSelectedItemTextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Text.TextColor).AddLuminosity (-0.2),
                    SelectedItemFontSize = 14,
                    UnSelectedItemFontSize = 14,
                    ShowFooter = true,
                    PickerMode = PickerMode.Dialog
                };
                // Horizontal footer holding the OK and Cancel buttons side by side, both expanding
                // to share the width.
                StackLayout footer = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Button Okay = new Button {
                    Text = GlobalResources.Ok,
                    TextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.TextColor),
                    BackgroundColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.BackgroundColor),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    Margin = new Thickness (20, 5, 10, 5)
                };
                Button Cancel = new Button {
                    Text = GlobalResources.Cancel,
                    TextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.TextColor),
                    BackgroundColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.BackgroundColor),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    Margin = new Thickness (10, 5, 20, 5)
                };
                footer.Children.Add (Okay);
                footer.Children.Add (Cancel);

                // OK confirms the highlighted receipt; Cancel closes the dialog and reselects the
                // last confirmed receipt.
                Okay.Clicked += ReceiptsPickerSf_OkButtonClicked;
                Cancel.Clicked += ReceiptsPickerSf_CancelButtonClicked;

                this.receiptsPickerSf.FooterView = footer;

                // Tappable field that shows the confirmed receipt text. It stays hidden until
                // receipts arrive, and a tap opens the dialog.
                this.receiptsPickerEditor = new LabelExtendedViewDefault (3, this.currentDesignStylePage) {
                    HeightRequest = 40,
                    BackgroundColor = new Color (0.95, 0.95, 0.95),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = 10,
                    IsVisible = false
                };
                this.receiptsPickerEditor.Label.FontSize = 14;

                // Each dialog row is rendered with PickerCustomView.
                receiptsPickerSf.OnPickerItemLoaded += ReceiptsPickerSf_OnPickerItemLoaded;
                this.receiptsPickerEditor.GestureRecognizers.Add (this.ReceiptsPickerOpen ());
                main.Children.Add (this.receiptsPickerEditor);
            }

            // The categories block is added only when at least one category is configured.
            // Otherwise categorySwitches stays empty and no category Ids are sent.
            if (LogicState.CurrentDataContent.NotificationCategories.Any ()) {
                main.Children.Add (this.BuildCategoriesSection ());
            }

            // The roles label starts hidden. CallResultOk shows it only when at least one real
            // role is offered.
            this.rolesLabel = new LabelViewDefault (this.currentDesignStylePage) {
                Margin = new Thickness (0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Label = {
                    Text = GlobalResources.NotificationRole
                },
                IsVisible = false
            };
            // Same platform split as for receipts, here for roles shown by RoleText.
            if (Device.RuntimePlatform == Device.Android) {
                main.Children.Add (this.rolesLabel);
                this.rolesPicker = new PickerExtended {
                    Margin = new Thickness (0, 0, 0, 10),
                    ItemDisplayBinding = new Binding ("RoleText"),
                    TextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Text.TextColor),
                    PickerTextSize = 12,
                    ButtonBackgroundColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.BackgroundColor),
                    ButtonTextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.TextColor),
                    IsVisible = false
                };
                main.Children.Add (this.rolesPicker);
            } else {
                main.Children.Add (this.rolesLabel);
                // Role dialog built like the receipts dialog, with its own OK/Cancel handlers.
                this.rolesPickerSf = new SfPicker {
                    HeaderText = GlobalResources.NotificationRole,
                    ItemHeight = 60,
                    Margin = new Thickness (0),
                    SelectedItemTextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Text.TextColor),
                    UnSelectedItemTextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Text.TextColor).AddLuminosity (-0.2),
                    SelectedItemFontSize = 14,
                    UnSelectedItemFontSize = 14,
                    ShowFooter = true,
                    PickerMode = PickerMode.Dialog
                };
                StackLayout footer = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Button Okay = new Button {
                    Text = GlobalResources.Ok,
                    TextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.TextColor),
                    BackgroundColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.BackgroundColor),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    Margin = new Thickness (20, 5, 10, 5)
                };
                Button Cancel = new Button {
                    Text = GlobalResources.Cancel,
                    TextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.TextColor),
                    BackgroundColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.BackgroundColor),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    Margin = new Thickness (10, 5, 20, 5)
                };
                footer.Children.Add (Okay);
                footer.Children.Add (Cancel);

                Okay.Clicked += RolesPickerSf_OkButtonClicked;
                Cancel.Clicked += RolesPickerSf_CancelButtonClicked;

                this.rolesPickerSf.FooterView = footer;

                // Field that shows the confirmed role; it stays hidden until roles arrive.
                this.rolesPickerEditor = new LabelExtendedViewDefault (3, this.currentDesignStylePage) {
                    HeightRequest = 40,
                    BackgroundColor = new Color (0.95, 0.95, 0.95),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = 10,
                    IsVisible = false
                };
                this.rolesPickerEditor.Label.FontSize = 14;

                this.rolesPickerSf.OnPickerItemLoaded += RolesPickerSf_OnPickerItemLoaded;
                this.rolesPickerEditor.GestureRecognizers.Add (this.RolesPickerOpen ());
                main.Children.Add (this.rolesPickerEditor);
            }

            // Unlike receipts and roles, the linked page label and picker are never hidden. Once
            // loaded, their list always holds at least the "-" entry.
            var linkedPageLabel = new LabelViewDefault (this.currentDesignStylePage) {
                Margin = new Thickness (0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Label = {
                    Text = GlobalResources.NotificationLinkedPage
                }
            };
            if (Device.RuntimePlatform == Device.Android) {
                main.Children.Add (linkedPageLabel);
                this.linkedPagePicker = new PickerExtended {
                    Margin = new Thickness (0, 0, 0, 10),
                    ItemDisplayBinding = new Binding ("ElementText"),
                    TextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Text.TextColor),
                    PickerTextSize = 12,
                    ButtonBackgroundColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.BackgroundColor),
                    ButtonTextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.TextColor)
                };
                main.Children.Add (this.linkedPagePicker);
            } else {
                main.Children.Add (linkedPageLabel);
                this.linkedPagePickerSf = new SfPicker {
                    HeaderText = GlobalResources.NotificationLinkedPage,
                    ItemHeight = 60,
                    Margin = new Thickness (0),
                    SelectedItemTextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Text.TextColor),
                    UnSelectedItemTextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Text.TextColor).AddLuminosity (-0.2),
                    SelectedItemFontSize = 14,
                    UnSelectedItemFontSize = 14,
                    ShowFooter = true,
                    PickerMode = PickerMode.Dialog
                };
                StackLayout footer = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Button Okay = new Button {
                    Text = GlobalResources.Ok,
                    TextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.TextColor),
                    BackgroundColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.BackgroundColor),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    Margin = new Thickness (20, 5, 10, 5)
                };
                Button Cancel = new Button {
                    Text = GlobalResources.Cancel,
                    TextColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.TextColor),
                    BackgroundColor = DesignStyleHelper.ConvertFromHex (this.currentDesignStylePage.Button.BackgroundColor),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    Margin = new Thickness (10, 5, 20, 5)
                };
                footer.Children.Add (Okay);
                footer.Children.Add (Cancel);

                Okay.Clicked += LinkedPagePickerSf_OkButtonClicked;
                Cancel.Clicked += LinkedPagePickerSf_CancelButtonClicked;

                this.linkedPagePickerSf.FooterView = footer;

                // Field that shows the linked page confirmed with OK. Its text is set only in
                // LinkedPagePickerSf_OkButtonClicked.
                this.linkedPagePickerEditor = new LabelExtendedViewDefault (3, this.currentDesignStylePage) {
                    HeightRequest = 40,
                    BackgroundColor = new Color (0.95, 0.95, 0.95),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = 10
                };
                this.linkedPagePickerEditor.Label.FontSize = 14;

                linkedPagePickerSf.OnPickerItemLoaded += LinkedPagePickerSf_OnPickerItemLoaded;
                this.linkedPagePickerEditor.GestureRecognizers.Add (this.LinkedPagePickerOpen ());
                main.Children.Add (this.linkedPagePickerEditor);
            }

            // The send button and the toolbar Send item both lead to CreateNotification.
            ButtonViewDefault sendButton = new ButtonViewDefault (this.currentDesignStylePage) {
                HorizontalOptions = LayoutOptions.Fill,
                Button = {
                    Text = GlobalResources.CreateNotification
                }
            };
            // Clicked is a plain event, so an async lambda wraps the Task-returning handler.
            sendButton.Button.Clicked += async (s, e) => await this.SendButton_Clicked(s, e);
            main.Children.Add (sendButton);

            // The scroll view is added first. The SfPicker dialogs added after it share cell 0,0
            // and are layered above it.
            grid.Children.Add (new ScrollView { Content = main }, 0, 0);

            // Each SfPicker exists only on non-Android platforms, hence the null checks.
            if (this.linkedPagePickerSf != null) {
                grid.Children.Add (this.linkedPagePickerSf, 0, 0);
            }
            if (this.receiptsPickerSf != null) {
                grid.Children.Add (this.receiptsPickerSf, 0, 0);
            }
            if (this.rolesPickerSf != null) {
                grid.Children.Add (this.rolesPickerSf, 0, 0);
            }

            this.Content = grid;
            // PageBase's OnAppearing runs once here, from the constructor.
            this.pageBase.OnAppearing ();
            // Adds the Send toolbar item when a navigation page exists.
            this.AddToolbarAction ();

            // After the UI animation delay, switches to the main thread, shows the waiting
            // indicator and queues GetAvailableLinkablePages. Its answer reaches CallResultOk,
            // which fills the pickers and hides the indicator.
            Task.Delay (UiConstants.DelayForUiAnimation).ContinueWith ((task) => {
                Device.BeginInvokeOnMainThread (() => {
                    this.pageBase.ShowWaiting ();
                    // Asynchronous sending
                    this.pageBase.EnqueueCallerDelayedForUi (new CallerWaiting (CallKind.GetAvailableLinkablePages, UiHelper.LanguageForApiCall, true));
                });
            });
        }

        /// <summary>
        /// Target of the send button. It shares the whole send path with the toolbar item.
        /// </summary>
        private async Task SendButton_Clicked(object sender, EventArgs e)
        {
            await this.CreateNotification();
        }

        /// <summary>
        /// The as cast fixes the static type, so C# overload resolution picks the PickerCustomView
        /// constructor for AvailableLinkablePage. An item of another type becomes null, and the row
        /// then has no binding source.
        /// </summary>
        void LinkedPagePickerSf_OnPickerItemLoaded (object sender, PickerViewEventArgs e)
        {
            e.View = new PickerCustomView (e.Item as AvailableLinkablePage);
        }

        /// <summary>
        /// Picks the receipt overload of PickerCustomView the same way.
        /// </summary>
        void ReceiptsPickerSf_OnPickerItemLoaded (object sender, PickerViewEventArgs e)
        {
            e.View = new PickerCustomView (e.Item as AvailableNotificationReceipt);
        }

        /// <summary>
        /// Picks the role overload of PickerCustomView the same way.
        /// </summary>
        void RolesPickerSf_OnPickerItemLoaded (object sender, PickerViewEventArgs e)
        {
            e.View = new PickerCustomView (e.Item as AvailableRole);
        }

        /// <summary>
        /// A single tap on the linked page field opens its dialog picker.
        /// </summary>
        private TapGestureRecognizer LinkedPagePickerOpen ()
        {
            return new TapGestureRecognizer {
                Command = new Command (() => {
                    this.linkedPagePickerSf.IsOpen = true;
                }),
                NumberOfTapsRequired = 1
            };
        }

        /// <summary>
        /// A single tap on the receipts field opens its dialog picker.
        /// </summary>
        private TapGestureRecognizer ReceiptsPickerOpen ()
        {
            return new TapGestureRecognizer {
                Command = new Command (() => {
                    this.receiptsPickerSf.IsOpen = true;
                }),
                NumberOfTapsRequired = 1
            };
        }

        /// <summary>
        /// A single tap on the roles field opens its dialog picker.
        /// </summary>
        private TapGestureRecognizer RolesPickerOpen ()
        {
            return new TapGestureRecognizer {
                Command = new Command (() => {
                    this.rolesPickerSf.IsOpen = true;
                }),
                NumberOfTapsRequired = 1
            };
        }

        /// <summary>
        /// Cancel discards the highlighted row: the dialog closes and the selection goes back to
        /// the last item confirmed with OK.
        /// </summary>
        void LinkedPagePickerSf_CancelButtonClicked (object sender, EventArgs e)
        {
            this.linkedPagePickerSf.IsOpen = false;

            // ItemsSource is a copy sorted by ElementText, so the lookup uses the same sorted order
            // to find the position of the item in the picker.
            var datas = this.availableLinkablePagesResponse.AvailablePages.OrderBy (i => i.ElementText).ToList ();
            // First() needs an item with the stored Id; before any OK the stored Id is 0, the Id
            // of the placeholder. For example, a sorted list [A(7), B(3), C(9)] with
            // selectedLinkedPage 3 gives index 1.
            this.linkedPagePickerSf.SelectedIndex = datas.IndexOf (datas.Where (p => p.ElementId == this.selectedLinkedPage).First ());
        }

        /// <summary>
        /// Same restore as for the linked page picker, using ReceiptText order and
        /// selectedReceipts, which is 0 (the placeholder Id) before any OK.
        /// </summary>
        void ReceiptsPickerSf_CancelButtonClicked (object sender, EventArgs e)
        {
            this.receiptsPickerSf.IsOpen = false;

            var datas = this.availableLinkablePagesResponse.AvailableNotificationReceipts.OrderBy (i => i.ReceiptText).ToList ();
            this.receiptsPickerSf.SelectedIndex = datas.IndexOf (datas.Where (p => p.ReceiptId == this.selectedReceipts).First ());
        }

        /// <summary>
        /// Same restore for roles. RoleId is a string compared with ==, and the initial empty
        /// selectedRole matches the placeholder role.
        /// </summary>
        void RolesPickerSf_CancelButtonClicked (object sender, EventArgs e)
        {
            this.rolesPickerSf.IsOpen = false;

            var datas = this.availableLinkablePagesResponse.AvailableRoles.OrderBy (i => i.RoleText).ToList ();
            this.rolesPickerSf.SelectedIndex = datas.IndexOf (datas.Where (p => p.RoleId == this.selectedRole).First ());
        }

        /// <summary>
        /// OK commits the choice. It stores the ElementId for later Cancel restores and copies
        /// ElementText into the visible field. CreateNotification reads the picker's SelectedItem,
        /// not this stored Id.
        /// </summary>
        void LinkedPagePickerSf_OkButtonClicked (object sender, EventArgs e)
        {
            this.linkedPagePickerSf.IsOpen = false;
            this.selectedLinkedPage = (this.linkedPagePickerSf.SelectedItem as AvailableLinkablePage).ElementId;

            this.linkedPagePickerEditor.Label.Text = (this.linkedPagePickerSf.SelectedItem as AvailableLinkablePage).ElementText;
        }

        /// <summary>
        /// Commits the receipt the same way.
        /// </summary>
        void ReceiptsPickerSf_OkButtonClicked (object sender, EventArgs e)
        {
            this.receiptsPickerSf.IsOpen = false;
            this.selectedReceipts = (this.receiptsPickerSf.SelectedItem as AvailableNotificationReceipt).ReceiptId;

            this.receiptsPickerEditor.Label.Text = (this.receiptsPickerSf.SelectedItem as AvailableNotificationReceipt).ReceiptText;
        }

        /// <summary>
        /// Commits the role the same way; selectedRole holds the string RoleId.
        /// </summary>
        void RolesPickerSf_OkButtonClicked (object sender, EventArgs e)
        {
            this.rolesPickerSf.IsOpen = false;
            this.selectedRole = (this.rolesPickerSf.SelectedItem as AvailableRole).RoleId;

            this.rolesPickerEditor.Label.Text = (this.rolesPickerSf.SelectedItem as AvailableRole).RoleText;
        }

        /// <summary>
        /// Builds one row per configured category, holding its name and a switch, and registers
        /// each switch under the category Id. A repeated Id would make Dictionary.Add throw, so the
        /// Ids must be unique.
        /// </summary>
        private View BuildCategoriesSection()
        {
            var notificationCategories = LogicState.CurrentDataContent.NotificationCategories;

            var content = new StackLayoutDefault {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill
            };
            foreach (var category in notificationCategories) {
                var switchElement = new Switch();

                var categoryContent = new StackLayoutDefault {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = ContentItemHeight,
                    Children = {
                        new LabelViewDefault (this.currentDesignStylePage) {
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions = LayoutOptions.Center,
                            Label = {
                                Text = category.Name
                            }
                        },
                        switchElement
                    }
                };
                content.Children.Add (categoryContent);

                this.categorySwitches.Add (category.Id, switchElement);
            }

            return content;
        }

        /// <summary>
        /// Builds the channel block: a title, then an email row and an SMS row for each channel
        /// that is enabled. Only the email switch gets a handler, because it controls the email
        /// body fields; the SMS switch is only read at send time.
        /// </summary>
        private View BuildChannelsSection ()
        {
            var listStyle = this.currentDesignStylePage.List;

            // One title color is shared by the block title and both channel labels.
            var titleColor = DesignStyleHelper.ConvertFromHex (listStyle.ItemTitleTextColor);

            var content = new StackLayoutDefault {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = DesignStyleHelper.ConvertFromHex (listStyle.ItemBackgroundColor),
                Padding = ContentPadding,
                Spacing = ContentSpacing,
                Children = {
                    new LabelViewDefault (this.currentDesignStylePage) {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Label = {
                            BackgroundColor = DesignStyleHelper.ConvertFromHex (listStyle.ItemBackgroundColorReal),
                            TextColor = titleColor,
                            FontSize = DesignStyleHelper.TextSizePlatform ("Default", typeof (Label)),
                            Text = GlobalResources.NotificationChannel
                        }
                    }
                }
            };
            if (LogicState.CurrentDataContent.NotificationByEmailEnabled) {
                this.mailSwitch = new Switch ();
                // Turning email on reveals the body editor through MailSwitch_Toggled.
                this.mailSwitch.Toggled += this.MailSwitch_Toggled;
                var mailLayout = new StackLayoutDefault {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children = {
                        new LabelViewDefault (this.currentDesignStylePage) {
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions = LayoutOptions.Center,
                            BackgroundColor = DesignStyleHelper.ConvertFromHex (listStyle.ItemBackgroundColorReal),
                            Label = {
                                Text = GlobalResources.Email,
                                TextColor = titleColor
                            }
                        },
                        this.mailSwitch
                    }
                };
                content.Children.Add (mailLayout);
            }

            if (LogicState.CurrentDataContent.NotificationBySmsEnabled) {
                this.smsSwitch = new Switch ();
                var smsLayout = new StackLayoutDefault {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children = {
                        new LabelViewDefault (this.currentDesignStylePage) {
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions = LayoutOptions.Center,
                            BackgroundColor = DesignStyleHelper.ConvertFromHex (listStyle.ItemBackgroundColorReal),
                            Label = {
                                Text = GlobalResources.SMS,
                                TextColor = titleColor
                            }
                        },
                        this.smsSwitch
                    }
                };
                content.Children.Add (smsLayout);
            }

            // With a border, the block is wrapped in a grid whose background is the border color.
            // The grid's padding of 2 leaves that color visible as a 2-unit frame around the
            // content.
            if (listStyle.ItemHasBorder) {
                var grid = new Grid {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex (listStyle.ItemBorderColor),
                    Padding = 2
                };
                grid.Children.Add (content);
                return grid;
            } else {
                return content;
            }
        }

        /// <summary>
        /// Shows the email body label and editor only while email is on. Hiding them keeps the
        /// typed text, but CreateNotification sends the body only when email is on.
        /// </summary>
        private void MailSwitch_Toggled (object sender, ToggledEventArgs e)
        {
            this.longContentLabel.IsVisible = e.Value;
            this.longContentEditor.IsVisible = e.Value;
        }

        /// <summary>
        /// Builds one button per supported language found among the configured codes, matched
        /// case-insensitively, in a fixed order: fr-ch, de-ch, it-ch, en-US, pt-pt. Codes outside
        /// these five get no button.
        /// </summary>
        private View BuildLanguagesSelector ()
        {
            var languages = LogicState.CurrentDataContent.Languages;

            var result = new StackLayoutDefault {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            // Languages always ordered in the same order to make it simple from the UI point of view
            // Adding a language come with adding the resources in GlobalResources and in Language enumeration

            if (languages.Any (l => l.Equals ("fr-ch", StringComparison.OrdinalIgnoreCase))) {
                this.PrepareLanguageButton (Language.French);
                result.Children.Add (this.languageButtons[Language.French]);
            }
            if (languages.Any (l => l.Equals ("de-ch", StringComparison.OrdinalIgnoreCase))) {
                this.PrepareLanguageButton (Language.German);
                result.Children.Add (this.languageButtons[Language.German]);
            }
            if (languages.Any (l => l.Equals ("it-ch", StringComparison.OrdinalIgnoreCase))) {
                this.PrepareLanguageButton (Language.Italian);
                result.Children.Add (this.languageButtons[Language.Italian]);
            }
            if (languages.Any (l => l.Equals ("en-US", StringComparison.OrdinalIgnoreCase))) {
                this.PrepareLanguageButton (Language.English);
                result.Children.Add (this.languageButtons[Language.English]);
            }
            if (languages.Any (l => l.Equals ("pt-pt", StringComparison.OrdinalIgnoreCase))) {
                this.PrepareLanguageButton (Language.Portuguese);
                result.Children.Add (this.languageButtons[Language.Portuguese]);
            }

            // The first button is disabled, which marks its language as active. At least one of
            // the five codes must be configured, because First() on an empty dictionary throws.
            this.languageButtons.First ().Value.Button.IsEnabled = false;
            // The row is hidden when one or no code is configured. The count is of configured
            // codes, not of the buttons built.
            result.IsVisible = languages.Count () > 1;

            return result;
        }

        /// <summary>
        /// Registers one language: empty saved texts, a titled button and the button's switch
        /// command. Dictionary.Add throws on a repeated key, so each language can be prepared only
        /// once per page.
        /// </summary>
        private void PrepareLanguageButton(Language currentLanguage)
        {
            this.translatedShortContents.Add (currentLanguage, string.Empty);
            this.translatedLongContents.Add (currentLanguage, string.Empty);

            // Button caption. Portuguese uses a literal, and any other value shows "?".
            var title = string.Empty;
            switch (currentLanguage) {
                case Language.French:
                    title = GlobalResources.FR;
                    break;

                case Language.German:
                    title = GlobalResources.DE;
                    break;

                case Language.Italian:
                    title = GlobalResources.IT;
                    break;

                case Language.English:
                    title = GlobalResources.EN;
                    break;

                case Language.Portuguese:
                    title = "PT";
                    break;

                default:
                    title = "?";
                    break;
            }

            var languageButton = new ButtonViewDefault (this.currentDesignStylePage) {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Button = {
                    Text = title
                }
            };
            // Tapping saves the editors into the language whose button is currently disabled,
            // re-enables that button, disables this one and loads this language's saved text into
            // the editors. Example: with French active and "Bonjour" typed, tapping DE sets
            // translatedShortContents[French] to "Bonjour", and the editor shows German's saved
            // text, which is empty at first.
            languageButton.Button.Command = new Command (() => {
                // At most one button is disabled at a time, so this loop saves the editors into a
                // single language. Skipping currentLanguage keeps its own saved text from being
                // overwritten.
                foreach (var languageItem in this.languageButtons.Where (e => e.Key != currentLanguage && !e.Value.Button.IsEnabled)) {
                    this.translatedShortContents[languageItem.Key] = this.shortContentEditor.Text;
                    this.translatedLongContents[languageItem.Key] = this.longContentEditor.Text;

                    languageItem.Value.Button.IsEnabled = true;
                }
                this.languageButtons[currentLanguage].Button.IsEnabled = false;

                this.shortContentEditor.Text = this.translatedShortContents[currentLanguage];
                this.longContentEditor.Text = this.translatedLongContents[currentLanguage];
            });
            // The lambda captures currentLanguage, so each button switches to its own language.
            this.languageButtons.Add (currentLanguage, languageButton);
        }

        /// <summary>
        /// Resets the form after a successful create: all switches off, both editors empty, the
        /// email body hidden, every language's saved text emptied and the first language active
        /// again. Picker selections are left as they are.
        /// </summary>
        private void CleanFields ()
        {
            foreach (var category in this.categorySwitches) {
                category.Value.IsToggled = false;
            }

            if (this.mailSwitch != null) {
                this.mailSwitch.IsToggled = false;
            }
            if (this.smsSwitch != null) {
                this.smsSwitch.IsToggled = false;
            }

            this.shortContentEditor.Text = string.Empty;
            this.longContentLabel.IsVisible = false;
            this.longContentEditor.IsVisible = false;
            this.longContentEditor.Text = string.Empty;

            // The dictionaries are readonly fields, so they are emptied and refilled with one
            // empty entry per button rather than replaced.
            this.translatedShortContents.Clear ();
            this.translatedLongContents.Clear ();
            foreach (var languageButton in this.languageButtons) {
                languageButton.Value.Button.IsEnabled = true;
                this.translatedShortContents.Add (languageButton.Key, string.Empty);
                this.translatedLongContents.Add (languageButton.Key, string.Empty);
            }
            // Restores the single disabled (active) button, as BuildLanguagesSelector does.
            this.languageButtons.First ().Value.Button.IsEnabled = false;
        }

        /// <summary>
        /// Adds a Send item that runs CreateNotification to the navigation page toolbar. Without a
        /// navigation page, nothing is added.
        /// </summary>
        private void AddToolbarAction ()
        {
            var navigationPage = NavigationState.NavigationPage;
            if (navigationPage == null) {
                return;
            } else {
                // The toolbar item takes a caption, an icon name from PlatformHelper chosen
                // against the bar background color, the async send action, primary order and
                // priority 0.
                var documentButton = new ToolbarItem (
                    GlobalResources.Send,
                    PlatformHelper.PictureName (
                        "send",
                        "send",
                        "send_wp",
                        DesignStyleHelper.ConvertFromHex (LogicState.CurrentDataContent.DesignStyleSafe ().PageDefault.Bar.BackgroundColor)),
                    async () => await CreateNotification (),
                    ToolbarItemOrder.Primary,
                    0);

                // Quick hack to remove unwanted buttons
                MenuSelection.RemoveToolBarItem (navigationPage, documentButton.Text);

                navigationPage.ToolbarItems.Add (documentButton);
            }
        }

        /// <summary>
        /// Collects the active language's text and checks that a short message exists. It then
        /// shows the waiting indicator, builds the request from the switches, saved texts and
        /// pickers, and queues it. The answer comes back through CallResultOk or CallInvalidResult.
        /// </summary>
        private async Task CreateNotification ()
        {
            // Retrieve languages informations
            foreach (var languageElement in this.languageButtons.Where (e => !e.Value.Button.IsEnabled)) {
                this.translatedShortContents[languageElement.Key] = this.shortContentEditor.Text;
                this.translatedLongContents[languageElement.Key] = this.longContentEditor.Text;
            }
            // At least one language needs a non-empty short message. Otherwise an alert is shown
            // and nothing is sent; the waiting indicator has not been shown yet at this point.
            if (!this.translatedShortContents.Any (c => !string.IsNullOrEmpty (c.Value))) {
                await NavigationState.NavigationPage.DisplayAlert (GlobalResources.GeneralError, GlobalResources.Form_FillRequiredFields, GlobalResources.Ok);
                return;
            }

            this.pageBase?.ShowWaiting ();
            UiHelper.TrackAnalyticsEvent (AnalyticsEvent.Category.NavigationBarAction, AnalyticsEvent.EventName.NavigationBarAction.OpenBrowser, $"User: {Settings.Account?.Email ?? "unkwnown"}");
            // Message maps each language's API key from GetApiParameter to its text, empty entries
            // included; FR "Salut" with DE "" gives two keys, the DE one empty. For Body, ?? binds
            // tighter than ?:, so the test is (mailSwitch?.IsToggled ?? false). The body
            // dictionary is filled only when the email switch exists and is on; otherwise it is
            // empty.
            CreateNotificationRequest createRequest = new CreateNotificationRequest {
                DeviceId = UiHelper.DeviceId,
                Token = Settings.Account?.Token,
                Author = Settings.Account?.Email ?? "unknown",
                NotificationCategoryIds = this.categorySwitches.Where (s => s.Value.IsToggled).Select (s => s.Key).ToList (),
                Message = this.translatedShortContents.Select (e => new KeyValuePair<string, string> (e.Key.GetApiParameter (), e.Value)).ToDictionary (x => x.Key, y => y.Value),
                Body = this.mailSwitch?.IsToggled ?? false ?
                    this.translatedLongContents.Select (e => new KeyValuePair<string, string> (e.Key.GetApiParameter (), e.Value)).ToDictionary (x => x.Key, y => y.Value) :
                    new Dictionary<string, string> { },
                EmailEnabled = this.mailSwitch?.IsToggled ?? false,
                SmsEnabled = this.smsSwitch?.IsToggled ?? false,
                ScheduledDate = null
            };

            // For the Android picker, index 0 or -1 (nothing chosen, or no list loaded yet) sends
            // no linked page. For the SfPicker, only a null SelectedItem does.
            if (this.linkedPagePicker != null) {
                createRequest.LinkedPageId = this.linkedPagePicker.SelectedIndex <= 0 ? (int?)null : (this.linkedPagePicker.SelectedItem as AvailableLinkablePage).ElementId;
            } else {
                createRequest.LinkedPageId = this.linkedPagePickerSf.SelectedItem == null ? (int?)null : (this.linkedPagePickerSf.SelectedItem as AvailableLinkablePage).ElementId;
            }

            // The receipt is chosen with the same rule as the linked page.
            if (this.receiptsPicker != null) {
                createRequest.NotificationReceiptId = this.receiptsPicker.SelectedIndex <= 0 ? (int?)null : (this.receiptsPicker.SelectedItem as AvailableNotificationReceipt).ReceiptId;
            } else {
                createRequest.NotificationReceiptId = this.receiptsPickerSf.SelectedItem == null ? (int?)null : (this.receiptsPickerSf.SelectedItem as AvailableNotificationReceipt).ReceiptId;
            }

            // The role is chosen with the same rule. RoleId is already a string, so no nullable
            // cast is needed.
            if (this.rolesPicker != null) {
                createRequest.Role = this.rolesPicker.SelectedIndex <= 0 ? null : (this.rolesPicker.SelectedItem as AvailableRole).RoleId;
            } else {
                createRequest.Role = this.rolesPickerSf.SelectedItem == null ? null : (this.rolesPickerSf.SelectedItem as AvailableRole).RoleId;
            }

            // The request travels inside the CallerWaiting that is queued on PageBase.
            CallerWaiting callerWaiting = new CallerWaiting (CallKind.CreateNotification, UiHelper.LanguageForApiCall, false, createRequest);
            // Asynchronous sending
            await this.pageBase.EnqueueCaller (callerWaiting);
        }

        /// <summary>
        /// Returns the same Uri for every caller, built from a constant address.
        /// </summary>
        public System.Uri AlternativeWebpage (CallerWaiting callerWaiting)
        {
            return new System.Uri (string.Format (CultureInfo.InvariantCulture, "http://www.vendor.example/", UiHelper.LanguageForApiCall));
        }

        /// <summary>
        /// Forwards the completion of any call to PageBase.
        /// </summary>
        public void TaskDone (CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            this.pageBase?.TaskDone (callerWaiting, result, raisedException);
        }

        /// <summary>
        /// For an invalid answer, only the waiting indicator is hidden, on the main thread, and the
        /// form keeps what was typed. A null caller throws ArgumentNullException.
        /// </summary>
        public void CallInvalidResult (CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
                throw new ArgumentNullException (nameof (callerWaiting));

            Device.BeginInvokeOnMainThread (new Action (() => {
                this.pageBase?.HideWaiting ();
            }));
        }

        /// <summary>
        /// Dispatches by CallKind. A CreateNotification answer shows an error alert or a success
        /// alert, and a GetAvailableLinkablePages answer fills the pickers. All UI work is posted
        /// to the main thread.
        /// </summary>
        public void CallResultOk (CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
                throw new ArgumentNullException (nameof (callerWaiting));

            if (callerWaiting.CallKind == CallKind.CreateNotification) {
                CreateNotificationResult response = result as CreateNotificationResult;
                // A missing or error-bearing answer keeps the form contents, so the user can
                // correct them and send again.
                if (response == null || response.Errors.Count > 0) {
                    Device.BeginInvokeOnMainThread (new Action (async () => {
                        this.pageBase.HideWaiting ();
                        // With a null response, response?.Errors.Count is a null int?, so the
                        // comparison is false and the generic message is shown. Otherwise the
                        // first error's message is shown.
                        await NavigationState.NavigationPage.DisplayAlert (GlobalResources.GeneralError, response?.Errors.Count > 0 ? response.Errors[0].ErrorMessage : GlobalResources.GeneralErrorMessage, GlobalResources.Ok);
                    }));
                    return;
                } else {
                    Device.BeginInvokeOnMainThread (new Action (async () => {
                        // The fields are cleared before the success alert is awaited.
                        this.CleanFields ();

                        this.pageBase?.HideWaiting ();

                        await NavigationState.NavigationPage.DisplayAlert (GlobalResources.GeneralInformation, GlobalResources.NotificationCreated, GlobalResources.Ok);
                    }));
                    return;
                }
            }

            if (callerWaiting.CallKind == CallKind.GetAvailableLinkablePages) {
                // Stored before the main-thread dispatch; the Cancel handlers later read their
                // lists from it.
                this.availableLinkablePagesResponse = result as AvailableLinkablePagesResponse;

                Device.BeginInvokeOnMainThread (new Action (() => {
                    if (this.availableLinkablePagesResponse != null) {
                        // A "-" entry with ElementId 0 is inserted into the response's own list.
                        // The Cancel handlers, which re-sort this list, therefore find it too.
                        this.availableLinkablePagesResponse.AvailablePages.Insert (0, new AvailableLinkablePage {
                            ElementId = 0,
                            ElementText = "-"
                        });
                        if (this.linkedPagePicker != null) {
                            // Pickers get a sorted copy, and index 0 selects the first item in
                            // that sorted order.
                            this.linkedPagePicker.ItemsSource = this.availableLinkablePagesResponse.AvailablePages.OrderBy (i => i.ElementText).ToList ();
                            this.linkedPagePicker.SelectedIndex = 0;
                        } else {
                            var datas = this.availableLinkablePagesResponse.AvailablePages.OrderBy (i => i.ElementText).ToList ();
                            this.linkedPagePickerSf.ItemsSource = datas;
                            this.linkedPagePickerSf.SelectedIndex = 0;
                        }

                        // Insert is skipped when the receipts list is null, and the null check
                        // that follows handles that case. After the insert, a Count greater than 1
                        // means the server sent at least one real receipt.
                        this.availableLinkablePagesResponse.AvailableNotificationReceipts?.Insert (0, new AvailableNotificationReceipt {
                            ReceiptId = 0,
                            ReceiptText = "-"
                        });
                        if (this.availableLinkablePagesResponse.AvailableNotificationReceipts != null && this.availableLinkablePagesResponse.AvailableNotificationReceipts.Count > 1) {
                            if (this.receiptsPicker != null) {
                                this.receiptsPicker.ItemsSource = this.availableLinkablePagesResponse.AvailableNotificationReceipts.OrderBy (i => i.ReceiptText).ToList ();
                                this.receiptsPicker.SelectedIndex = 0;
                                this.receiptsLabel.IsVisible = true;
                                this.receiptsPicker.IsVisible = true;
                            } else {
                                var datas = this.availableLinkablePagesResponse.AvailableNotificationReceipts.OrderBy (i => i.ReceiptText).ToList ();
                                this.receiptsPickerSf.ItemsSource = datas;
                                this.receiptsPickerSf.SelectedIndex = 0;
                                this.receiptsLabel.IsVisible = true;
                                this.receiptsPickerEditor.IsVisible = true;
                            }
                        }

                        // Placeholder role with an empty RoleId, which matches the initial
                        // selectedRole. As with receipts, Count > 1 below means at least one real
                        // role was sent.
                        this.availableLinkablePagesResponse.AvailableRoles?.Insert (0, new AvailableRole {
                            RoleId = string.Empty,
                            RoleText = "-"
                        });
                        if (this.availableLinkablePagesResponse.AvailableRoles != null && this.availableLinkablePagesResponse.AvailableRoles.Count > 1) {
                            if (this.rolesPicker != null) {
                                this.rolesPicker.ItemsSource = this.availableLinkablePagesResponse.AvailableRoles.OrderBy (i => i.RoleText).ToList ();
                                this.rolesPicker.SelectedIndex = 0;
                                this.rolesLabel.IsVisible = true;
                                this.rolesPicker.IsVisible = true;
                            } else {
                                var datas = this.availableLinkablePagesResponse.AvailableRoles.OrderBy (i => i.RoleText).ToList ();
                                this.rolesPickerSf.ItemsSource = datas;
                                this.rolesPickerSf.SelectedIndex = 0;
                                this.rolesLabel.IsVisible = true;
                                this.rolesPickerEditor.IsVisible = true;
                            }
                        }
                    }

                    // The indicator is hidden even when the answer is null; in that case the
                    // pickers stay empty.
                    this.pageBase?.HideWaiting ();
                }));
                return;
            }
        }

        /// <summary>
        /// Row view for the SfPicker dialogs: a label bound to the text property of the item, with
        /// one constructor per item type.
        /// </summary>
        class PickerCustomView : ContentView
        {
            /// <summary>
            /// Binds the label to ElementText of the page set as BindingContext.
            /// </summary>
            public PickerCustomView (AvailableLinkablePage linkedPage)
            {
                var name = new LabelExtended () { MaxLinesExtended = 3, FontSize = 14 };
                this.VerticalOptions = LayoutOptions.Fill;
                this.HorizontalOptions = LayoutOptions.Fill;
                this.HeightRequest = 100;
                this.BindingContext = linkedPage;
                this.Padding = new Thickness (30, 0, 30, 0);

                name.SetBinding (Label.TextProperty, "ElementText");

                this.Content = name;
            }

            /// <summary>
            /// Binds the label to ReceiptText of the receipt set as BindingContext.
            /// </summary>
            public PickerCustomView (AvailableNotificationReceipt receipt)
            {
                var name = new LabelExtended () { MaxLinesExtended = 3, FontSize = 14 };
                this.VerticalOptions = LayoutOptions.Fill;
                this.HorizontalOptions = LayoutOptions.Fill;
                this.HeightRequest = 100;
                this.BindingContext = receipt;
                this.Padding = new Thickness (30, 0, 30, 0);

                name.SetBinding (Label.TextProperty, "ReceiptText");

                this.Content = name;
            }

            /// <summary>
            /// Binds the label to RoleText of the role set as BindingContext.
            /// </summary>
            public PickerCustomView (AvailableRole role)
            {
                var name = new LabelExtended () { MaxLinesExtended = 3, FontSize = 14 };
                this.VerticalOptions = LayoutOptions.Fill;
                this.HorizontalOptions = LayoutOptions.Fill;
                this.HeightRequest = 100;
                this.BindingContext = role;
                this.Padding = new Thickness (30, 0, 30, 0);

                name.SetBinding (Label.TextProperty, "RoleText");

                this.Content = name;
            }
        }
    }
}
