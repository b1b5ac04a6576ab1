/*
 * Shows a server-described form for creating or editing one project and sends the entered values
 * back. The constructor lays out an empty scrolling area with Cancel and Save buttons, then queues
 * a load request. Its response, handled in CallResultOk, is kept in createOrModifyProjectResponse
 * and turned into input views by PrepareForm. The formViews dictionary links each field name to
 * its view, so SaveButtonClicked, the GPS handler and the reverse-geocoding handler can read or
 * fill fields by name. Dates on non-Android platforms go through a shared popup whose chosen
 * values live in formViewDates, while a toggled GPS tracker writes coordinates into the form and
 * triggers an address lookup.
 */
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Specific.Logic.ObvaDex;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

namespace MobileApp.Specific.Ui.ObvaDex
{
    /// <summary>
    /// Implements IApiCallerDone; CallResultOk switches on the CallKind of each finished call and
    /// covers the three kinds this page queues: loading the form, saving it and reverse geocoding.
    /// </summary>
    public class CreateOrModifyProjectObvaDex : ContentPageExtended, IApiCallerDone
    {
        /// <summary>
        /// Helper built with this page; it wraps the layout through PreparePanel, shows and hides
        /// the waiting indicator and queues API calls through EnqueueCaller, and TaskDone forwards
        /// to it.
        /// </summary>
        private PageBase pageBase;
        private DataContentPageElement contentElement;
        /// <summary>
        /// Style of this page's element, used for padding, background, buttons and most inputs;
        /// currentDesignStyleApp below is the app-wide default page style, used for the title,
        /// picker colours, the date popup and the non-Android date entries.
        /// </summary>
        private DesignStylePage currentDesignStyleElement;
        private DesignStylePage currentDesignStyleApp;
        private StackLayout completeContainer;

        /// <summary>
        /// Holds the generated form rows; PrepareForm clears and refills it, so BuildLayout must
        /// have created it before the first response is applied.
        /// </summary>
        private StackLayoutDefault container;

        private ButtonViewDefault saveButton;
        private ButtonViewDefault cancelButton;

        /// <summary>
        /// Horizontal row placed below the scroll area, holding Cancel and Save side by side so
        /// they stay outside the scrolling form.
        /// </summary>
        private StackLayoutDefault stackActions;

        private bool firstAppearing = true;

        /// <summary>
        /// Read once from the ObvaDexManager singleton when the page is created, before the
        /// constructor body runs. It is sent as ProjectId in both the load and the save request,
        /// and a value above zero switches the action button label from Create to Save.
        /// </summary>
        private int selectedProjectId = ObvaDexManager.Instance().SelectedProjectIdInPlanification;

        /// <summary>
        /// Last accepted load or save response. Its FormEditor lists the fields to collect on save
        /// and names the latitude, longitude, address, zip, city and country fields that GPS and
        /// geocoding fill. Set only after CheckIfNoWarningAndError passes.
        /// </summary>
        private ProjectCreateOrModifyResponse createOrModifyProjectResponse;
        private GPSLocalizationManager gpsLocalizationManager;
        /// <summary>
        /// Last accepted GPS fix. It is kept when tracking is stopped, so after a restart the
        /// fields only change once a new fix is more than 20 away from it.
        /// </summary>
        private GPSCoordinate gpsCurrentCoordinate;
        /// <summary>
        /// Geo-picker button of the most recently built row with IsGeoPicker; if several rows set
        /// that flag, only the last one's image is switched by PickPositionClicked.
        /// </summary>
        private ImageButton positionPickerButton;
        /// <summary>
        /// Date popup rebuilt by PrepareForm; one instance and its view serve every date entry, and
        /// datePickerTarget tells which field the result belongs to.
        /// </summary>
        private PickerDateModal pickerDatePopup;
        private View pickerDatePopupView;
        /// <summary>
        /// True while the date popup page is pushed, so the hardware back button closes the popup
        /// instead of leaving the page.
        /// </summary>
        private bool popupDisplayed;
        /// <summary>
        /// FieldName of the date field whose entry opened the popup; set on focus and cleared to
        /// null after OK or Cancel.
        /// </summary>
        private string datePickerTarget;

        /// <summary>
        /// Maps each FieldName to the view created for it. Dictionary.Add is used to fill it, so
        /// field names must be unique within one form; a duplicate throws.
        /// </summary>
        private IDictionary<string, View> formViews = new Dictionary<string, View>();
        /// <summary>
        /// Chosen date per date FieldName, filled only on non-Android platforms, where the entry
        /// shows text and the popup picks the value; null means no date. SaveButtonClicked reads
        /// it.
        /// </summary>
        private IDictionary<string, DateTime?> formViewDates = new Dictionary<string, DateTime?>();
        /// <summary>
        /// Reverse lookup from a date Entry to its FieldName, used by the Focused handler to find
        /// which field was tapped.
        /// </summary>
        private IDictionary<Entry, string> formDateEntries = new Dictionary<Entry, string>();

