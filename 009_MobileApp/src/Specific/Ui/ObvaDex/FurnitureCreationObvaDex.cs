/*
 * Builds and runs a page where the user either picks one catalog item from a searchable list or,
 * when the project response allows it, enters a free item by name, code and unit, then sets a
 * date, a quantity and optional info texts and sends a change request. The list and the optional
 * fields come from the response held by the ObvaDexManager instance, which is read when the page
 * object is created. List cells report checkbox changes through MessagingCenter under
 * "SelectionInListChanged", and the page's handler clears the other entries and updates the unit
 * label. Scans run on a pushed page, and when that page closes, the static
 * BarecodeReaderElement.LastScan goes into the search box or the free code field, depending on
 * which icon started the scan. Saving validates the input and queues an API call through PageBase,
 * and the IApiCallerDone callbacks end the waiting state and close the page when the response has
 * no errors or warnings.
 */
using Newtonsoft.Json;
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;
using MobileApp.Ui;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Ui.Container;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.ViewElement;
using System.Linq.Expressions;
using System.Linq;
using Xamarin.Forms;
using Diacritics.Extensions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Specific.Resources;
using System.Globalization;
using MobileApp.Specific.Ui.ObvaDex.Cell;

namespace MobileApp.Specific.Ui.ObvaDex
{
    /// <summary>
    /// Seite zum Erstellen einer Atmne
    /// </summary>
    public class FurnitureCreationObvaDex : ContentPageExtended, IApiCallerDone
    {
        /// <summary>
        /// Basis für Page
        /// </summary>
        private PageBase pageBase = null;

        /// <summary>
        /// Aktuelles Inhaltselement
        /// </summary>
        private DataContentPageElement contentElement;

        /// <summary>
        /// Aktuelles Designschema
        /// </summary>
        private static DesignStylePage currentDesignStyleList = null;
        /// <summary>
        /// Aktuelles Designschema
        /// </summary>
        private static DesignStylePage currentDesignStyleApp = null;

        /// <summary>
        /// Grid für allgemeines Layout
        /// </summary>
        private Grid generalGridLayout = null;

        /// <summary>
        /// Liste
        /// </summary>
        private ListViewDefault listView = null;

        /// <summary>
        /// Eingabefeld für Suche
        /// </summary>
        private EntryViewDefault searchEntry = null;

        /// <summary>
        /// Eingabefeld für Name der neuen Atmne
        /// </summary>
        private Entry newFurnitureCodeEntry = null;
        /// <summary>
        /// Eingabefeld für Code der neuen Atmne
        /// </summary>
        private Entry newFurnitureNameEntry = null;

        /// <summary>
        /// Liste mit gefilter Suchresultaten
        /// </summary>
        List<FurnitureContainerViewModel> searchList = null;

        /// <summary>
        /// Aktuelles Furniture-Response
        /// </summary>
        private FurnitureForProjectResponse furnitureForProjectResponse = ObvaDexManager.Instance().FurnitureForProjectResponse;

        /// <summary>
        /// Eingabefeld für Anzahl
        /// </summary>
        private MobileApp.Ui.Controls.NumericEntry numericEntry = null;

        /// <summary>
        /// Einheitlabel
        /// </summary>
        private LabelExtendedViewDefault unitLabel = null;

        /// <summary>
        /// Einheitpicker
        /// </summary>
        private Picker unitPicker = null;

        /// <summary>
        /// CheckBox für neue Atmne
        /// </summary>
        private CheckBox newFurnitureCheckBox = null;

        /// <summary>
        /// Label wenn keine Resultate in der Suche sind
        /// </summary>
        private LabelViewDefault noItemInListLabel = null;

        /// <summary>
        /// Datepicker für Datum
        /// </summary>
        private DatePicker datePicker = null;

        /// <summary>
        /// Eingabefeld für Datum (für picker mit modalpopup)
        /// </summary>
        private EntryViewDefault pickerDateEntry = null;

        /// <summary>
        /// Ausgewähltes Datum
        /// </summary>
        private DateTime pickerDateEntryValue = default;

        /// <summary>
        /// Modalpopup für DatePicker
        /// </summary>
        private PickerDateModal pickerDatePopup = null;

        /// <summary>
        /// Aufzurufende Seite für Popup
        /// </summary>
        private View pickerDatePopupView = null;

        /// <summary>
        /// Popup wird angezeigt
        /// </summary>
        private bool popupDisplayed = false;

        /// <summary>
        /// Label für Text der ersten Infobox
        /// </summary>
        private LabelViewDefault newFurnitureInfo1Label = null;

        /// <summary>
        /// Eingabefeld für Info1
        /// </summary>
        private Entry newFurnitureInfo1Entry = null;

        /// <summary>
        /// Label für Text der zweiten Infobox
        /// </summary>
        private LabelViewDefault newFurnitureInfo2Label = null;

        /// <summary>
        /// Eingabefeld für Info2
        /// </summary>
        private Entry newFurnitureInfo2Entry = null;

        /// <summary>
        /// Zusätzliche Höhe für Infobox
        /// </summary>
        private int rowFiveHeight = 0;
        /// <summary>
        /// Zusätzliche Höhe für zweite Infobox
        /// </summary>
        private int rowSixHeight = 0;

        /// <summary>
        /// Standarddatum
        /// </summary>
        public static DateTime CurrentDefaultDate { get; set; }

        /// <summary>
        /// aktuelles Standarddatum
        /// </summary>
        private DateTime currentDefaultDate = CurrentDefaultDate;

        /// <summary>
        /// Für Berechnung von Layout
        /// </summary>
        private double layoutFullHeight = ObvaDexManager.Instance().LayoutFullHeight;

        /// <summary>
        /// Seite wird das erste Mal angezeigt
        /// </summary>
        private bool firstAppearing = true;

        /// <summary>
        /// Typ der Überlagerung für die letzte Scan-Funktion
        /// </summary>
        private BarcodeScanType currentBarcodeScanType = BarcodeScanType.ScanSearch;

        /// <summary>
        /// Typ der Überlagerung für die Scan-Funktion
        /// </summary>
        private enum BarcodeScanType
        {
            /// <summary>
            /// ScanSearch sends a returning scan into the search box, and it is also the initial
            /// value of currentBarcodeScanType.
            /// </summary>
            ScanSearch = 0,
            /// <summary>
            /// ScanCreate sends a returning scan into the free item code field, which exists only
            /// when the project response allows free items.
            /// </summary>
            ScanCreate
        }

        /// <summary>
        /// Initialisierung der Daten
        /// </summary>
        /// <param name="contentElement"></param>
        /// <param name="isModal"></param>
        /// <param name="pageAnimation"></param>
        public FurnitureCreationObvaDex(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            // Rejects a null content element, because the title, both design styles and the
            // element used for the scanner page are all taken from it below.
            if (contentElement == null)
                throw new ArgumentNullException(nameof(contentElement));

            // Field initializers have already run at this point, since C# runs them before the
            // constructor body. furnitureForProjectResponse and layoutFullHeight were read from
            // the ObvaDexManager instance, and currentDefaultDate holds a copy of this static.
            // Resetting the static therefore only affects later pages. Example: a caller that sets
            // CurrentDefaultDate before creating the page sees that date in BuildLayout, while a
            // page created afterwards without setting it again shows today.
            CurrentDefaultDate = default;
            // Clearing both static scan values keeps a result from an earlier scan from being
            // applied when PageActivatedAfterChildPop runs for this page.
            BarecodeReaderElement.LastScan = null;
            BarecodeReaderElement.AudioScan = null;

            // Each info row gets a fixed 40 units only when the response carries a label for it.
            // These heights must be set before BuildLayout, which uses them for the info grid rows
            // and subtracts them from the list height, so with both labels present the list row is
            // 80 units shorter.
            if (this.furnitureForProjectResponse != null)
            {
                if (!string.IsNullOrEmpty(this.furnitureForProjectResponse.Info1Label))
                    this.rowFiveHeight = 40;
                if (!string.IsNullOrEmpty(this.furnitureForProjectResponse.Info2Label))
                    this.rowSixHeight = 40;
            }
            
            this.contentElement = contentElement;

            this.IsModal = isModal;

            UiHelper.RefreshNavigationAndStatusBar(contentElement);

            // PageBase must exist before the layout is built, because PreparePanel wraps the built
            // view and the same instance later shows and hides the waiting state and queues the
            // API call.
            this.pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());

            // Both design styles are static because the nested ListCell, created by the list's
            // DataTemplate without a reference to the page, reads currentDesignStyleList. Each
            // newly constructed page overwrites them before it builds its layout.
            currentDesignStyleList = this.contentElement.DesignStylePageSafe();
            currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            this.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.Background.BackgroundColor);

            this.Title = UiHelper.FormatBarTitle(this.contentElement.Title, currentDesignStyleApp);

            // BuildLayout creates every control the other methods use, so RefreshSearchList and
            // the selection handler must not run before this line.
            this.Content = pageBase.PreparePanel(this.BuildLayout(), false);

            pageBase.OnAppearing();

            // Fills the list with every catalog item at start, because the search box is still
            // empty. The actual work is queued on the main thread inside GetSearchList.
            RefreshSearchList();