        /// <summary>
        /// Order matters here: the layout is built and installed before GetContent queues the load,
        /// because applying the response fills container. GetContent dispatches to the main thread,
        /// so the request is queued after the constructor has returned.
        /// </summary>
        public CreateOrModifyProjectObvaDex(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null)
            {
                throw new ArgumentNullException("contentElement");
            }

            this.contentElement = contentElement;
            IsModal = isModal;
            UiHelper.RefreshNavigationAndStatusBar(contentElement);
            
            this.pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());
            this.currentDesignStyleElement = this.contentElement.DesignStylePageSafe();
            // The app-wide default page style comes from the current data content held by
            // LogicState, separate from this element's own style.
            this.currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            this.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleElement.Background.BackgroundColor);

            this.Title = UiHelper.FormatBarTitle(this.contentElement.Title, this.currentDesignStyleApp);

            this.Content = pageBase.PreparePanel(this.BuildLayout(), false);
            this.GetContent();
            // pageBase.OnAppearing is called here once per construction, not from this page's
            // OnAppearing override.
            pageBase.OnAppearing();
        }

        #region Inherited Events

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (this.firstAppearing)
            {
                this.firstAppearing = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// While the date popup is up, back acts like its Cancel button and returning true consumes
        /// the press; that handler reads neither argument, so nulls are passed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (popupDisplayed)
            {
                PickerDatePopupCancelClicked(null, null);
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        /// <summary>
        /// Stops GPS tracking and detaches the location handler when the page is destroyed, the
        /// same cleanup PickPositionClicked does on its second press but without the toast. Nulling
        /// the field is how PickPositionClicked knows tracking is off.
        /// </summary>
        protected override void PageDestroyedHook()
        {
            base.PageDestroyedHook();
            if (gpsLocalizationManager != null)
            {
                gpsLocalizationManager.Clean();
                gpsLocalizationManager.LocationChangedDelegate -= OnLocationUpdatedDelegate;
                gpsLocalizationManager = null;
            }
        }
        #endregion

        #region Privates
        /// <summary>
        /// Builds the fixed shell: a vertical stack holding a ScrollView around the form container
        /// and, under it, the action row. Form fields are added later by PrepareForm.
        /// </summary>
        private View BuildLayout()
        {
            completeContainer = new StackLayoutDefault()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Spacing = 0
            };

            // The form area keeps the element style's left and right padding but uses 2 units at
            // top and bottom, with 1 unit between rows.
            container = new StackLayoutDefault()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(this.currentDesignStyleElement.Padding.Left, 2, this.currentDesignStyleElement.Padding.Right, 2),
                Spacing = 1,
            };

            stackActions = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 5,
                Margin = new Thickness(3, 3, 3, 3 + (Device.RuntimePlatform == "iOS" ? 18 : 0)),
            };

            this.cancelButton = new ButtonViewDefault(this.currentDesignStyleElement)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Button =
                {
                    Text = GlobalResources.Cancel
                }
            };
            // The command runs only when DoubleTapChecker.CheckDoubleTap returns true; otherwise
            // the tap is dropped.
            this.cancelButton.Button.Command = new Command(() => {
                // Prevent double clic
                if (!DoubleTapChecker.CheckDoubleTap())
                {
                    return;
                }
                this.CancelButtonClicked(this, null);
            });
            stackActions.Children.Add(this.cancelButton);

            // Labelled Save when a project id above zero was selected and Create otherwise; both
            // cases send the same save call kind.
            this.saveButton = new ButtonViewDefault(this.currentDesignStyleElement)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Button =
                {
                    Text = selectedProjectId > 0 ? GlobalResources.Save : GlobalResources.Create
                }
            };
            this.saveButton.Button.Command = new Command(() => {
                // Prevent double clic
                if (!DoubleTapChecker.CheckDoubleTap())
                {
                    return;
                }
                this.SaveButtonClicked(this, null);
            });
            stackActions.Children.Add(this.saveButton);

            // The scroll area is added first and the action row second, so the buttons sit below
            // the form.
            completeContainer.Children.Add(new ScrollView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Content = container
            });
            completeContainer.Children.Add(stackActions);

            return completeContainer;
        }
        #endregion

        #region Events
        /// <summary>
        /// Pops this page from the shared navigation stack on the main thread without sending
        /// anything, so values typed into the form are discarded.
        /// </summary>
        private void CancelButtonClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () => {
                await NavigationState.NavigationPage.PopAsync();
            });
        }

        /// <summary>
        /// Collects the current value of each field listed in the last response, converts it to
        /// text and queues the save call. Elements are rebuilt with only FieldName and
        /// CurrentValue, so labels, field types and combo items are not sent back.
        /// </summary>
        private void SaveButtonClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () => {
                ProjectCreateOrModifyRequest request = new ProjectCreateOrModifyRequest()
                {
                    EmployeeUser = Settings.Account.Email,
                    ProjectId = selectedProjectId,
                    FormEditor = new FormEditorContainer()
                    {
                        FormElements = new List<FormElementContainer>()
                    }
                };
                // Walks the response's field list rather than formViews, so the request follows
                // the server's field order, and elements without a view, such as an unhandled
                // field type, are left out.
                foreach (FormElementContainer formElementContainer in createOrModifyProjectResponse.FormEditor.FormElements)
                {
                    if (formViews.ContainsKey(formElementContainer.FieldName))
                    {
                        View view = formViews[formElementContainer.FieldName];
                        // Each branch casts the stored view to the type PrepareForm created for
                        // that field type, so both methods must keep the same type-to-view
                        // mapping.
                        if (formElementContainer.FormFieldType == (int)WelvaVan.DataObjects.Enums.FormFieldTypeEnum.TextField)
                        {
                            request.FormEditor.FormElements.Add(
                                new FormElementContainer()
                                {
                                    FieldName = formElementContainer.FieldName,
                                    CurrentValue = (view as EntryViewDefault).Entry.Text
                                });
                        }
                        else if (formElementContainer.FormFieldType == (int)WelvaVan.DataObjects.Enums.FormFieldTypeEnum.TextAreaField)
                        {
                            request.FormEditor.FormElements.Add(
                                new FormElementContainer()
                                {
                                    FieldName = formElementContainer.FieldName,
                                    CurrentValue = (view as EditorViewDefault).Editor.Text
                                });
                        }
                        else if (formElementContainer.FormFieldType == (int)WelvaVan.DataObjects.Enums.FormFieldTypeEnum.DoubleField)
                        {
                            request.FormEditor.FormElements.Add(
                                new FormElementContainer()
                                {
                                    FieldName = formElementContainer.FieldName,
                                    CurrentValue = (view as NumericEntryViewDefault).NumericEntry.Text
                                });
                        }
                        else if (formElementContainer.FormFieldType == (int)WelvaVan.DataObjects.Enums.FormFieldTypeEnum.BooleanField)
                        {
                            // Sent as "True" or "False"; PrepareForm compares CurrentValue with
                            // true.ToString(), which is "True", so a saved checked value reloads
                            // as checked.
                            request.FormEditor.FormElements.Add(
                                new FormElementContainer()
                                {
                                    FieldName = formElementContainer.FieldName,
                                    CurrentValue = (view as CheckBox).IsChecked.ToString(CultureInfo.InvariantCulture)
                                });
                        }
                        else if (formElementContainer.FormFieldType == (int)WelvaVan.DataObjects.Enums.FormFieldTypeEnum.DateField)
                        {
                            string fieldValue = null;
                            // Android fields were built as DatePickerNullable and hold their own
                            // date; other platforms keep it in formViewDates because their Entry
                            // only shows formatted text. Both send yyyyMMdd, or null when no date
                            // is set.
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                // Picker handled by Nullable
                                fieldValue = (view as DatePickerNullable).NullableDate.HasValue ? (view as DatePickerNullable).NullableDate.Value.ToString("yyyyMMdd") : null;
                            }
                            else
                            {
                                // The key is present for every non-Android date field because
                                // PrepareForm adds it together with the view.
                                DateTime? currentDate = formViewDates[formElementContainer.FieldName];
                                fieldValue = currentDate.HasValue ? currentDate.Value.ToString("yyyyMMdd") : null;
                            }
                            
                            request.FormEditor.FormElements.Add(
                                new FormElementContainer()
                                {
                                    FieldName = formElementContainer.FieldName,
                                    CurrentValue = fieldValue
                                });
                        }
                        else if (formElementContainer.FormFieldType == (int)WelvaVan.DataObjects.Enums.FormFieldTypeEnum.ComboField)
                        {
                            // SelectedIndex maps straight into ComboItems because the picker's
                            // ItemsSource was built from ComboItems in the same order. An index of
                            // -1, nothing chosen, sends null.
                            Picker pickerInput = view as Picker;
                            string comboValue = null;
                            if (pickerInput.SelectedIndex >= 0)
                            {
                                comboValue = formElementContainer.ComboItems[pickerInput.SelectedIndex].Value;
                            }
                            request.FormEditor.FormElements.Add(
                                new FormElementContainer()
                                {
                                    FieldName = formElementContainer.FieldName,
                                    CurrentValue = comboValue
                                });
                        }
                    }
                }
                // Save uses its own CallKind so CallResultOk can tell this reply apart from the
                // initial load; the waiting indicator shown here is hidden at the end of
                // CallResultOk.
                CallerWaiting callerWaiting = new CallerWaiting(CallKind.ObvaDexSaveCreateOrModifyProject, UiHelper.LanguageForApiCall, false, request);
                pageBase.ShowWaiting();
                await pageBase.EnqueueCaller(callerWaiting);
            });
        }
        #endregion

        #region Methods Apis
        /// <summary>
        /// Requests the form for selectedProjectId. Unlike the save request, this one carries only
        /// the user and the project id, with no FormEditor.
        /// </summary>
        private void GetContent()
        {
            Device.BeginInvokeOnMainThread(async () => {
                ProjectCreateOrModifyRequest request = new ProjectCreateOrModifyRequest()
                {
                    EmployeeUser = Settings.Account.Email,
                    ProjectId = selectedProjectId
                };
                CallerWaiting callerWaiting = new CallerWaiting(CallKind.ObvaDexCreateOrModifyProject, UiHelper.LanguageForApiCall, false, request);
                pageBase.ShowWaiting();
                await pageBase.EnqueueCaller(callerWaiting);
            });
        }

        /// <summary>
        /// Toggles GPS tracking; a null gpsLocalizationManager means off. The first press creates
        /// one, subscribes to location changes, switches the button to image 29 and starts it. The
        /// next press cleans it up, unsubscribes, shows a toast and restores image 28.
        /// </summary>
        private void PickPositionClicked(object sender, EventArgs e)
        {
            if (gpsLocalizationManager == null)
            {
                gpsLocalizationManager = new GPSLocalizationManager(false);
                // Removing before adding keeps the handler attached only once to this instance.
                gpsLocalizationManager.LocationChangedDelegate -= OnLocationUpdatedDelegate;
                gpsLocalizationManager.LocationChangedDelegate += OnLocationUpdatedDelegate;
                Device.BeginInvokeOnMainThread(async () => {
                    positionPickerButton.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(29);
                    // Checked again inside the dispatched lambda because a second press may have
                    // nulled the field before the lambda runs.
                    if (gpsLocalizationManager != null)
                    {
                        await gpsLocalizationManager?.Initiate();
                    }
                });
            }
            else
            {
                gpsLocalizationManager.Clean();
                gpsLocalizationManager.LocationChangedDelegate -= OnLocationUpdatedDelegate;
                gpsLocalizationManager = null;
                DependencyService.Get<INotificationHook>().SendToast(GlobalResources.LocalizationStopped);
                Device.BeginInvokeOnMainThread(() => {
                    positionPickerButton.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(28);
                });
            }
        }

        /// <summary>
        /// Ignores fixes until the position moves: the first fix is accepted, and later ones only
        /// when DistanceBetweenTwoCoordinates reports more than 20 from the last accepted fix. An
        /// accepted fix fills the latitude and longitude fields named by the response, then
        /// requests an address.
        /// </summary>
        private void OnLocationUpdatedDelegate(object sender, LocationChangedArgs e)
        {
            if (gpsCurrentCoordinate == null || GPSLocalizationManager.DistanceBetweenTwoCoordinates(this.gpsCurrentCoordinate, e.Coordinate) > 20)
            {
                gpsCurrentCoordinate = e.Coordinate;
                Device.BeginInvokeOnMainThread(() => {
                    
                    if (!String.IsNullOrEmpty(createOrModifyProjectResponse.FormEditor.LatitudeField))
                    {
                        // The formViews indexer throws if the named field has no view; the as cast
                        // gives null when the view is not a numeric entry, and the write is then
                        // skipped.
                        NumericEntryViewDefault latitudeInput = formViews[createOrModifyProjectResponse.FormEditor.LatitudeField] as NumericEntryViewDefault;
                        if (latitudeInput != null)
                        {
                            // Rounded to UiConstants.GpsPositionRoundedDecimals places and
                            // formatted with the invariant culture, so the separator is a dot
                            // whatever the device language; with a setting of 5, for example,
                            // 12.3456789 becomes 12.34568.
                            latitudeInput.NumericEntry.Text = Math.Round(gpsCurrentCoordinate.Latitude, UiConstants.GpsPositionRoundedDecimals).ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    if (!String.IsNullOrEmpty(createOrModifyProjectResponse.FormEditor.LongitudeField))
                    {
                        NumericEntryViewDefault longitudeInput = formViews[createOrModifyProjectResponse.FormEditor.LongitudeField] as NumericEntryViewDefault;
                        if (longitudeInput != null)
                        {
                            longitudeInput.NumericEntry.Text = Math.Round(gpsCurrentCoordinate.Longitude, UiConstants.GpsPositionRoundedDecimals).ToString(CultureInfo.InvariantCulture);
                        }
                    }

                    // Uses the full-precision coordinates, not the rounded text written into the
                    // fields.
                    Geolocate(gpsCurrentCoordinate.Latitude, gpsCurrentCoordinate.Longitude);
                });
            }
        }

        /// <summary>
        /// Queues a reverse-geocoding call for the coordinates without awaiting it; CallResultOk
        /// handles the reply under CallKind.ObvaDexGeoLocalization and fills the address fields.
        /// </summary>
        private void Geolocate(double latitude, double longitude)
        {
            GeolocalizationRequest request = new GeolocalizationRequest()
            {
                EmployeeUser = Settings.Account.Email,
                Latitude = latitude,
                Longitude = longitude
            };
            CallerWaiting callerWaiting = new CallerWaiting(CallKind.ObvaDexGeoLocalization, UiHelper.LanguageForApiCall, false, request);
            pageBase.ShowWaiting();
            pageBase.EnqueueCaller(callerWaiting);
        }
        #endregion

        #region Form
        /// <summary>
        /// Rebuilds the whole form from a FormEditorContainer. All views and the three lookup
        /// dictionaries are cleared first, so the method can run again when a save returns the form
        /// without hitting duplicate keys. Each element gets one horizontal row.
        /// </summary>
        private void PrepareForm(FormEditorContainer formEditorContainer)
        {
            container.Children.Clear();
            formViews.Clear();
            formViewDates.Clear();
            formDateEntries.Clear();

            List<Entry> entries = new List<Entry>();

            Thickness labelMargin = new Thickness(5, 15, 0, 0);
            Thickness labelPadding = new Thickness(0);
            double labelFontSize = 14;

            // A fresh date popup is built on every rebuild; its events are removed before being
            // added, so each handler is attached only once to it.
            pickerDatePopup = new PickerDateModal(currentDesignStyleApp, true, true, true);
            pickerDatePopupView = pickerDatePopup.BuildView();
            pickerDatePopup.OkClicked -= PickerDatePopupOkClicked;
            pickerDatePopup.OkClicked += PickerDatePopupOkClicked;
            pickerDatePopup.CancelClicked -= PickerDatePopupCancelClicked;
            pickerDatePopup.CancelClicked += PickerDatePopupCancelClicked;

            foreach (FormElementContainer formElement in formEditorContainer.FormElements)
            {
                // Labels go into container directly, ahead of this row, which is added at the end
                // of the loop, so they appear above their input.
                StackLayoutDefault stackLayout = new StackLayoutDefault() { Orientation = StackOrientation.Horizontal };
                if (formElement.FormFieldType == (int)WelvaVan.DataObjects.Enums.FormFieldTypeEnum.TextField)
                {
                    EntryViewDefault input = new EntryViewDefault(currentDesignStyleElement)
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };
                    input.Entry.BackgroundColor = Color.White;
                    input.Entry.Text = formElement.CurrentValue;
                    // When LabelNoPlaceHolder is true the label is a separate line above the
                    // input; when false it becomes the input's placeholder text. The text area and
                    // numeric fields follow the same rule.
                    if (formElement.LabelNoPlaceHolder)
                    {
                        container.Children.Add(new LabelViewDefault(currentDesignStyleElement)
                        {
                            Label =
                            {
                                Text = formElement.Label,
                                FontSize = labelFontSize,
                                Margin = labelMargin,
                                Padding = labelPadding
                            }
                        });
                    }
                    else
                    {
                        input.Entry.Placeholder = formElement.Label;
                    }
                    stackLayout.Children.Add(input);
                    entries.Add(input.Entry);
                    formViews.Add(formElement.FieldName, input);
                }
                else if (formElement.FormFieldType == (int)WelvaVan.DataObjects.Enums.FormFieldTypeEnum.TextAreaField)
                {
                    EditorViewDefault input = new EditorViewDefault(currentDesignStyleElement)
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };
                    // Multi-line fields get a fixed height request of 150 units.
                    input.Editor.HeightRequest = 150;
                    input.Editor.Text = formElement.CurrentValue;
                    if (formElement.LabelNoPlaceHolder)
                    {
                        container.Children.Add(new LabelViewDefault(currentDesignStyleElement)
                        {
                            Label =
                            {
                                Text = formElement.Label,
                                FontSize = labelFontSize,
                                Margin = labelMargin,
                                Padding = labelPadding
                            }
                        });
                    }
                    else
                    {
                        input.Editor.Placeholder = formElement.Label;
                    }
                    stackLayout.Children.Add(input);
                    formViews.Add(formElement.FieldName, input);
                }
                else if (formElement.FormFieldType == (int)WelvaVan.DataObjects.Enums.FormFieldTypeEnum.DoubleField)
                {
                    NumericEntryViewDefault input = new NumericEntryViewDefault(currentDesignStyleElement)
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };
                    input.NumericEntry.Text = formElement.CurrentValue;
                    if (formElement.LabelNoPlaceHolder)
                    {
                        container.Children.Add(new LabelViewDefault(currentDesignStyleElement)
                        {
                            Label =
                            {
                                Text = formElement.Label,
                                FontSize = labelFontSize,
                                Margin = labelMargin,
                                Padding = labelPadding
                            }
                        });
                    }
                    else
                    {
                        input.NumericEntry.Placeholder = formElement.Label;
                    }
                    stackLayout.Children.Add(input);
                    formViews.Add(formElement.FieldName, input);
                }
                else if (formElement.FormFieldType == (int)WelvaVan.DataObjects.Enums.FormFieldTypeEnum.BooleanField)
                {
                    // The checkbox and its label share one inner row; when LabelNoPlaceHolder is
                    // set, the row gets the same 15-unit top spacing a separate label line would
                    // have.
                    StackLayoutDefault yesOrNoLayout = new StackLayoutDefault()
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Start,
                        Margin = formElement.LabelNoPlaceHolder ? new Thickness(0, labelMargin.Top, 0, 0) : new Thickness(0)
                    };
                    // Checked only when CurrentValue is exactly "True"; null, other text or a
                    // lowercase "true" gives an unchecked box.
                    CheckBox input = new CheckBox()
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        Color = ObvaDexManager.BrandColor,
                        IsChecked = formElement.CurrentValue == true.ToString()
                    };
                    yesOrNoLayout.Children.Add(input);
                    LabelViewDefault yesOrNoLabel = new LabelViewDefault(currentDesignStyleElement)
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center
                    };
                    yesOrNoLabel.Label.FontSize = 14;
                    yesOrNoLabel.Label.Text = formElement.Label;
                    yesOrNoLayout.Children.Add(yesOrNoLabel);
                    stackLayout.Children.Add(yesOrNoLayout);
                    // formViews stores the CheckBox itself, not its row, so SaveButtonClicked can
                    // read IsChecked directly.
                    formViews.Add(formElement.FieldName, input);
                }
                else if (formElement.FormFieldType == (int)WelvaVan.DataObjects.Enums.FormFieldTypeEnum.DateField)
                {
                    // CurrentValue is read as yyyyMMdd: characters 0-3 give the year, 4-5 the
                    // month and 6-7 the day. Null or empty gives no date, while a shorter or
                    // non-numeric string makes Substring or Convert.ToInt32 throw.
                    DateTime? currentDate = String.IsNullOrEmpty(formElement.CurrentValue) ? (DateTime?)null : new DateTime(Convert.ToInt32(formElement.CurrentValue.Substring(0, 4)), Convert.ToInt32(formElement.CurrentValue.Substring(4, 2)), Convert.ToInt32(formElement.CurrentValue.Substring(6, 2)));
                    // Android uses a nullable date picker that shows the current language's short
                    // date pattern; other platforms use a text Entry that opens the shared popup
                    // on focus.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        DatePickerNullable input = new DatePickerNullable()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Format = Languages.CultureForLanguage(Settings.CurrentLanguage).DateTimeFormat.ShortDatePattern,
                            NullableDate = currentDate,
                            Margin = formElement.LabelNoPlaceHolder ? new Thickness(0, labelMargin.Top, 0, 0) : new Thickness(0)
                        };
                        // Date fields always get a label line above the input, whatever
                        // LabelNoPlaceHolder says; on Android that flag only adds top margin.
                        container.Children.Add(new LabelViewDefault(currentDesignStyleElement)
                        {
                            Label =
                            {
                                Text = formElement.Label
                            }
                        });
                        stackLayout.Children.Add(input);
                        formViews.Add(formElement.FieldName, input);
                    }
                    else
                    {
                        // Built with the app style rather than the element style, with 10 units of
                        // margin above and below.
                        EntryViewDefault input = new EntryViewDefault(currentDesignStyleApp)
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.Start,
                            Margin = new Thickness(0, 10, 0, 10)
                        };
                        input.Entry.WidthRequest = 130;
                        // Shown as dd.MM.yyyy with the invariant culture, independent of the
                        // device language, while the value sent on save is yyyyMMdd.
                        input.Entry.Text = currentDate.HasValue ? currentDate.Value.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) : string.Empty;
                        input.Entry.Focused -= PickerDateEntry_Focused;
                        input.Entry.Focused += PickerDateEntry_Focused;
                        container.Children.Add(new LabelViewDefault(currentDesignStyleElement)
                        {
                            Label =
                            {
                                Text = formElement.Label
                            }
                        });
                        stackLayout.Children.Add(input);
                        // Three maps are filled for a non-Android date: entry to field name for
                        // the focus handler, field name to view, and field name to its current
                        // date.
                        formDateEntries.Add(input.Entry, formElement.FieldName);
                        formViews.Add(formElement.FieldName, input);
                        formViewDates.Add(formElement.FieldName, currentDate);
                    }
                }
                else if (formElement.FormFieldType == (int)WelvaVan.DataObjects.Enums.FormFieldTypeEnum.ComboField)
                {
                    // Picker items are the ComboItems texts in list order; Title shows the label
                    // whatever LabelNoPlaceHolder says.
                    Picker input = new Picker()
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Title = formElement.Label,
                        ItemsSource = formElement.ComboItems.Select(s => s.Text).ToList(),
                        ItemDisplayBinding = new Binding("."),
                        TextColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStyleApp.List.ItemTitleTextColor),
                        TitleColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStyleApp.List.ItemTitleTextColor),
                        Margin = new Thickness(5)
                    };
                    // Preselects the first item whose Value equals CurrentValue; with no match the
                    // picker stays unselected.
                    ComboItemContainer comboItem = formElement.ComboItems.FirstOrDefault(c => c.Value == formElement.CurrentValue);
                    if (comboItem != null)
                    {
                        input.SelectedIndex = formElement.ComboItems.IndexOf(comboItem);
                    }
                    if (formElement.LabelNoPlaceHolder)
                    {
                        container.Children.Add(new LabelViewDefault(currentDesignStyleElement)
                        {
                            Label =
                            {
                                Text = formElement.Label,
                                FontSize = labelFontSize,
                                Margin = labelMargin,
                                Padding = labelPadding
                            }
                        });
                    }
                    stackLayout.Children.Add(input);
                    formViews.Add(formElement.FieldName, input);
                }
                // IsGeoPicker adds a button at the end of this row whatever the field type; it
                // starts with image 28 and toggles GPS tracking through PickPositionClicked.
                if (formElement.IsGeoPicker)
                {
                    positionPickerButton = new ImageButton()
                    {
                        BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleElement.Button.BackgroundColor),
                        HeightRequest = 30,
                        WidthRequest = 30,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(28),
                        Aspect = Aspect.AspectFit,
                        Margin = new Thickness(5, 0)
                    };
                    positionPickerButton.Command = new Command(() => {
                        // Prevent double clic
                        if (!DoubleTapChecker.CheckDoubleTap())
                        {
                            return;
                        }
                        this.PickPositionClicked(this, null);
                    });
                    stackLayout.Children.Add(positionPickerButton);
                }

                container.Children.Add(stackLayout);
            }
        }

        /// <summary>
        /// Closing the popup is dispatched to the main thread, while reading the date and updating
        /// the field run right away in this handler. The chosen date, possibly null, is stored in
        /// formViewDates and shown as dd.MM.yyyy; unfocusing the entry lets the next tap raise
        /// Focused again and reopen the popup.
        /// </summary>
        private void PickerDatePopupOkClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () => {
                popupDisplayed = false;
                await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
            });
            DateTime? currentDate = pickerDatePopup.GetCurrentDate();
            if (!string.IsNullOrEmpty(datePickerTarget))
            {
                formViewDates[datePickerTarget] = currentDate;
                EntryViewDefault entry = formViews[datePickerTarget] as EntryViewDefault;
                if (entry != null)
                {
                    entry.Entry.Text = currentDate.HasValue ? currentDate.Value.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) : string.Empty;
                    entry.Entry.Unfocus();
                }
                datePickerTarget = null;
            }
        }

        /// <summary>
        /// Closes the popup without changing the stored date, unfocuses the entry so it can be
        /// tapped again and clears the target. The lookup uses datePickerTarget as its key, so it
        /// expects a target set earlier by PickerDateEntry_Focused.
        /// </summary>
        private void PickerDatePopupCancelClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () => {
                popupDisplayed = false;
                await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
                EntryViewDefault entry = formViews[datePickerTarget] as EntryViewDefault;
                if (entry != null)
                {
                    entry.Entry.Unfocus();
                }
                datePickerTarget = null;
            });
        }

        /// <summary>
        /// Opens the date popup when a non-Android date entry gains focus. It finds the field
        /// through formDateEntries, records it as the target, seeds the popup with the stored date
        /// and pushes a new PopupPage around the shared popup view. popupDisplayed is set before
        /// the push so back presses close the popup.
        /// </summary>
        private void PickerDateEntry_Focused(object sender, FocusEventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () => {
                var entry = e.VisualElement as Entry;
                var fieldName = formDateEntries[entry];

                datePickerTarget = fieldName;
                pickerDatePopup.DefineCurrentDate(formViewDates[fieldName]);

                PopupPage pickerDatePopupPage = new PopupPage()
                {
                    IsAnimationEnabled = false,
                    HasSystemPadding = true,
                    Content = pickerDatePopupView
                };
                popupDisplayed = true;
                await NavigationState.NavigationPage.Navigation.PushPopupAsync(pickerDatePopupPage, false);
            });
        }

        /// <summary>
        /// Copies a reverse-geocoding reply into whichever address, zip, city and country fields
        /// the response names; an empty name skips that field. The address text is Address,
        /// followed by a space and StreetNumber when the reply has one.
        /// </summary>
        private void RefreshAddressFromGeolocalization(GeolocalizationResponse geolocalizationResponse)
        {
            if (!String.IsNullOrEmpty(createOrModifyProjectResponse.FormEditor.AddressField))
            {
                EntryViewDefault addressInput = formViews[createOrModifyProjectResponse.FormEditor.AddressField] as EntryViewDefault;
                if (addressInput != null)
                {
                    addressInput.Entry.Text = geolocalizationResponse.Address + (!String.IsNullOrEmpty(geolocalizationResponse.StreetNumber) ? " " + geolocalizationResponse.StreetNumber : String.Empty);
                }
            }
            if (!String.IsNullOrEmpty(createOrModifyProjectResponse.FormEditor.ZipField))
            {
                EntryViewDefault cityInput = formViews[createOrModifyProjectResponse.FormEditor.ZipField] as EntryViewDefault;
                if (cityInput != null)
                {
                    cityInput.Entry.Text = geolocalizationResponse.Zip;
                }
            }
            if (!String.IsNullOrEmpty(createOrModifyProjectResponse.FormEditor.CityField))
            {
                EntryViewDefault cityInput = formViews[createOrModifyProjectResponse.FormEditor.CityField] as EntryViewDefault;
                if (cityInput != null)
                {
                    cityInput.Entry.Text = geolocalizationResponse.City;
                }
            }
            if (!String.IsNullOrEmpty(createOrModifyProjectResponse.FormEditor.CountryField))
            {
                Picker countryInput = formViews[createOrModifyProjectResponse.FormEditor.CountryField] as Picker;
                if (countryInput != null)
                {
                    // The country field is a combo: the item whose Value equals CountryISO is
                    // selected, found through the form element of the same name, and with no match
                    // the current selection is kept. First throws if no element has that name.
                    FormElementContainer countryFormElement = createOrModifyProjectResponse.FormEditor.FormElements.First(e => e.FieldName == createOrModifyProjectResponse.FormEditor.CountryField);
                    ComboItemContainer comboItem = countryFormElement.ComboItems.FirstOrDefault(c => c.Value == geolocalizationResponse.CountryISO);
                    if (comboItem != null)
                    {
                        countryInput.SelectedIndex = countryFormElement.ComboItems.IndexOf(comboItem);
                    }
                }
            }
        }
        #endregion

        #region IApiCallerDone implementation
        /// <summary>
        /// Forwards the completion of every queued call to pageBase, and does nothing if pageBase
        /// is null.
        /// </summary>
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            // Delegate task done to pageBase
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        /// <summary>
        /// Shows a generic network error alert for any call kind; the result is not inspected.
        /// </summary>
        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException("callerWaiting");
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () => {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
                    return;
                });
            }
        }

        /// <summary>
        /// Dispatches on CallKind. Load and save replies are applied only when
        /// CheckIfNoWarningAndError finds nothing, and a reply of another type is ignored. The
        /// waiting indicator is hidden at the end whenever no exception is thrown, including when a
        /// reply was rejected.
        /// </summary>
        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException("callerWaiting");
            }
            else if (callerWaiting.CallKind == CallKind.ObvaDexCreateOrModifyProject)
            {
                ProjectCreateOrModifyResponse createOrModifyProject = result as ProjectCreateOrModifyResponse;
                if (createOrModifyProject != null)
                {
                    // Analyze errors and warnings
                    if (this.CheckIfNoWarningAndError(createOrModifyProject))
                    {
                        // Stored before the form is rebuilt, since SaveButtonClicked and the GPS
                        // handlers take their field names from this response.
                        this.createOrModifyProjectResponse = createOrModifyProject;
                        Device.BeginInvokeOnMainThread(() => {
                            PrepareForm(createOrModifyProjectResponse.FormEditor);
                        });
                    }
                }
            }
            else if (callerWaiting.CallKind == CallKind.ObvaDexSaveCreateOrModifyProject)
            {
                ProjectCreateOrModifyResponse createOrModifyProject = result as ProjectCreateOrModifyResponse;
                if (createOrModifyProject != null)
                {
                    // Analyze errors and warnings
                    if (this.CheckIfNoWarningAndError(createOrModifyProject))
                    {
                        this.createOrModifyProjectResponse = createOrModifyProject;
                        Device.BeginInvokeOnMainThread(async () => {
                            // A non-empty SuccessMessage is treated as completion: the manager is
                            // told to refresh data after this child page pops, the message is
                            // shown and the page closes once the alert is dismissed. Without a
                            // message the form is rebuilt from the returned FormEditor and the
                            // user stays on it.
                            if (!String.IsNullOrEmpty(createOrModifyProjectResponse.SuccessMessage))
                            {
                                ObvaDexManager.Instance().RefreshDataAfterChildPop = true;
                                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, createOrModifyProjectResponse.SuccessMessage, GlobalResources.Ok);
                                await NavigationState.NavigationPage.PopAsync();
                            }
                            else
                            {
                                PrepareForm(createOrModifyProjectResponse.FormEditor);
                            }
                        });
                    }
                }
            }
            else if (callerWaiting.CallKind == CallKind.ObvaDexGeoLocalization)
            {
                GeolocalizationResponse geolocalizationResponseLocal = result as GeolocalizationResponse;
                if (geolocalizationResponseLocal != null)
                {
                    Device.BeginInvokeOnMainThread(() => {
                        RefreshAddressFromGeolocalization(geolocalizationResponseLocal);
                    });
                }
            }
            this.pageBase?.HideWaiting();
        }

        /// <summary>
        /// Joins every error message and then every warning message, each followed by a newline,
        /// and shows them in one alert. A warning counts the same as an error: the method returns
        /// false and the caller drops the response. It returns true only when both lists are empty.
        /// </summary>
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            string errorsOrWarnings = string.Empty;
            foreach (ResponseStatusItem statusError in responseBase.Errors)
            {
                errorsOrWarnings += statusError.Message + "\n";
            }
            foreach (ResponseStatusItem statusWarning in responseBase.Warnings)
            {
                errorsOrWarnings += statusWarning.Message + "\n";
            }
            if (errorsOrWarnings != string.Empty)
            {
                Device.BeginInvokeOnMainThread(async () => {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok);
                    return;
                });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the same fixed Uri for every call; callerWaiting is not read.
        /// </summary>
        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            return new Uri("http://www.vendor.example/");
        }
        #endregion
    }
}