            // Each checkbox change in a list cell arrives here. PageDestroyedHook removes this
            // subscription, so a destroyed page stops reacting to cells that send under the same
            // message name.
            MessagingCenter.Subscribe<InternalEvent>(this, "SelectionInListChanged", (eventMessage) =>
            {
                // The cast yields null for any other parameter type, and SelectedFurnitureChanged
                // treats null as clearing the whole selection.
                FurnitureContainerViewModel container = eventMessage.Parameter as FurnitureContainerViewModel;

                this.SelectedFurnitureChanged(container);
            });
        }

        /// <summary>
        /// Höhe vom aktuellen Layout abrufen (Überprüfen ob Layout verfügbar ist)
        /// </summary>
        /// <returns></returns>
        private float DeviceHeightSafe()
        {
            // Uses the stored full layout height only when it lies strictly between half and one
            // and a half times the device height, and otherwise falls back to the device height.
            // Example: with a device height of 800, a stored height of 760 is returned, while 300
            // or 1300 yields 800.
            float deviceHeight = UiHelper.DeviceHeight;

            if (this.layoutFullHeight > deviceHeight * 0.5 && this.layoutFullHeight < deviceHeight * 1.5)
                return (float)this.layoutFullHeight;
            else
                return deviceHeight;
        }

        /// <summary>
        /// Auswahl in Atmne-Liste geändert
        /// </summary>
        /// <param name="selectedFurniture"></param>
        private void SelectedFurnitureChanged(FurnitureContainerViewModel selectedFurniture)
        {
            // A null argument comes from checking the free item checkbox. Every list entry is
            // unselected, and the unit label then shows the picker's unit instead of a catalog
            // unit.
            if (selectedFurniture == null)
            {
                foreach (FurnitureContainerViewModel item in this.searchList)
                    item.IsSelected = false;

                // This mirrors the picker's SelectedIndexChanged handler, so the label matches the
                // free item's unit right after switching. SelectedIndex is -1 while no unit is
                // picked.
                if (this.unitPicker.SelectedIndex > -1)
                    this.unitLabel.Label.Text = this.unitPicker.SelectedItem.ToString();
                else
                    this.unitLabel.Label.Text = string.Empty;
            }
            else if (selectedFurniture.IsSelected)
            {
                // Comparing by FurnitureCatalogId unselects every other entry, so checking one
                // item replaces the earlier choice, while the entry passed in keeps IsSelected
                // true.
                foreach (FurnitureContainerViewModel item in this.searchList)
                    if (item.Furniture.FurnitureCatalogId != selectedFurniture.Furniture.FurnitureCatalogId)
                        item.IsSelected = false;

                // Choosing a catalog item shows its unit and turns the free item checkbox off, and
                // the checkbox handler then hides the free item fields again. The checkbox is null
                // when the response does not allow free items.
                this.unitLabel.Label.Text = selectedFurniture.Furniture.UnitText;
                if (this.newFurnitureCheckBox != null)
                    this.newFurnitureCheckBox.IsChecked = false;
            }
            else if (searchList.Where(i => i.IsSelected).FirstOrDefault() == null)
                this.unitLabel.Label.Text = string.Empty;
        }

        /// <summary>
        /// Seite wird angezeigt
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (this.firstAppearing)
            {
                firstAppearing = false;
            }
        }

        /// <summary>
        /// Seite wird disappearing
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

                /// <summary>
        /// Zurück-Knopf von Android gedrückt
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // While the date popup is open, the back button closes it the same way Cancel does and
            // returns true, so the page itself is not popped.
            if (this.popupDisplayed)
            {
                PickerDatePopupCancelClicked(null, null);
                return true;
            }
            else
                return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Vor dem Zerstören der Page
        /// </summary>
        protected override void PageDestroyedHook()
        {
            base.PageDestroyedHook();
            // The unsubscribe uses the same subscriber and message name as the Subscribe in the
            // constructor. Without it, MessagingCenter would keep routing cell events to this
            // page.
            MessagingCenter.Unsubscribe<InternalEvent>(this, "SelectionInListChanged");
        }

                /// <summary>
        /// Neue Seite auf dem Stack wurde geschlossen
        /// </summary>
        public override void PageActivatedAfterChildPop()
        {
            // Runs when a page pushed on top of this one is closed, for example the scanner page
            // opened by either scan icon.
            base.PageActivatedAfterChildPop();
            // Only a non-empty LastScan is handled. The value is cleared after use, so returning
            // from another page later does not apply it a second time.
            if (!string.IsNullOrEmpty(BarecodeReaderElement.LastScan))
            {
                if (this.currentBarcodeScanType == BarcodeScanType.ScanSearch)
                {
                    // The scanned code is wrapped in square brackets, lowered and stripped of
                    // diacritics before filtering. Example: a scan of AB12 becomes "[ab12]".
                    // GetSearchList then selects the only hit on its own when the text starts with
                    // "[" and exactly one item matches. Setting the text also raises the entry's
                    // TextChanged handler, which runs the same filter.
                    this.searchEntry.Entry.Text = string.Concat("[", BarecodeReaderElement.LastScan, "]").ToLower().RemoveDiacritics();
                    GetSearchList(this.searchEntry.Entry.Text);
                }
                else
                    this.newFurnitureCodeEntry.Text = BarecodeReaderElement.LastScan;
                BarecodeReaderElement.LastScan = null;
            }
        }

        /// <summary>
        /// Layout erstellen
        /// </summary>
        /// <returns></returns>
        private View BuildLayout()
        {
            // Builds a single-column grid inside a ScrollView. Row 0 holds the search bar, row 1
            // the result list with the no-result label laid over it, and row 2 the input area for
            // the free item, date, quantity, info texts and buttons.
            this.listView = new ListViewDefault(currentDesignStyleList);
            this.listView.VerticalOptions = LayoutOptions.Start;
            this.listView.HorizontalOptions = LayoutOptions.FillAndExpand;

            double searchHeight = 40;
            double searchEntryMargin = 2;

            // Each row is as tall as the style's row height plus the top and bottom item padding,
            // rounded to an integer. GetSearchList multiplies this value by the hit count to size
            // the whole list.
            this.listView.RowHeight = (int)Math.Round(currentDesignStyleList.List.RowHeightPlatform + currentDesignStyleList.List.ItemPaddingPlatform.Top + currentDesignStyleList.List.ItemPaddingPlatform.Bottom);
            this.listView.ItemTemplate = new DataTemplate(typeof(ListCell));

            // The handler only clears the selection highlight, because selection is tracked
            // through the cell checkboxes instead.
            this.listView.ItemSelected += ListViewItemSelected;

            this.generalGridLayout = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = (Thickness)0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Background.BackgroundColor),
                IsClippedToBounds = true,

                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        Width = new GridLength(1f, GridUnitType.Star)
                    }
                },
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        // Row 0 is 44 units high: the 40 unit search bar plus a 2 unit margin
                        // above and below. Row 1 starts at 1 unit and is set to the computed list
                        // height at the end of this method.
                        Height = new GridLength(searchHeight + 2 * searchEntryMargin, GridUnitType.Absolute)
                    },
                    new RowDefinition
                    {
                        Height = new GridLength(1f, GridUnitType.Absolute)
                    },
                    new RowDefinition
                    {
                        Height = new GridLength(1f, GridUnitType.Auto)
                    }
                }
            };

            //Top Search Entry (Search text)
            Grid searchEntryGrid = new Grid()
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = (Thickness)0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
                IsClippedToBounds = true,

                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        // Column 0 holds the search icon and column 2 the scan icon, and the entry
                        // in column 1 takes the remaining width.
                        Width = new GridLength(searchHeight, GridUnitType.Absolute)
                    },
                    new ColumnDefinition
                    {
                        Width = new GridLength(1f, GridUnitType.Star)
                    },
                    new ColumnDefinition
                    {
                        Width = new GridLength(searchHeight, GridUnitType.Auto)
                    }
                },
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        Height = new GridLength(searchHeight + 2 * searchEntryMargin, GridUnitType.Absolute)
                    }
                }
            };

            // Children.Add with four numbers takes left, right, top and bottom, so this image
            // covers only column 0 of row 0.
            searchEntryGrid.Children.Add(new Image()
            {
                HeightRequest = searchHeight - 10,
                WidthRequest = searchHeight - 10,
                Margin = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(11),
            }, 0, 1, 0, 1);

            this.searchEntry = new EntryViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, searchEntryMargin, 0, searchEntryMargin)
            };
            this.searchEntry.Entry.Placeholder = SpecificResourcesAccessor.GetString("search");
            this.searchEntry.Entry.Keyboard = Xamarin.Forms.Keyboard.Plain;
            this.searchEntry.Entry.BackgroundColor = Xamarin.Forms.Color.White;
            // Each text change reruns the filter with the lowered text stripped of diacritics.
            // GetSearchList normalizes it again, so the comparison gives the same result either
            // way.
            this.searchEntry.Entry.TextChanged += (object sender, TextChangedEventArgs args) =>
            {
                string currentSearchResult = args.NewTextValue.ToLower().RemoveDiacritics();
                this.GetSearchList(currentSearchResult);
            };

            searchEntryGrid.Children.Add(this.searchEntry, 1, 2, 0, 1);

            Image currentSearchEntryImage = new Image()
            {
                HeightRequest = searchHeight - 3,
                WidthRequest = searchHeight - 3,
                Margin = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(21),
                BackgroundColor = Color.White
            };

            // With only column and row given, the scan icon goes into column 2 of row 0.
            searchEntryGrid.Children.Add(currentSearchEntryImage, 2, 0);

            TapGestureRecognizer tapScan = new TapGestureRecognizer();
            // The scan icon opens the scanner only after DoubleTapChecker accepts the tap and
            // camera permission is granted. Both static scan values are cleared and the type is
            // set before the push, so PageActivatedAfterChildPop sends the result into the search
            // box.
            tapScan.Tapped += (s, e) =>
            {
                if (!DoubleTapChecker.CheckDoubleTap())
                    return;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (await TelmerixHelper.CheckPermissions(new List<Permissions.BasePlatformPermission>() { new Permissions.Camera() }))
                    {
                        BarecodeReaderElement.LastScan = null;
                        BarecodeReaderElement.AudioScan = null;
                        this.currentBarcodeScanType = BarcodeScanType.ScanSearch;

                        // The scanner page is built from the first child of this page's content
                        // element, so that element needs at least one child.
                        SimpleStackContent barcodeTest = new SimpleStackContent(contentElement.Childs[0], false, PageAnimationType.Default);
                        barcodeTest.Title = UiHelper.FormatBarTitle(this.Title, currentDesignStyleApp);
                        await NavigationState.NavigationPage.Navigation.PushAsync(barcodeTest, false);
                    }
                });
            };
            currentSearchEntryImage.GestureRecognizers.Add(tapScan);

            //Unter Search Entry (Furnitures)            
            StackLayout furnitureDateStackLayout = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Horizontal
            };

            LabelViewDefault furnitureDateLabel = new LabelViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };

            furnitureDateLabel.Label.FontSize = 14;
            furnitureDateLabel.Label.Text = SpecificResourcesAccessor.GetString("FurnitureDateSelectionLabel");

            // A default date set before the page was created wins. Otherwise today's date without
            // a time part is used.
            DateTime currentDate = (this.currentDefaultDate > default(DateTime)) ? this.currentDefaultDate : DateTime.Now.Date;

            // Android gets a native date picker formatted with the short date pattern of the app
            // language. Other platforms get an entry that opens a popup date picker when it gains
            // focus.
            if (Device.RuntimePlatform == "Android")
            {
                this.datePicker = new DatePickerExtended()
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(5, 1, 0, 0),
                    Format = Languages.CultureForLanguage(Settings.CurrentLanguage).DateTimeFormat.ShortDatePattern   // Datumsformat gemäss Sprache
                };
                this.datePicker.Date = currentDate;
                furnitureDateStackLayout.Children.Add(this.datePicker);
            }
            else
            {
                // The popup's view is built once here and reused each time the entry gains focus.
                this.pickerDatePopup = new PickerDateModal(currentDesignStyleApp, true, true, false);
                this.pickerDateEntry = new EntryViewDefault(currentDesignStyleApp)
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 10, 0, 10)
                };

                this.pickerDateEntry.Entry.WidthRequest = 130;
                this.pickerDateEntryValue = currentDate;
                // The entry always shows the date as dd.MM.yyyy in the invariant culture, while
                // pickerDateEntryValue holds the value used on save.
                this.pickerDateEntry.Entry.Text = this.pickerDateEntryValue.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
                furnitureDateStackLayout.Children.Add(this.pickerDateEntry);

                // Removing each handler before adding it leaves exactly one subscription, even if
                // this code runs again for the same objects.
                this.pickerDateEntry.Entry.Focused -= PickerDateEntry_Focused;
                this.pickerDateEntry.Entry.Focused += PickerDateEntry_Focused;

                this.pickerDatePopupView = this.pickerDatePopup.BuildView();

                this.pickerDatePopup.OkClicked -= PickerDatePopupOkClicked;
                this.pickerDatePopup.OkClicked += PickerDatePopupOkClicked;

                this.pickerDatePopup.CancelClicked -= PickerDatePopupCancelClicked;
                this.pickerDatePopup.CancelClicked += PickerDatePopupCancelClicked;
            }            

            // deviceHeightDelta is added to every list height calculation in this method.
            double deviceHeightDelta = ObvaDexManager.Instance().LayoutFullHeightDelta;

            Grid furnitureInfoGrid = new Grid()
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 5, 10, 5),
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = new Color(0.9, 0.9, 0.9),
                IsClippedToBounds = true,

                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        // Column 0 fits the labels, column 1 takes the remaining width for the
                        // entries, and column 2 fits the unit picker and the code scan icon.
                        Width = new GridLength(1f, GridUnitType.Auto)
                    },
                    new ColumnDefinition
                    {
                        Width = new GridLength(1f, GridUnitType.Star)
                    },
                    new ColumnDefinition
                    {
                        Width = new GridLength(1f, GridUnitType.Auto)
                    }
                },
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        // Row0: Freie Atmne erfassen
                        Height = new GridLength(35, GridUnitType.Absolute)
                    },
                    new RowDefinition
                    {
                        // Row1: Atmne Name
                        Height = new GridLength(0, GridUnitType.Absolute)
                    },
                    new RowDefinition
                    {
                        // Row2: Atmne Code
                        Height = new GridLength(0, GridUnitType.Absolute)
                    },
                    new RowDefinition
                    {
                        // Row3: Anzahl
                        Height = new GridLength(60, GridUnitType.Absolute)
                    },
                    new RowDefinition
                    { 
                        // Row4: TextInfo1
                        Height = new GridLength(this.rowFiveHeight, GridUnitType.Absolute)
                    },
                    new RowDefinition
                    {
                        // Row5: TextInfo2
                        Height = new GridLength(this.rowSixHeight, GridUnitType.Absolute)
                    },
                    new RowDefinition
                    {
                        //Row6: Buttons
                        Height = new GridLength(65, GridUnitType.Absolute)
                    }
                }
            };

            // The free item controls are built only when the response allows free items. Otherwise
            // newFurnitureCheckBox, the name and code entries and unitPicker stay null, and
            // SaveButton_Clicked checks the checkbox for null before touching them.
            if (this.furnitureForProjectResponse != null && this.furnitureForProjectResponse.FurnitureFreeAllowed)
            {
                StackLayoutDefault newFurnitureCheckLayout = new StackLayoutDefault()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                };

                this.newFurnitureCheckBox = new CheckBox
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Color = ObvaDexManager.BrandColor
                };
                newFurnitureCheckLayout.Children.Add(this.newFurnitureCheckBox);

                LabelViewDefault newFurnitureCheckLabel = new LabelViewDefault(currentDesignStyleApp)
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };

                newFurnitureCheckLabel.Label.FontSize = 14;
                newFurnitureCheckLabel.Label.Text = SpecificResourcesAccessor.GetString("FurnitureNewLabel");

                newFurnitureCheckLayout.Children.Add(newFurnitureCheckLabel);

                LabelViewDefault newFurnitureNameLabel = new LabelViewDefault(currentDesignStyleApp)
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    IsVisible = false
                };
                newFurnitureNameLabel.Label.FontSize = 14;
                newFurnitureNameLabel.Label.Text = SpecificResourcesAccessor.GetString("FurnitureNewName");
                newFurnitureNameLabel.Label.VerticalTextAlignment = TextAlignment.Start;
                // Rows 1 and 2 start at zero height with hidden controls. The checkbox handler
                // below makes the controls visible and gives each row 40 units.
                furnitureInfoGrid.Children.Add(newFurnitureNameLabel, 0, 1);

                this.newFurnitureNameEntry = new Entry()
                {
                    FontSize = 14,
                    Margin = 1,
                    IsVisible = false
                };
                furnitureInfoGrid.Children.Add(this.newFurnitureNameEntry, 1, 1);

                // The picker lists unit texts only. On save the chosen text is matched back to its
                // UnitId, so if two units share a text, the first one wins.
                this.unitPicker = new Picker
                {
                    Title = SpecificResourcesAccessor.GetString("FurnitureNewUnit"),
                    ItemsSource = (from u in furnitureForProjectResponse.Units select u.UnitText).ToList(),
                    ItemDisplayBinding = new Binding("."),
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemTitleTextColor),
                    TitleColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemTitleTextColor),
                    WidthRequest = 60,
                    Margin = 1,
                    FontSize = 10,
                    IsVisible = false
                };

                // The unit label next to the quantity shows the picked unit, or nothing once the
                // picker selection is cleared.
                this.unitPicker.SelectedIndexChanged += (object sender, EventArgs e) =>
                {
                    if (this.unitPicker.SelectedIndex > -1)
                        this.unitLabel.Label.Text = this.unitPicker.SelectedItem.ToString();
                    else
                        this.unitLabel.Label.Text = string.Empty;
                };

                furnitureInfoGrid.Children.Add(this.unitPicker, 2, 1);

                LabelViewDefault newFurnitureCodeLabel = new LabelViewDefault(currentDesignStyleApp)
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    IsVisible = false
                };
                newFurnitureCodeLabel.Label.FontSize = 14;
                newFurnitureCodeLabel.Label.Text = SpecificResourcesAccessor.GetString("FurnitureNewCode");
                newFurnitureCodeLabel.Label.VerticalTextAlignment = TextAlignment.Start;
                furnitureInfoGrid.Children.Add(newFurnitureCodeLabel, 0, 2);

                this.newFurnitureCodeEntry = new Entry()
                {
                    FontSize = 14,
                    Margin = 1,
                    IsVisible = false
                };
                furnitureInfoGrid.Children.Add(this.newFurnitureCodeEntry, 1, 2);

                Image newCodeScan = new Image()
                {
                    HeightRequest = searchHeight - 3,
                    WidthRequest = searchHeight - 3,
                    Margin = 0,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(21),
                    BackgroundColor = Color.White
                };
                // This scan icon sits in column 2 of row 2, beside the code entry.
                furnitureInfoGrid.Children.Add(newCodeScan, 2, 2);

                TapGestureRecognizer tapNewCodeScan = new TapGestureRecognizer();
                // This tap sets the type to ScanCreate before pushing the scanner, so the result
                // returns into the free item code field instead of the search box.
                tapNewCodeScan.Tapped += (s, e) =>
                {
                    if (!DoubleTapChecker.CheckDoubleTap())
                        return;
                    Device.BeginInvokeOnMainThread(async () =>
                    {

                        if (await TelmerixHelper.CheckPermissions(new List<Permissions.BasePlatformPermission>() { new Permissions.Camera() }))
                        {
                            this.currentBarcodeScanType = BarcodeScanType.ScanCreate;
                            BarecodeReaderElement.LastScan = null;
                            SimpleStackContent barcodeTest = new SimpleStackContent(contentElement.Childs[0], false, PageAnimationType.Default);
                            barcodeTest.Title = UiHelper.FormatBarTitle(this.Title, currentDesignStyleApp);
                            await NavigationState.NavigationPage.Navigation.PushAsync(barcodeTest, false);
                        }
                    });
                };
                newCodeScan.GestureRecognizers.Add(tapNewCodeScan);


                // Checking the box shows the name, code and unit controls, opens rows 1 and 2 to
                // 40 units each, shortens the list row by the same 80 units and clears any list
                // selection. Example with a safe height of 800, no info rows and no delta: 800 -
                // 44 - 35 - 40 - 40 - 60 - 65 = 516 when checked, and 596 when unchecked.
                this.newFurnitureCheckBox.CheckedChanged += (object sender, CheckedChangedEventArgs e) =>
                {
                    newFurnitureCodeLabel.IsVisible = e.Value;
                    newFurnitureNameLabel.IsVisible = e.Value;
                    this.newFurnitureCodeEntry.IsVisible = e.Value;
                    this.newFurnitureNameEntry.IsVisible = e.Value;
                    this.unitPicker.IsVisible = e.Value;

                    if (e.Value)
                    {
                        this.generalGridLayout.RowDefinitions[1].Height = DeviceHeightSafe() - (searchHeight + 2 * searchEntryMargin) - 35 - 40 - 40 - 60 - this.rowFiveHeight - this.rowSixHeight - 65 + deviceHeightDelta;
                        furnitureInfoGrid.RowDefinitions[1].Height = 40;
                        furnitureInfoGrid.RowDefinitions[2].Height = 40;

                        this.SelectedFurnitureChanged(null);
                    }
                    else
                    {
                        // Unchecking restores the list height used at startup and collapses rows 1
                        // and 2 again, while the list selection is left as it is.
                        this.generalGridLayout.RowDefinitions[1].Height = DeviceHeightSafe() - (searchHeight + 2 * searchEntryMargin) - 35 - 60 - this.rowFiveHeight - this.rowSixHeight - 65 + deviceHeightDelta;
                        furnitureInfoGrid.RowDefinitions[1].Height = 0;
                        furnitureInfoGrid.RowDefinitions[2].Height = 0;
                    }
                };

                // The checkbox and its label span all three columns of row 0.
                furnitureInfoGrid.Children.Add(newFurnitureCheckLayout, 0, 3, 0, 1);
            }

            // The amount stack is aligned to the end so it can share row 3 with the date stack,
            // which stays at the start.
            StackLayoutDefault furnitureAmountStackLayout = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };

            LabelViewDefault newFurnitureAmountLabel = new LabelViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 5, 0)
            };
            newFurnitureAmountLabel.Label.FontSize = 14;
            newFurnitureAmountLabel.Label.Text = SpecificResourcesAccessor.GetString("FurnitureNewQuantity");
            newFurnitureAmountLabel.Label.VerticalTextAlignment = TextAlignment.Start;
            furnitureAmountStackLayout.Children.Add(newFurnitureAmountLabel);

            // The quantity text is parsed on save by LogicHelper.SafeQuantityDecimalNullable, and
            // a result of null or zero fails validation.
            this.numericEntry = new MobileApp.Ui.Controls.NumericEntry()
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 75,
                TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Text.TextColor),
                Keyboard = Keyboard.Numeric,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = 1,
                FontSize = 14
            };

            UiHelper.ApplyFontFamily(this.numericEntry, currentDesignStyleApp.Text.Font);

            furnitureAmountStackLayout.Children.Add(this.numericEntry);

            // Shows the unit of the selected catalog item or of the picked free unit, and
            // SelectedFurnitureChanged and the picker handler keep it current.
            this.unitLabel = new LabelExtendedViewDefault(1, currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.List.ItemBackgroundColor),
                IsClippedToBounds = true,
                Padding = currentDesignStyleApp.List.ItemPaddingPlatform,
                Label =
                {
                    FontSize = 10,
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.List.ItemSubtitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start
                }
            };
            this.unitLabel.Label.VerticalOptions = LayoutOptions.Center;

            furnitureAmountStackLayout.Children.Add(this.unitLabel);

            // Both stacks span all three columns of row 3 and overlap, and their horizontal
            // options keep them apart.
            furnitureInfoGrid.Children.Add(furnitureDateStackLayout, 0, 3, 3, 4);
            furnitureInfoGrid.Children.Add(furnitureAmountStackLayout, 0, 3, 3, 4);

            // Each info row is built only if the response names it, matching the 40 unit heights
            // set in the constructor. When absent, the entry stays null and the save request
            // leaves that field unset.
            if (!string.IsNullOrEmpty(this.furnitureForProjectResponse?.Info1Label))
            {
                this.newFurnitureInfo1Label = new LabelViewDefault(currentDesignStyleApp)
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,

                    Margin = new Thickness(0, 0, 5, 0)
                };

                this.newFurnitureInfo1Label.Label.FontSize = 14;
                this.newFurnitureInfo1Label.Label.Text = this.furnitureForProjectResponse.Info1Label;
                this.newFurnitureInfo1Label.Label.VerticalTextAlignment = TextAlignment.Start;

                // The label takes column 0 of row 4, and the entry spans columns 1 and 2.
                furnitureInfoGrid.Children.Add(this.newFurnitureInfo1Label, 0, 1, 4, 5);

                this.newFurnitureInfo1Entry = new Entry()
                {
                    FontSize = 14,
                    Margin = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                furnitureInfoGrid.Children.Add(this.newFurnitureInfo1Entry, 1, 3, 4, 5);
            }

            if (!string.IsNullOrEmpty(this.furnitureForProjectResponse?.Info2Label))
            {
                this.newFurnitureInfo2Label = new LabelViewDefault(currentDesignStyleApp)
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,

                    Margin = new Thickness(0, 0, 5, 0)
                };

                this.newFurnitureInfo2Label.Label.FontSize = 14;
                this.newFurnitureInfo2Label.Label.Text = this.furnitureForProjectResponse.Info2Label;
                this.newFurnitureInfo2Label.Label.VerticalTextAlignment = TextAlignment.Start;

                // Same arrangement as the first info row, placed in row 5.
                furnitureInfoGrid.Children.Add(this.newFurnitureInfo2Label, 0, 1, 5, 6);

                this.newFurnitureInfo2Entry = new Entry()
                {
                    FontSize = 14,
                    Margin = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                furnitureInfoGrid.Children.Add(this.newFurnitureInfo2Entry, 1, 3, 5, 6);
            }

            StackLayoutDefault buttons = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 5,
                Margin = 3
            };

            ButtonViewDefault saveButton  = new ButtonViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 5),
                Button =
                {
                    Text = GlobalResources.Create,
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform(nameof(NamedSize.Medium), typeof(Label))
                }
            };

            saveButton.Button.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor);
            saveButton.Button.Padding = 5;
            // Save only validates and queues the request, and the page closes later in
            // CallResultOk.
            saveButton.Button.Clicked += SaveButton_Clicked;
            
            ButtonViewDefault cancelButton = new ButtonViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 5),
                Button =
                {
                    Text = GlobalResources.Cancel,
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform(nameof(NamedSize.Medium), typeof(Label))
                }
            };

            cancelButton.Button.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor);
            cancelButton.Button.Padding = 5;
            cancelButton.Button.Clicked += CancelButton_Clicked;

            // Cancel is added first, so Save ends up on the right of the two equally expanding
            // buttons.
            buttons.Children.Add(cancelButton);
            buttons.Children.Add(saveButton);

            furnitureInfoGrid.Children.Add(buttons, 0, 3, 6, 7);

            // The no-result label shares row 1 with the list and starts hidden, and GetSearchList
            // toggles it after each filter.
            this.noItemInListLabel = new LabelViewDefault(currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor),
                IsVisible = false
            };

            this.noItemInListLabel.Label.FontSize = 18;
            this.noItemInListLabel.Label.Text = SpecificResourcesAccessor.GetString("SearchNoItemFound");
            this.noItemInListLabel.Label.TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor);

            this.generalGridLayout.Children.Add(searchEntryGrid, 0, 0);
            this.generalGridLayout.Children.Add(this.listView, 0, 1);
            this.generalGridLayout.Children.Add(this.noItemInListLabel, 0, 1);
            this.generalGridLayout.Children.Add(furnitureInfoGrid, 0, 2);

            // searchList is created only here, after all controls exist, and GetSearchList does
            // nothing while it is still null.
            searchList = new List<FurnitureContainerViewModel>();

            // Initial list row height: the safe device height minus the 44 unit search row, the 35
            // unit checkbox row, the 60 unit amount row, both info rows and the 65 unit button
            // row, plus the delta. Example: 800 with no info rows gives 596, and with both info
            // rows 516.
            this.generalGridLayout.RowDefinitions[1].Height = DeviceHeightSafe() - (searchHeight + 2 * searchEntryMargin) - 35 - 60 - this.rowFiveHeight - this.rowSixHeight - 65 + deviceHeightDelta;
            
            this.listView.ItemsSource = searchList;

            // The ScrollView keeps the lower rows reachable when the fixed row heights add up to
            // more than the visible area.
            return new ScrollView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = this.generalGridLayout
            };
        }

        /// <summary>
        /// Bestätigung des Datums im Popup (ok)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PickerDatePopupOkClicked(object sender, EventArgs e)
        {
            // The popup is closed and the flag reset through a queued main thread call, while the
            // chosen date is read right away.
            Device.BeginInvokeOnMainThread(async () =>
            {
                this.popupDisplayed = false;
                await NavigationState.NavigationPage.Navigation.PopPopupAsync();
            });
            DateTime? newDate = this.pickerDatePopup.GetCurrentDate();
            // A null date from the popup leaves both the stored value and the entry text
            // unchanged.
            if (newDate != null)
            {
                this.pickerDateEntryValue = newDate.Value;
                this.pickerDateEntry.Entry.Text = newDate.Value.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
                // Unfocusing lets the next tap raise Focused again and reopen the popup.
                this.pickerDateEntry.Entry.Unfocus();
            }
        }

        /// <summary>
        /// Schliessen des Datums im Popup (cancel)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PickerDatePopupCancelClicked(object sender, EventArgs e)
        {
            // Cancel closes the popup without reading a date, and OnBackButtonPressed also calls
            // it, with null arguments.
            Device.BeginInvokeOnMainThread(async () =>
            {
                this.popupDisplayed = false;
                await NavigationState.NavigationPage.Navigation.PopPopupAsync();
                // The entry is unfocused only after the popup is gone, so a later tap can raise
                // Focused and open it again.
                this.pickerDateEntry.Entry.Unfocus();
            });
        }

        /// <summary>
        /// Datumeintragfeld wird angefasst
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PickerDateEntry_Focused(object sender, FocusEventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The popup is preset with the stored value, so it opens on the date last
                // confirmed.
                this.pickerDatePopup.DefineCurrentDate(this.pickerDateEntryValue);
                PopupPage pickerPopup = new PopupPage
                {
                    IsAnimationEnabled = false,
                    HasSystemPadding = true,
                    Content = this.pickerDatePopupView

                };
                // popupDisplayed is set before the push so that OnBackButtonPressed closes the
                // popup instead of the page.
                this.popupDisplayed = true;
                await NavigationState.NavigationPage.Navigation.PushPopupAsync(pickerPopup, false);
            });
        }

        /// <summary>
        /// Suchliste aufbereiten
        /// </summary>
        private void RefreshSearchList()
        {
            // A null entry text counts as empty, which keeps every catalog item.
            string searchString = (this.searchEntry.Entry.Text ?? "").ToLower().RemoveDiacritics();
            this.GetSearchList(searchString);
        }

        /// <summary>
        /// Suchliste aufbereiten (abhängig vom übergebenen Suchtext)
        /// </summary>
        /// <param name="searchText"></param>
        private void GetSearchList(string searchText)
        {
            // Runs on the main thread because it changes the list view, and it queues the work
            // even when called from the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Returns without changes before searchList exists or when no project response was
                // available at page creation.
                if (searchList == null || furnitureForProjectResponse == null)
                    return;

                // IsRefreshing is reset in the finally block so the list does not stay in the
                // refreshing state if filtering throws.
                this.listView.IsRefreshing = true;
                try
                {
                    // The catalog id of the first selected entry is kept so that the rebuilt view
                    // models can mark the same item selected again if it still matches.
                    int? existingSelection = searchList.Where(sl => sl.IsSelected).Select(sl => sl.Furniture.FurnitureCatalogId).FirstOrDefault();

                    searchList.Clear();
                    foreach (FurnitureContainer container in furnitureForProjectResponse.FurnituresInCatalog)
                    {
                        // An item matches when its SearchText, lowered and stripped of diacritics,
                        // contains the search text treated the same way, and empty text keeps all
                        // items. Example: the search "cafe" matches a SearchText containing
                        // "Café".
                        if (string.IsNullOrEmpty(searchText) || container.SearchText.ToLower().RemoveDiacritics().Contains(searchText.ToLower().RemoveDiacritics()))
                            searchList.Add(new FurnitureContainerViewModel() { Furniture = container, IsSelected = existingSelection != null && existingSelection == container.FurnitureCatalogId });
                    }
                    // OrderBy and ToList produce a new list sorted by FurnitureName, and the field
                    // now points to it. Every later use, including the selection handler and save,
                    // works on this sorted list.
                    searchList = searchList.OrderBy(x => x.Furniture.FurnitureName).ToList();

                    // Setting ItemsSource to null first makes the list view drop the old list and
                    // bind the new one.
                    this.listView.ItemsSource = null;
                    this.listView.ItemsSource = searchList;

                    if (searchList.Count > 0)
                    {
                        // Scrolls back to the first hit after each filter change.
                        this.listView.ScrollTo(searchList[0], ScrollToPosition.Start, false);
                        this.noItemInListLabel.IsVisible = false;
                    }
                    else
                        this.noItemInListLabel.IsVisible = true;

                    // A scanned search is recognized by its leading "[", and exactly one hit is
                    // then selected without a tap. A typed search starting with "[" behaves the
                    // same way.
                    if (this.searchEntry.Entry.Text != null && this.searchEntry.Entry.Text.StartsWith("[") && searchList.Count() == 1)
                        searchList[0].IsSelected = true;

                    // The list is made exactly as tall as its rows plus separators. Example: 5
                    // hits with a row height of 48 and a separator height of 1 give 245.
                    this.listView.HeightRequest = this.searchList.Count() * (this.listView.RowHeight + ObvaDexManager.ListSeperatorHeight);
                }
                finally
                {
                    this.listView.IsRefreshing = false;
                }
            });
        }

        /// <summary>
        /// Letzte Listen-Cell deselektieren
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem removes the row highlight right away, because the chosen item
            // is tracked through each cell's checkbox and IsSelected.
            this.listView.SelectedItem = null;
        }

        /// <summary>
        /// Eintragung wird gespeichert
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveButton_Clicked(object sender, EventArgs e)
        {

            // A tap that DoubleTapChecker rejects returns at once, before any validation or
            // request.
            if (!DoubleTapChecker.CheckDoubleTap())
                return;

            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                // Validation keeps the first failing rule: a free item needs a name, otherwise a
                // checked list entry is required, and in both cases the quantity must parse to a
                // value other than zero. Example: with no selection and an empty quantity, only
                // the selection message is shown.
                string validationText = string.Empty;
                decimal? quantity = LogicHelper.SafeQuantityDecimalNullable(this.numericEntry.Text);
                FurnitureContainerViewModel furnitureContainer = null;
                // With the free item box checked, furnitureContainer stays null, which later sends
                // the free item fields instead of a catalog id.
                if (this.newFurnitureCheckBox != null && this.newFurnitureCheckBox.IsChecked)
                {
                    if (string.IsNullOrEmpty(this.newFurnitureNameEntry.Text))
                        validationText = SpecificResourcesAccessor.GetString("FurnitureNewValidationNameMissing");
                }
                else
                {
                    // The first entry whose IsSelected is true is used.
                    furnitureContainer = this.searchList.Where(i => i.IsSelected == true).FirstOrDefault();
                    if (furnitureContainer == null)
                        validationText = SpecificResourcesAccessor.GetString("FurnitureNewSelectionMissing");
                }
                if (string.IsNullOrEmpty(validationText) && (quantity == null || quantity == 0))
                    validationText = SpecificResourcesAccessor.GetString("FurnitureNewValidationQuantityMissing");

                if (!string.IsNullOrEmpty(validationText))
                {
                    // The alert is awaited and the method returns, so nothing is sent while
                    // validation fails.
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, validationText, GlobalResources.Ok);
                    return;
                }

                // EmployeeUser comes from the logged-in account's email and ProjectId from the
                // response loaded at page creation. Action is sent as the fixed value 1.
                FurnitureForProjectChangeRequest furnitureChange = new FurnitureForProjectChangeRequest()
                {
                    EmployeeUser = Settings.Account.Email,
                    ProjectId = this.furnitureForProjectResponse.ProjectId,
                    Quantity = LogicHelper.SafeQuantityDecimalNullable(this.numericEntry.Text),
                    Action = 1,
                };

                // A catalog choice sends only its id. A free item sends the typed name, the code
                // (typed or filled by a scan) and the unit id looked up from the picked text,
                // which stays unset when no unit is picked.
                if (furnitureContainer != null)
                    furnitureChange.FurnitureCatalogId = furnitureContainer.Furniture.FurnitureCatalogId;
                else
                {
                    furnitureChange.FreeFurniture = this.newFurnitureNameEntry.Text;
                    furnitureChange.FreeFurnitureScanCode = this.newFurnitureCodeEntry.Text;
                    if (this.unitPicker.SelectedIndex > -1)
                        furnitureChange.FreeFurnitureUnitKind = 
                            (from u in this.furnitureForProjectResponse.Units 
                                where u.UnitText == this.unitPicker.SelectedItem.ToString() 
                                select u.UnitId).FirstOrDefault();
                }
                // The date comes from whichever control BuildLayout created for the platform.
                if (Device.RuntimePlatform == "Android")
                    furnitureChange.FurnitureDate = this.datePicker.Date;
                else
                    furnitureChange.FurnitureDate = this.pickerDateEntryValue;

                // Quantity is assigned the value parsed before validation, so it is neither null
                // nor zero here.
                furnitureChange.Quantity = quantity;

                // Info texts are sent only when their entries exist, that is when the response
                // named those rows.
                if (this.newFurnitureInfo1Entry != null)
                    furnitureChange.FreeInfo1 = this.newFurnitureInfo1Entry.Text;

                if (this.newFurnitureInfo2Entry != null)
                    furnitureChange.FreeInfo2 = this.newFurnitureInfo2Entry.Text;

                // ShowWaiting is paired with the HideWaiting in CallResultOk or CallInvalidResult,
                // which receive the outcome of this queued call.
                this.pageBase?.ShowWaiting();
                // The request travels inside a CallerWaiting of kind
                // ObvaDexChangeFurnitureForProject, and CallResultOk matches on the same kind.
                CallerWaiting callerObvaDexChangeFurnitureForProject = new CallerWaiting(CallKind.ObvaDexChangeFurnitureForProject, UiHelper.LanguageForApiCall, false, furnitureChange);
                await this.pageBase.EnqueueCaller(callerObvaDexChangeFurnitureForProject);
            });
        }

        /// <summary>
        /// Cancel-Button wurde gedrückt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            // Cancel pops this page without animation and sends nothing. Entered values are lost.
            if (!DoubleTapChecker.CheckDoubleTap())
                return;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationState.NavigationPage.Navigation.PopAsync(false);
            });
        }

        /// <summary>
        /// Weitergabe des Task-Resultats
        /// </summary>
        /// <param name="callerWaiting"></param>
        /// <param name="result"></param>
        /// <param name="raisedException"></param>
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            // Forwards the finished task to PageBase, and nothing happens when no PageBase exists.
            this.pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        /// <summary>
        /// Call ergab keine gültiges Resultat
        /// </summary>
        /// <param name="callerWaiting"></param>
        /// <param name="result"></param>
        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            // An invalid result ends the waiting state and shows a general network error, and the
            // page stays open so the user can save again.
            if (callerWaiting == null)
                throw new ArgumentNullException(nameof(callerWaiting));

            this.pageBase?.HideWaiting();

            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
            });
        }

        /// <summary>
        /// Call ergab gültiges Resultat
        /// </summary>
        /// <param name="callerWaiting"></param>
        /// <param name="result"></param>
        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
                throw new ArgumentNullException(nameof(callerWaiting));

            // The page closes only for this call kind, and only when the response is a
            // FurnitureForProjectResponse without errors or warnings. Any other result just ends
            // the waiting state.
            if (callerWaiting.CallKind == CallKind.ObvaDexChangeFurnitureForProject)
            {
                // The pattern variable shadows the field of the same name, and the field keeps the
                // response loaded at page creation.
                if (result is FurnitureForProjectResponse furnitureForProjectResponse)
                {
                    //Halt Nachrichten überprüfen
                    if (this.CheckIfNoWarningAndError(furnitureForProjectResponse))
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await NavigationState.NavigationPage.Navigation.PopAsync(false);
                        });
                    }
                }
            }

            // HideWaiting runs for every result, also when messages were shown and the page stays
            // open.
            this.pageBase?.HideWaiting();
        }

        /// <summary>
        /// Prüfen ob keine Nachricht vordanden ist und wenn ok, dann Resultat in der Seite speichern
        /// </summary>
        /// <param name="responseBase"></param>
        /// <returns></returns>
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            //Nachrichten zusammenfügen
            string errorsOrWarnings = string.Empty;

            // Errors come before warnings, and each message is followed by a line break. Example:
            // two errors and one warning give three lines in a single alert.
            foreach (ResponseStatusItem error in responseBase.Errors)
                errorsOrWarnings += error.Message + "\n";

            foreach (ResponseStatusItem warning in responseBase.Warnings)
                errorsOrWarnings += warning.Message + "\n";

            //Falls Nachricht ausgeben
            if (errorsOrWarnings != string.Empty)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok);
                });
                // Returning false keeps CallResultOk from closing the page while the alert is
                // shown.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Liefert Webadresse, falls Seite nicht verfügbar ist
        /// </summary>
        /// <param name="callerWaiting"></param>
        /// <returns></returns>
        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            // Returns the same fixed address whatever caller is passed.
            return new System.Uri("http://www.vendor.example/");
        }

        /// <summary>
        /// Listen Cell
        /// </summary>
        class ListCell : ViewCell
        {
            /// <summary>
            /// Titel
            /// </summary>
            private LabelExtendedViewDefault title = null;
            /// <summary>
            /// Checkbox für Auswahl
            /// </summary>
            private CheckBox selectionCheckBox = null;

            /// <summary>
            /// Constructor
            /// </summary>
            public ListCell()
            {
                // The list's DataTemplate creates one of these cells per shown row. It reads the
                // static currentDesignStyleList, so it uses the style of the most recently
                // constructed page.
                this.View = this.BuildCellView();
            }

            /// <summary>
            /// Status der Selektion geändert (overall)
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void SelectionCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
            {
                // The message carries the bound view model, and the page's handler decides from
                // its IsSelected value whether an entry was checked or unchecked.
                FurnitureContainerViewModel viewModel = this.BindingContext as FurnitureContainerViewModel;
                // A cell without a bound view model sends nothing.
                if (viewModel != null)
                    MessagingCenter.Send<InternalEvent>(new InternalEvent() { Parameter = viewModel }, "SelectionInListChanged");
            }

            /// <summary>
            /// Grundlayout erstellen
            /// </summary>
            /// <returns></returns>
            private View BuildCellView()
            {
                // The border width is 2 units when the style asks for item borders, and 0
                // otherwise.
                int borderSize = currentDesignStyleList.List.ItemHasBorder ? 2 : 0;

                this.title = new LabelExtendedViewDefault(currentDesignStyleList.List.ItemTitleLineCount, currentDesignStyleList)
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.White,
                    IsClippedToBounds = true,
                    Padding = currentDesignStyleList.List.ItemPaddingPlatform,
                    Label =
                    {
                       FontSize = 15,
                       TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.List.ItemTitleTextColor),
                       HorizontalTextAlignment = TextAlignment.Start,
                    }
                };
                this.title.Label.VerticalOptions = LayoutOptions.CenterAndExpand;
                // Binding paths are strings into the view model's Furniture object, so a renamed
                // property leaves the label empty instead of failing to build.
                this.title.Label.SetBinding(Label.TextProperty, "Furniture.FurnitureName");

                TapGestureRecognizer titleTapGesture = new TapGestureRecognizer();
                // Tapping the title shows the item's description in an alert, and items without a
                // description ignore the tap.
                titleTapGesture.Tapped += (s, e) =>
                {
                    if (!DoubleTapChecker.CheckDoubleTap())
                        return;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // BindingContext is read at tap time, so the alert reflects the item
                        // currently bound to this cell.
                        FurnitureContainerViewModel viewModel = (FurnitureContainerViewModel)this.BindingContext;
                        if (viewModel != null && !string.IsNullOrEmpty(viewModel.Furniture.FurnitureDescription))
                            await NavigationState.NavigationPage.DisplayAlert(viewModel.Furniture.FurnitureName, viewModel.Furniture.FurnitureDescription, GlobalResources.Ok);

                    });
                };
                this.title.Label.GestureRecognizers.Add(titleTapGesture);

                Grid mainLayout = new Grid()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = (Thickness)0,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.List.BackgroundColor),
                    IsClippedToBounds = true,

                    ColumnDefinitions =
                    {
                        new ColumnDefinition
                        {
                            // The title takes the remaining width, the unit text gets a fixed 60
                            // units, and the checkbox column fits the checkbox.
                            Width = new GridLength(4, GridUnitType.Star)
                        },
                        new ColumnDefinition
                        {
                            Width = new GridLength(60, GridUnitType.Absolute)
                        },
                        new ColumnDefinition
                        {
                            Width = new GridLength(4, GridUnitType.Auto)
                        }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition
                        {
                            Height = new GridLength(3, GridUnitType.Star)
                        }
                }
            };

                mainLayout.Children.Add(this.title, 0, 0);

                this.selectionCheckBox = new CheckBox
                {
                    Margin = new Thickness(5, 5, 20, 5),
                    Color = ObvaDexManager.BrandColor
                };
                // IsChecked is bound to the view model's IsSelected. CheckedChanged fires on every
                // change of IsChecked, whether from a tap or through the binding, and each change
                // sends the selection message.
                this.selectionCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(FurnitureContainerViewModel.IsSelected));
                this.selectionCheckBox.CheckedChanged += SelectionCheckBox_CheckedChanged;
                mainLayout.Children.Add(this.selectionCheckBox, 2, 0);

                LabelExtendedViewDefault unit = new LabelExtendedViewDefault(1, currentDesignStyleList)
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent,
                    IsClippedToBounds = true,
                    Padding = 5,
                    Label =
                    {
                       FontSize = 10,
                       TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.List.ItemSubtitleTextColor),
                       VerticalTextAlignment = TextAlignment.Center,
                       HorizontalTextAlignment = TextAlignment.Start,
                    }
                };

                unit.Label.VerticalOptions = LayoutOptions.CenterAndExpand;
                // The unit column shows the catalog unit text of the bound item.
                unit.Label.SetBinding(Label.TextProperty, "Furniture.UnitText");

                mainLayout.Children.Add(unit, 1, 0);

                ContentView currentMainLayout = new ContentView()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.List.BackgroundColor),
                    Padding = (Thickness)0
                };

                // With a border, mainLayout sits inside a view filled with the border color and
                // padded by borderSize, so that color shows as a 2 unit frame. Without one,
                // mainLayout is placed directly.
                if (currentDesignStyleList.List.ItemHasBorder)
                {
                    ContentView borderMainLayout = new ContentView()
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleList.List.ItemBorderColor),
                        Padding = borderSize,
                        Content = mainLayout,
                    };
                    currentMainLayout.Content = borderMainLayout;

                    return currentMainLayout;
                }
                else
                {
                    currentMainLayout.Content = mainLayout;
                    return currentMainLayout;
                }
            }
        }
    }
}
