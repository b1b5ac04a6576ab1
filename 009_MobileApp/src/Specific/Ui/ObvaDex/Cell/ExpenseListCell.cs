/*
 * Shows one expense entry in a Xamarin.Forms list and turns user input on it into cell events sent
 * through the ObvaDexManager singleton. BuildCellView creates every control once.
 * OnBindingContextChanged then sets their visibility, enabled state, texts, colours and images for
 * whichever ExpenseContainerNotify the list assigns, and subscribes to that item's
 * PropertyChanged. Quantity and remark edits reach the item through bindings, and
 * CurrentItem_PropertyChanged restarts debounce timers that send only when the text differs from
 * the last value sent. Keyboard hiding, the entry's Completed event, a newline in the remark, the
 * switch and the picture picker send at once. Speech recognition writes into the remark editor and
 * holds back the timed sends while the item's SpeechToTextActive flag is set.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Specific.Ui.ObvaDex;
using MobileApp.Ui.Container;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using MobileApp.Ui.ViewElement;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Specific.Ui.ObvaDex.Cell
{
    /// <summary>
    /// A list cell for one expense item. The view tree is built once in the constructor, and
    /// OnBindingContextChanged refits it to each item as the list recycles cells. Quantity, remark,
    /// switch and photo changes go out through ObvaDexManager.SendCellEventToRegistered, each tagged
    /// with the parent view instance, the list generation and the catalog id.
    /// </summary>
    public class ExpenseListCell : ViewCell
    {
        /// <summary>
        /// Delay given to the quantity CancellableTimer; each QuantityTextInEdition change discards
        /// the pending timer and starts a new one, so a send waits until edits pause for this long.
        /// </summary>
        private const int AutoSaveTimeout = 3000;
        /// <summary>
        /// Delay for the remark debounce, longer than the quantity delay; it is restarted by each
        /// Remark change and by the clear button.
        /// </summary>
        private const int CommentAutoSaveTimeout = 5000;
        /// <summary>
        /// Height requested for the outer ContentView that BuildCellView returns.
        /// </summary>
        public const int CellHeightMin = 60;
        /// <summary>
        /// Height of the comment ScrollView and of grid row 2 when the item has a remark; it is
        /// also subtracted from the editor height to compute the scroll-to-bottom offset.
        /// </summary>
        public const int CommentaryEditorHeight = 120;

        //Managers for media
        IDeviceMediaPickerHook deviceMediaPickerHook;
        /// <summary>
        /// Taken from the bound item on each rebind and attached to every event the cell sends, so
        /// events carry the id of the item shown at send time.
        /// </summary>
        private int catalogId;
        /// <summary>
        /// Reference to the bound item's picture list, copied into a new list for the manager when
        /// the multi-picture grid is opened.
        /// </summary>
        private IList<PictureContainerNotify> pictureLinks;
        /// <summary>
        /// Set by the numeric entry's Focused handler and cleared by the comment editor's;
        /// KeyboardHook_KeyboardIsHidden sends the entry text when this is true and then resets it.
        /// </summary>
        private bool numericEntryWasFocused;
        /// <summary>
        /// Counterpart of numericEntryWasFocused for the remark editor; at most one of the two
        /// flags is true after a focus event.
        /// </summary>
        private bool commentaryEditorWasFocused;
        /// <summary>
        /// Holds the URL or base64 text of the picture now displayed, or null when a placeholder or
        /// nothing is shown. Non-null tells the picker that a picture exists, and an http prefix
        /// makes the viewer load from the URL.
        /// </summary>
        private string photoImageUrlSource;
        /// <summary>
        /// Set to cellGrid at the end of BuildCellView; OnBindingContextChanged paints its
        /// background with the item's state colour.
        /// </summary>
        private VisualElement mainContainer;
        private LabelExtendedViewDefault title;
        private Image lockPictogram;
        private Image statePictogram;
        private Switch toggleSwitch;
        private NumericEntry numericEntry;
        private LabelExtendedViewDefault unitLabel;
        private Image photoImageButton;
        private Image speechToTextButton;
        private Image clearTextButton;
        private Editor commentaryEditor;
        private ScrollView commentaryEditorLayout;
        private TapGestureRecognizer clearTextTapGestureRecognizer;
        private TapGestureRecognizer photoImageTapGestureRecognizer;
        private TapGestureRecognizer speechToTextTapGestureRecognizer;
        private Grid cellGrid;
        private DesignStylePage currentDesign;
        /// <summary>
        /// Recomputed on every rebind; the handlers read this field when they run, so they see the
        /// state of the item bound at that moment.
        /// </summary>
        private bool isReadOnly;
        private string parentViewInstance;
        /// <summary>
        /// Last quantity text sent or taken from the item; the debounce callback compares the entry
        /// text with it through AreTextsModified to avoid sending the same value twice.
        /// </summary>
        private string lastNumericTextContentSent;
        /// <summary>
        /// Last remark sent or taken from the item, used the same way by the remark debounce.
        /// </summary>
        private string lastCommentSent;
        /// <summary>
        /// Last switch value sent. The Toggled handler reads and writes it inside lastToggleLocker
        /// on a thread-pool task, and it is volatile because the UI thread also assigns it on
        /// rebind.
        /// </summary>
        private volatile bool lastToggleSent;
        /// <summary>
        /// Pending quantity debounce; replaced on each edit so only the newest timer stays active.
        /// </summary>
        private CancellableTimer timerHookNumeric;
        private CancellableTimer timerHookComment;
        private readonly object lastToggleLocker = new object();
        /// <summary>
        /// Kept so OnAppearing and OnDisappearing can attach and detach
        /// KeyboardHook_KeyboardIsHidden; stays null when no IKeyboardHook is registered.
        /// </summary>
        private IKeyboardHook keyboardHookInstance;

        /// <summary>
        /// Must be assigned before any cell is constructed: the constructor reads it and
        /// BuildCellView dereferences its List, Text and PaddingPlatform members, so a null value
        /// fails with NullReferenceException.
        /// </summary>
        internal static DesignStylePage ElementDesign { get; set; }

        public ExpenseListCell()
        {
            // Assigned before BuildCellView because the builder reads currentDesign.
            currentDesign = ElementDesign;
            View = BuildCellView();
        }

        // We must update Target dynamically, when BindingContext changes
        protected override void OnBindingContextChanged()
        {
            // A null or non-expense binding context leaves the controls showing whatever the
            // previous item set.
            ExpenseContainerNotify currentItem = BindingContext as ExpenseContainerNotify;
            if (currentItem == null)
                return;

            parentViewInstance = currentItem.ParentViewInstance;

            // Implementation of PropertyChanged as new BindingFactory is created each time. We adding a lisetenr only once per binding context
            currentItem.PropertyChanged -= CurrentItem_PropertyChanged;
            // Removing first has no effect when not yet subscribed, and keeps a single
            // subscription when the same item is bound again.
            currentItem.PropertyChanged += CurrentItem_PropertyChanged;

            // Items are read-only when validated by day or verified and locked. Controls are
            // disabled for read-only items and enabled again otherwise, so a recycled cell follows
            // the item it shows.
            isReadOnly = currentItem.ByDayForValidation || currentItem.IsVerifiedAndLocked;
            if (isReadOnly)
            {
                toggleSwitch.IsEnabled = false;
                numericEntry.IsEnabled = false;
                commentaryEditor.IsEnabled = false;
                if (clearTextButton != null)
                {
                    clearTextButton.IsVisible = false;
                }
            }
            else
            {
                toggleSwitch.IsEnabled = true;
                numericEntry.IsEnabled = true;
                commentaryEditor.IsEnabled = true;
                if (clearTextButton != null)
                {
                    clearTextButton.IsVisible = true;
                }
            }

            //Enable or disable SpeechToText
            if (speechToTextButton != null)
            {
                // Speech input needs both the item's SpeechToText setting and an editable item;
                // for example SpeechToText true with ByDayForValidation true hides the button.
                speechToTextButton.IsVisible = currentItem.SpeechToText && !isReadOnly;
            }

            catalogId = currentItem.CatalogId;
            pictureLinks = currentItem.PictureLinks;
            title.Label.Text = currentItem.Label;

            // With remark or not
            if (currentItem.WithRemark)
            {
                // Row 2 holds the comment ScrollView and the clear and speech buttons; giving it
                // CommentaryEditorHeight reveals them, and a height of 0 collapses the row.
                View.HeightRequest = 180;
                commentaryEditorLayout.IsVisible = true;
                cellGrid.RowDefinitions[2].Height = CommentaryEditorHeight;
            }
            else
            {
                cellGrid.RowDefinitions[2].Height = 0;
            }

            lockPictogram.IsVisible = false;

            //Set Status color and pictogram
            if (currentItem.StatesPictures != null && currentItem.StatesPictures.Count > currentItem.ValidationState)
            {
                // ValidationState indexes the per-state picture list, and the Count check keeps
                // the index in range: with three pictures, states 0 to 2 load an image and state 3
                // skips this step.
                statePictogram.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(currentItem.StatesPictures[currentItem.ValidationState]);
            }

            // The state image is shown only when some source has been set.
            statePictogram.IsVisible = statePictogram.Source != null;

            if (currentItem.StatesBgColor != null && currentItem.StatesBgColor.Count > currentItem.ValidationState)
            {
                // Same indexing as the state pictures, applied to the grid background through a
                // hex colour conversion.
                mainContainer.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentItem.StatesBgColor[currentItem.ValidationState]);
            }

            // With numeric entry or not
            numericEntry.IsVisible = currentItem.NeedsQuantity;
            // Reset to the new item's text so the quantity debounce compares against this item's
            // value and not the one shown before the cell was recycled.
            lastNumericTextContentSent = currentItem.QuantityTextInEdition;

            // Label unit
            unitLabel.IsVisible = !string.IsNullOrEmpty(currentItem.UnitText);
            // A null or empty unit hides the label and clears its text.
            unitLabel.Label.Text = unitLabel.IsVisible ? currentItem.UnitText : string.Empty;

            // With image button or not
            photoImageButton.IsVisible = currentItem.WithPicture;
            // The photo icon is refreshed even when the button is hidden, which also resets
            // photoImageUrlSource for this item.
            RefreshPhotoImage(currentItem);

            // Toggle switch
            toggleSwitch.IsVisible = !numericEntry.IsVisible;

            // Comment
            lastCommentSent = currentItem.Remark;

            // State of the switch
            lastToggleSent = currentItem.IsChecked;
            // lastToggleSent was set to the same value first, so the Toggled event raised by this
            // assignment finds e.Value equal to it and sends no Switch event.
            toggleSwitch.IsToggled = currentItem.IsChecked;

            base.OnBindingContextChanged();
        }

        /// <summary>
        /// Read each time an event is built, so timer callbacks use the generation date of the item
        /// bound when they fire; null when the context is not an expense item.
        /// </summary>
        private string ListViewInstance => (BindingContext as ExpenseContainerNotify)?.ListGenerationDate;

        /// <summary>
        /// Chooses the picture to show from the item's links: the first link, or, when that is the
        /// REMOVE marker, the first link that is not. A link starting with http loads from the URL,
        /// a remaining REMOVE means every link is marked for removal and gives the placeholder
        /// chosen by MultiplePictures, and any other link is treated as base64 image data. For
        /// example, links REMOVE then an http URL show the URL picture.
        /// </summary>
        private void RefreshPhotoImage(ExpenseContainerNotify currentItem)
        {
            if (currentItem.PictureLinks != null && currentItem.PictureLinks.Count > 0) // Not null before accessing currentItem.PictureLinks[0] because Count > 0
            {
                PictureContainerNotify pictureContainer = currentItem.PictureLinks[0];

                // If REMOVE, serch another picture not to REMOVE in the collection
                if (pictureContainer.PictureLink == "REMOVE")
                {
                    foreach (PictureContainerNotify p in currentItem.PictureLinks)
                    {
                        if (p.PictureLink != "REMOVE")
                        {
                            pictureContainer = p;
                            break;
                        }
                    }
                }

                // URL
                if (pictureContainer.PictureLink.StartsWith("http", StringComparison.InvariantCulture))
                {
                    // The invariant-culture prefix test also matches https links.
                    photoImageUrlSource = pictureContainer.PictureLink;
                    photoImageButton.Source = ObvaDexManager.GetImageSourceFromUrl(pictureContainer.PictureLink);
                }
                // Picture to remove
                else if (pictureContainer.PictureLink == "REMOVE")
                {
                    photoImageUrlSource = null;
                    photoImageButton.Source = currentItem.MultiplePictures ? ObvaDexManager.GetImageSourceFromPicturePageIndex(12) : ObvaDexManager.GetImageSourceFromPicturePageIndex(2);
                }
                else
                {
                    // Base 64
                    photoImageUrlSource = pictureContainer.PictureLink;
                    // Base64 decoding runs inside the stream factory delegate, so it happens when
                    // the image source opens the stream rather than here.
                    photoImageButton.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(pictureContainer.PictureLink)));
                }
            }
            else
            {
                // With no links, editable items get the placeholder chosen by MultiplePictures and
                // read-only items get no image.
                if (!isReadOnly)
                {
                    photoImageUrlSource = null;
                    photoImageButton.Source = currentItem.MultiplePictures ? ObvaDexManager.GetImageSourceFromPicturePageIndex(12) : ObvaDexManager.GetImageSourceFromPicturePageIndex(2);
                }
                else
                {
                    photoImageUrlSource = null;
                    photoImageButton.Source = null;
                }
            }
        }

        /// <summary>
        /// Reacts to property changes on the bound item by name; it reads BindingContext rather
        /// than sender, so it always works on the item currently shown.
        /// </summary>
        private void CurrentItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ExpenseContainerNotify currentItem = BindingContext as ExpenseContainerNotify;
            if (currentItem == null)
                return;

            // ForceRefresh copies the control values back into the item: quantity parsed from the
            // entry text, and remark from the editor.
            if (e.PropertyName == "ForceRefresh")
            {
                try
                {
                    // Any exception from parsing the entry text leaves the quantity null instead
                    // of propagating out of the event handler.
                    currentItem.Quantity = LogicHelper.SafeQuantityDecimalNullable(numericEntry.Text);
                }
                catch (Exception)
                {
                    currentItem.Quantity = null;
                }
                currentItem.Remark = commentaryEditor.Text;

                // When a comment is filled, the quantite is filled with 1, if not already a value
                if (!string.IsNullOrEmpty(commentaryEditor.Text))
                {
                    currentItem.IsChecked = true;
                    // A remark on a quantity item gives it at least one unit: remark "broken" with
                    // quantity null or 0 becomes quantity 1, while an existing quantity of 3 is
                    // kept.
                    if (currentItem.NeedsQuantity && (!currentItem.Quantity.HasValue || currentItem.Quantity == 0))
                    {
                        currentItem.Quantity = 1;
                    }
                }
                currentItem.IsChecked = toggleSwitch.IsToggled;
            }
            else if (e.PropertyName == "RefreshPictureIcon")
            {
                // Raised when the item's pictures change elsewhere, for example after the photo
                // grid page edits them.
                RefreshPhotoImage(currentItem);
            }
            // Numeric entry
            else if (e.PropertyName == "QuantityTextInEdition")
            {
                //Replace and reload a new timer for any changes
                timerHookNumeric?.StopTimer();
                // Fired by the TwoWay Entry.Text binding as the user types. The callback first
                // stops its own timer, then sends only if the entry text differs from the last
                // sent value and no speech capture is running.
                timerHookNumeric = new CancellableTimer(() =>
                {
                    timerHookNumeric?.StopTimer();
                    // Example: last sent "2" and entry "2" sends nothing; last sent "2" and entry
                    // "3" sends "3" and records it; last sent null and entry empty sends nothing.
                    if (AreTextsModified(lastNumericTextContentSent, numericEntry.Text) && !SpeechActive())
                    {
                        lastNumericTextContentSent = numericEntry.Text;
                        ObvaDexManager.Instance().SendCellEventToRegistered(new ExpenseCellEventArgs(parentViewInstance, ListViewInstance, ExpenseCellActionType.Entry, catalogId, lastNumericTextContentSent));
                    }
                }, AutoSaveTimeout, AutoSaveTimeout);
            }
            else if (e.PropertyName == "Remark")
            {
                //Replace and reload a new timer for any changes
                ResetTimerComment();
            }
            else if (e.PropertyName == "IsChecked")
            {
                // Keeps the switch in step with the item. The resulting Toggled event sends only
                // when the value differs from lastToggleSent.
                toggleSwitch.IsToggled = currentItem.IsChecked;
            }
        }

        /// <summary>
        /// Returns true if texts are different, different from null or whitespace
        /// </summary>
        /// <param name="text1"></param>
        /// <param name="text2"></param>
        /// <returns></returns>
        private bool AreTextsModified(string text1, string text2)
        {
            // Same text or null or whitespace for both
            if (string.IsNullOrEmpty(text1) && string.IsNullOrEmpty(text2))
            {
                // Null and empty count as the same value, so a change between them is not
                // reported.
                return false;
            }

            // Otherwise exact string equality decides, so "1" against "1.0" counts as modified.
            return text1 != text2;
        }

        private bool SpeechActive()
        {
            // Without an expense item as context, speech counts as inactive and timed sends are
            // not held back.
            if (!(BindingContext is ExpenseContainerNotify currentItem))
            {
                return false;
            }

            // The flag lives on the item, not the cell, so a recycled cell reports the flag of the
            // item it now shows.
            return currentItem.SpeechToTextActive;
        }

        /// <summary>
        /// Changes the variable of the speech active in the item to the wanted state
        /// </summary>
        /// <param name="state"></param>
        public void ChangeSpeechActive(bool state)
        {
            if (BindingContext is ExpenseContainerNotify currentItem)
            {
                // Setting it on the item makes SpeechActive return this state for the debounce
                // callbacks and the newline send.
                currentItem.SpeechToTextActive = state;
            }
        }

        /// <summary>
        /// Resets the timer for the comment
        /// </summary>
        private void ResetTimerComment()
        {
            //Replace and reload a new timer for any changes
            timerHookComment?.StopTimer();

            // Same pattern as the quantity timer: the previous timer is stopped and replaced, and
            // the callback stops itself before comparing and sending.
            timerHookComment = new CancellableTimer(() =>
            {
                timerHookComment?.StopTimer();

                // Example: last sent "abc" and editor empty after the clear button sends an empty
                // remark and records it; while dictation runs nothing is sent.
                if (AreTextsModified(lastCommentSent, commentaryEditor.Text) && !SpeechActive())
                {
                    lastCommentSent = commentaryEditor.Text;
                    ObvaDexManager.Instance().SendCellEventToRegistered(new ExpenseCellEventArgs(parentViewInstance, ListViewInstance, ExpenseCellActionType.Commentary, catalogId, lastCommentSent));
                }
            }, CommentAutoSaveTimeout, CommentAutoSaveTimeout);
        }

        /// <summary>
        /// Builds the cell's tree: a grid with a star column and an auto column and four rows. Row
        /// 1 holds the lock, state and title in column 0 and the switch, quantity entry, unit and
        /// photo in column 1. Row 2 holds the comment editor across both columns plus the clear and
        /// speech buttons. The grid is wrapped in an optional border view inside the outer
        /// ContentView that is returned. Controls are stored in fields for later binding updates.
        /// </summary>
        private View BuildCellView()
        {
            int statusIconSize = ObvaDexManager.StatusPictogramWidth;
            int photoIconSize = ObvaDexManager.PhotoPictogramWidth;
            int entryWidth = 75;
            DesignStylePage designCopy = currentDesign;

            // A border of 2 units is drawn as padding of the border container when the design asks
            // for item borders.
            int cellBorderSize = designCopy.List.ItemHasBorder ? 2 : 0;
            Thickness platformPadding = designCopy.PaddingPlatform;
            // Platform padding plus 5 on each side; for example platform padding 10,0,10,0 gives
            // 15,5,15,5.
            Thickness contentPadding = new Thickness(platformPadding.Left + 5, platformPadding.Top + 5, platformPadding.Right + 5, platformPadding.Bottom + 5);

            // Hide soft keyboard
            IKeyboardHook keyboardHook = DependencyService.Get<IKeyboardHook>();
            // The keyboard hook is optional; without one, the focus flags are set but never acted
            // on.
            if (keyboardHook != null)
            {
                keyboardHookInstance = keyboardHook;
                keyboardHook.KeyboardIsHidden += KeyboardHook_KeyboardIsHidden;
            }

            cellGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = contentPadding,
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            cellGrid.BackgroundColor = Color.Transparent;

            cellGrid.IsClippedToBounds = true;
            cellGrid.ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(){Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition(){Width = new GridLength(1, GridUnitType.Auto)}
                };
            // Only rows 1 and 2 receive content; the star rows 0 and 3 share any leftover height
            // above and below them. Column 1 sizes to its controls and column 0 takes the
            // remaining width.
            cellGrid.RowDefinitions = new RowDefinitionCollection
                {
                    // Main container
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
                    // Components view
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    // Comment view
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    // Bottom view
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
                };

            #region Upper content

            StackLayout topStackLayout = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.CenterAndExpand };

            // Details
            StackLayout bottomRightTopStackLayout = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.CenterAndExpand };
            bottomRightTopStackLayout.BackgroundColor = Color.Transparent;

            // Lock pictogram
            lockPictogram = new Image { HeightRequest = statusIconSize, WidthRequest = statusIconSize, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, Aspect = Aspect.AspectFit, Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(3) };
            topStackLayout.Children.Add(lockPictogram);

            // State pictogram
            statePictogram = new Image { HeightRequest = statusIconSize, WidthRequest = statusIconSize, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, Aspect = Aspect.AspectFit };
            topStackLayout.Children.Add(statePictogram);

            // Title
            title = new LabelExtendedViewDefault(1, designCopy) { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = DesignStyleHelper.ConvertFromHex(designCopy.List.ItemBackgroundColor), IsClippedToBounds = true, Label = { VerticalOptions = LayoutOptions.Center, FontSize = SpecificUiConstants.ListItemTitleTextSize, TextColor = DesignStyleHelper.ConvertFromHex(designCopy.List.ItemTitleTextColor), HorizontalTextAlignment = TextAlignment.Start } };
            UiHelper.ApplyFontFamily(title.Label, designCopy.List.ItemTitleFont);

            topStackLayout.Children.Add(title);

            // Toggle switch
            toggleSwitch = new CustomSwitch { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.CenterAndExpand, IsToggled = false, IsEnabled = !isReadOnly };
            // The read-only test runs when the event fires. The work is moved to a thread-pool
            // task, and the lock makes the compare-and-update of lastToggleSent one step, so two
            // toggles to the same value send once.
            toggleSwitch.Toggled += (object sender, ToggledEventArgs e) =>
            {
                if (!isReadOnly)
                {
                    Task.Run(() =>
                        {
                            lock (lastToggleLocker)
                            {
                                bool localValue = lastToggleSent;
                                if (localValue != e.Value)
                                {
                                    localValue = e.Value;
                                    lastToggleSent = e.Value;
                                    // The value is sent as bool.ToString, that is "True" or
                                    // "False", from the thread-pool task.
                                    ObvaDexManager.Instance().SendCellEventToRegistered(new ExpenseCellEventArgs(parentViewInstance, ListViewInstance, ExpenseCellActionType.Switch, catalogId, localValue.ToString()));
                                }
                            }
                        }
                    );
                }
            };

            bottomRightTopStackLayout.Children.Add(toggleSwitch);
            // Handling default focus entry if displayed
            numericEntryWasFocused = false;
            numericEntry = new NumericEntry() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, WidthRequest = entryWidth, BackgroundColor = DesignStyleHelper.ConvertFromHex(designCopy.Text.BackgroundColor), TextColor = DesignStyleHelper.ConvertFromHex(designCopy.Text.TextColor), Keyboard = Keyboard.Numeric, HorizontalTextAlignment = TextAlignment.Center, FontSize = 14, IsEnabled = !isReadOnly };
            UiHelper.ApplyFontFamily(numericEntry, designCopy.Text.Font);
            // Records that the entry was focused last so the next keyboard-hidden signal sends the
            // quantity.
            numericEntry.Focused += (object sender, FocusEventArgs args) =>
            {
                if (numericEntry.IsFocused)
                {
                    numericEntryWasFocused = true;
                    commentaryEditorWasFocused = false;
                }
            };
            // The Return key sends the current text at once, independent of the debounce timer.
            numericEntry.Completed += NumericEntry_Completed;
            // Entry.Text binds TwoWay by default, so typing updates QuantityTextInEdition on the
            // item and that change restarts the quantity timer.
            numericEntry.SetBinding(Entry.TextProperty, "QuantityTextInEdition");
            bottomRightTopStackLayout.Children.Add(numericEntry);

            // Unit text
            unitLabel = new LabelExtendedViewDefault(1, designCopy) { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, BackgroundColor = DesignStyleHelper.ConvertFromHex(designCopy.List.ItemBackgroundColor), IsClippedToBounds = true, Label = { VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = DesignStyleHelper.TextSizePlatform("Small", typeof(Label)), TextColor = DesignStyleHelper.ConvertFromHex(designCopy.List.ItemTitleTextColor), HorizontalTextAlignment = TextAlignment.Start } };
            bottomRightTopStackLayout.Children.Add(unitLabel);

            // Photo
            photoImageButton = new Image { HeightRequest = photoIconSize, WidthRequest = photoIconSize, VerticalOptions = numericEntry.VerticalOptions, HorizontalOptions = LayoutOptions.Start, Aspect = Aspect.AspectFit };
            photoImageTapGestureRecognizer = new TapGestureRecognizer();
            photoImageButton.GestureRecognizers.Add(photoImageTapGestureRecognizer);
            photoImageTapGestureRecognizer.Tapped += (s, e) =>
            {
                if (!DoubleTapChecker.CheckDoubleTap())
                {
                    return;
                }

                // Passes the current item's picture mode and the read-only state at the time of
                // the tap.
                if (BindingContext is ExpenseContainerNotify currentItem)
                    PickImageButton_Clicked(currentItem.MultiplePictures, isReadOnly);
            };
            bottomRightTopStackLayout.Children.Add(photoImageButton);

            // Comment
            commentaryEditorLayout = new ScrollView() { HeightRequest = CommentaryEditorHeight, Padding = 1, Margin = new Thickness(0, 0, photoIconSize + 10, 0), IsVisible = false };
            // AutoSize lets the editor grow with its text while the fixed-height ScrollView around
            // it scrolls.
            commentaryEditor = new Editor { VerticalOptions = LayoutOptions.FillAndExpand, FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)), TextColor = DesignStyleHelper.ConvertFromHex(designCopy.List.ItemTitleTextColor), BackgroundColor = Color.FromRgba(0.5, 0.5, 0.5, 0.2), AutoSize = EditorAutoSizeOption.TextChanges, IsEnabled = !isReadOnly };
            // Handling default focus editor if displayed
            commentaryEditorWasFocused = false;
            // Typing updates the item's Remark through this TwoWay binding, and that change
            // restarts the remark debounce.
            commentaryEditor.SetBinding(Editor.TextProperty, "Remark");
            commentaryEditor.Focused -= CommentaryEditor_Focused;
            commentaryEditor.Focused += CommentaryEditor_Focused;
            commentaryEditor.TextChanged += CommentaryEditor_TextChanged;
            commentaryEditorLayout.Content = commentaryEditor;

            // Building 2nd & 3rd row
            cellGrid.Children.Add(topStackLayout, 0, 1);
            // Grid.Children.Add with column then row: both stacks sit in row 1, title side in
            // column 0 and controls in column 1.
            cellGrid.Children.Add(bottomRightTopStackLayout, 1, 1);

            clearTextButton = new Image { HeightRequest = photoIconSize, WidthRequest = photoIconSize, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.End, Aspect = Aspect.AspectFit, Margin = new Thickness(0, 20, 0, 0), BackgroundColor = DesignStyleHelper.ConvertFromHex(designCopy.List.BackgroundColor), Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(17) };
            clearTextTapGestureRecognizer = new TapGestureRecognizer();
            clearTextButton.GestureRecognizers.Add(clearTextTapGestureRecognizer);
            // Column 1, row 2, the same cell as the speech button; Start alignment with a top
            // margin puts the clear button near the top and the speech button at the bottom.
            cellGrid.Children.Add(clearTextButton, 1, 2, 2, 3);
            clearTextTapGestureRecognizer.Tapped += (s, e) =>
            {
                // The explicit restart makes the cleared text go out after the remark delay when
                // it differs from the last value sent.
                commentaryEditor.Text = string.Empty;
                ResetTimerComment();
            };

            speechToTextButton = new Image { HeightRequest = photoIconSize, WidthRequest = photoIconSize, VerticalOptions = LayoutOptions.End, HorizontalOptions = LayoutOptions.End, Aspect = Aspect.AspectFit, BackgroundColor = DesignStyleHelper.ConvertFromHex(designCopy.List.BackgroundColor), IsVisible = false, Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(31) };
            speechToTextTapGestureRecognizer = new TapGestureRecognizer();
            speechToTextButton.GestureRecognizers.Add(speechToTextTapGestureRecognizer);
            cellGrid.Children.Add(speechToTextButton, 1, 2, 2, 3);
            speechToTextTapGestureRecognizer.Tapped += (s, e) =>
            {
                SpeechToTextButton_Clicked(isReadOnly);
            };

            // Spans both columns of row 2; the editor layout's right margin of the photo icon
            // width plus 10 leaves room for the buttons in column 1.
            cellGrid.Children.Add(commentaryEditorLayout, 0, 2, 2, 3);

            #endregion

            // Framing all parts (hero + content) in a content view
            ContentView cellContentView = new ContentView()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designCopy.List.BackgroundColor),
                HeightRequest = CellHeightMin,
                // Not designCopy.PaddingPlatform : use custom padding to have a smoother visual aspect
                Padding = designCopy.List.ItemPaddingPlatform
            };

            // Add a border if the list items have one
            if (designCopy.List.ItemHasBorder)
            {
                // The border colour fills this container and shows only in its padding, giving a
                // frame of cellBorderSize around the grid.
                ContentView secondaryContainer = new ContentView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(designCopy.List.ItemBorderColor),
                    Padding = new Thickness(cellBorderSize),
                    Content = cellGrid
                };
                cellContentView.Content = secondaryContainer;
            }
            else
            {
                cellContentView.Content = cellGrid;
            }

            // State colours are applied to the grid, inside any border, so the border colour stays
            // visible.
            mainContainer = cellGrid;

            return cellContentView;
        }

        /// <summary>
        /// A line break in the remark ends editing: the text with all "\r\n" and "\n" removed is
        /// sent right away when the item is editable and no dictation is running, and the editor
        /// loses focus. For example "abc\n" sends "abc".
        /// </summary>
        private void CommentaryEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            // When carriage return, close editor
            if (!string.IsNullOrEmpty(e.NewTextValue) && e.NewTextValue.Contains("\n"))
            {
                string text = e.NewTextValue.Replace("\r\n", string.Empty);
                text = text.Replace("\n", string.Empty);
                if (!isReadOnly)
                {
                    if (!SpeechActive())
                    {
                        ObvaDexManager.Instance().SendCellEventToRegistered(new ExpenseCellEventArgs(parentViewInstance, ListViewInstance, ExpenseCellActionType.Commentary, catalogId, text));
                    }
                }
                commentaryEditor.Unfocus();
            }

            // Scroll to the end of editor when additional text
            if (string.IsNullOrEmpty(e.OldTextValue) || string.IsNullOrEmpty(e.NewTextValue))
            {
                // Scrolling applies only when text was appended: "ab" to "abc" scrolls, while
                // "abc" to "ab" or a change from or to empty does not.
                return;
            }

            if (e.NewTextValue.StartsWith(e.OldTextValue))
            {
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    // Scrolls to the bottom of the content; for example an editor 200 high in the
                    // 120-high view scrolls to offset 80.
                    await commentaryEditorLayout.ScrollToAsync(0, commentaryEditor.Height - CommentaryEditorHeight, false);
                });
            }
        }

        private void CommentaryEditor_Focused(object sender, FocusEventArgs e)
        {
            // Marks the editor as focused last so the next keyboard-hidden signal sends the
            // remark.
            if (commentaryEditor.IsFocused)
            {
                numericEntryWasFocused = false;
                commentaryEditorWasFocused = true;
            }

            // Focusing returns the view to the top of the remark; the scroll task is not awaited.
            commentaryEditorLayout.ScrollToAsync(0, 0, false);
        }

        /// <summary>
        /// Sends the value of whichever control was focused last, without the AreTextsModified
        /// comparison, and records it as last sent so a pending debounce callback finds no change
        /// and sends nothing more.
        /// </summary>
        private void KeyboardHook_KeyboardIsHidden(object sender, EventArgs args)
        {
            if (numericEntryWasFocused)
            {
                lastNumericTextContentSent = numericEntry.Text;
                ObvaDexManager.Instance().SendCellEventToRegistered(new ExpenseCellEventArgs(parentViewInstance, ListViewInstance, ExpenseCellActionType.Entry, catalogId, numericEntry.Text));
                numericEntryWasFocused = false;
            }

            if (commentaryEditorWasFocused)
            {
                lastCommentSent = commentaryEditor.Text;
                ObvaDexManager.Instance().SendCellEventToRegistered(new ExpenseCellEventArgs(parentViewInstance, ListViewInstance, ExpenseCellActionType.Commentary, catalogId, commentaryEditor.Text));
                commentaryEditorWasFocused = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (keyboardHookInstance != null)
            {
                // Removing first avoids a second subscription on top of the one made in
                // BuildCellView or in an earlier appearance.
                keyboardHookInstance.KeyboardIsHidden -= KeyboardHook_KeyboardIsHidden;
                keyboardHookInstance.KeyboardIsHidden += KeyboardHook_KeyboardIsHidden;
            }
        }

        protected override void OnDisappearing()
        {
            if (keyboardHookInstance != null)
            {
                // Detached so a cell scrolled out of view does not send when the keyboard hides.
                keyboardHookInstance.KeyboardIsHidden -= KeyboardHook_KeyboardIsHidden;
            }
            base.OnDisappearing();
        }

        private void NumericEntry_Completed(object sender, EventArgs e)
        {
            if (!isReadOnly)
            {
                // Sends the entry text directly; only editable items send.
                ObvaDexManager.Instance().SendCellEventToRegistered(new ExpenseCellEventArgs(parentViewInstance, ListViewInstance, ExpenseCellActionType.Entry, catalogId, numericEntry.Text));
            }
        }

        /// <summary>
        /// Acts as a toggle on the item's speech flag: the first tap checks permissions and starts
        /// capture, the next tap stops it.
        /// </summary>
        private void SpeechToTextButton_Clicked(bool readOnly)
        {
            // First click on the speech to text icon
            if (!SpeechActive())
            {
                CheckPermissionAndStartSpeechRecognition();
            }
            else // Second click on the speech to text icon
            {
                // The hook is told to stop first because StopSpeechRecognition below clears
                // speechTextHook and unsubscribes.
                speechTextHook.StopSpeechRecognition();
                StopSpeechRecognition();
            }
        }

        /// <summary>
        /// Single-picture items use the device picker directly. Multi-picture items open the photo
        /// grid page, passing the context through ObvaDexManager.
        /// </summary>
        private async void PickImageButton_Clicked(bool multiplePictures, bool readOnly)
        {
            // Camera and storage-write permissions are both required; when they are not granted,
            // the tap does nothing further here.
            if (await TelmerixHelper.CheckPermissions(new List<Permissions.BasePlatformPermission>() { new Permissions.Camera(), new Permissions.StorageWrite() }))
            {
                // Simple picture
                if (!multiplePictures)
                {
                    // Detaches any handlers left on a previous picker hook so one pick never
                    // triggers the result handler twice.
                    DeleteMediaCallBack();
                    deviceMediaPickerHook = DependencyService.Get<IDeviceMediaPickerHook>();
                    deviceMediaPickerHook.PictureResult += DeviceMediaPickerHook_PictureResult;
                    deviceMediaPickerHook.ShowWaiting += DeviceMediaPickerHook_ShowWaiting;
                    deviceMediaPickerHook.HideWaiting += DeviceMediaPickerHook_HideWaiting;
                    // The first argument tells the picker whether a picture is already shown; the
                    // read-only state is passed along with it.
                    deviceMediaPickerHook.TakeOrSelectPicture(photoImageUrlSource != null, readOnly);
                }
                else // Multiple picture
                {
                    // The photo grid page gets its context from the manager singleton, so these
                    // values must be set before the page is pushed.
                    ObvaDexManager.Instance().SelectedCatalogId = catalogId;
                    if (pictureLinks != null)
                    {
                        // A new list is handed to the manager, so adding or removing entries there
                        // leaves the cell's list unchanged; the entries themselves are shared.
                        ObvaDexManager.Instance().SelectedPictureLinks = new List<PictureContainerNotify>(pictureLinks);
                    }
                    else
                    {
                        ObvaDexManager.Instance().SelectedPictureLinks = new List<PictureContainerNotify>();
                    }
                    PhotoGridObvaDex.IsReadOnly = readOnly;
                    ObvaDexManager.Instance().CurrentPhotoGridParentViewInstance = parentViewInstance;
                    ObvaDexManager.Instance().PhotoGridForInfoComment = false;
                    // The page definition is found by its tag in the current data content and then
                    // pushed onto the app navigation stack.
                    DataContentPageElement element = DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.photo_grid", false).Element;
                    Xamarin.Forms.Page pageToDisplay = PageManager.CreatePageElement(null, PageType.Normal, element, null, true, false, PageAnimationType.SlideFromRight);
                    pageToDisplay.Title = element.Title;
                    await NavigationState.NavigationPage.Navigation.PushAsync(pageToDisplay);
                }
            }
        }

        /// <summary>
        /// Detaches from the picker first, so each pick delivers one result. A cancel does nothing,
        /// a show request opens the viewer, and otherwise the picked bytes are saved as the item's
        /// picture or, when empty, the picture is marked for removal.
        /// </summary>
        private async void DeviceMediaPickerHook_PictureResult(object sender, MediaPickerEventArgs e)
        {
            DeleteMediaCallBack();

            if (e.Cancel)
            {
                return;
            }

            // Display the picture emphasized
            if (e.ShowPicture)
            {
                DataContentPageElement element = new DataContentPageElement();
                element.Type = (int)MobileApp.Common.Enums.ElementType.Image;
                // URL pictures open in the viewer from their address; base64 or freshly picked
                // pictures open from the image source already displayed.
                if (photoImageUrlSource != null && photoImageUrlSource.StartsWith("http", StringComparison.InvariantCulture))
                {
                    element.Image = photoImageUrlSource;
                    await NavigationState.NavigationPage.PushAsync(new ImageViewerObvaDex(element, true, null), false);
                }
                else
                {
                    element.Image = null;
                    await NavigationState.NavigationPage.PushAsync(new ImageViewerObvaDex(element, true, photoImageButton.Source), false);
                }

                return;
            }

            // Get ID for menu (photo)
            int pictureId = -1;
            ExpenseContainerNotify currentItem = (ExpenseContainerNotify)BindingContext;
            if (currentItem != null && currentItem.PictureLinks != null && currentItem.PictureLinks.Count > 0)
            {
                // Picks the first link that is not marked REMOVE or that has a negative id. For
                // example REMOVE with id 5 then REMOVE with id -2 gives -2, and REMOVE with id 5
                // then a URL with id 7 gives 7; with no match pictureId stays -1.
                PictureContainerNotify firstCurrentPictureCatalog = currentItem.PictureLinks.Where(p => p.PictureLink != "REMOVE" || p.Id < 0).FirstOrDefault();
                if (firstCurrentPictureCatalog != null)
                {
                    pictureId = firstCurrentPictureCatalog.Id;
                }
            }

            // Save picture for CatalogValue entry
            if (e.PictureBytes != null && e.PictureBytes.Length > 0)
            {
                byte[] pictureRotatedBytes = UiHelper.RotatePicture(e.PictureBytes, e.Rotation, 100);
                //Resize the picture to fit the target resolution
                pictureRotatedBytes = PictureHelper.ResizePicture(pictureRotatedBytes, ObvaDexManager.PictureMaxWidth, ObvaDexManager.PictureMaxHeight, ObvaDexManager.PictureMaxKb, PictureFormat.Jpeg);
                string encodedPicture = Convert.ToBase64String(pictureRotatedBytes);
                // Only a non-empty encoding is sent as a Photo event, carrying the picture id
                // found above.
                if (!string.IsNullOrEmpty(encodedPicture))
                {
                    ObvaDexManager.Instance().SendCellEventToRegistered(new ExpenseCellEventArgs(parentViewInstance, ListViewInstance, ExpenseCellActionType.Photo, catalogId, encodedPicture, false, pictureId));
                }

                // The cell now shows the processed bytes and remembers them as base64, so a later
                // show request uses the displayed source.
                photoImageUrlSource = encodedPicture;
                photoImageButton.Source = ImageSource.FromStream(() => new MemoryStream(pictureRotatedBytes));
            }
            else
            {
                // An empty result is treated as removal: the REMOVE marker is sent with the
                // picture id and the placeholder chosen by MultiplePictures is shown.
                ObvaDexManager.Instance().SendCellEventToRegistered(new ExpenseCellEventArgs(parentViewInstance, ListViewInstance, ExpenseCellActionType.Photo, catalogId, "REMOVE", false, pictureId));
                photoImageUrlSource = null;
                photoImageButton.Source = currentItem.MultiplePictures ? ObvaDexManager.GetImageSourceFromPicturePageIndex(12) : ObvaDexManager.GetImageSourceFromPicturePageIndex(2);
            }
        }

        /// <summary>
        /// Attached and detached together with PictureResult; no action is taken on these picker
        /// signals.
        /// </summary>
        private void DeviceMediaPickerHook_ShowWaiting(object sender, EventArgs e)
        {
        }

        private void DeviceMediaPickerHook_HideWaiting(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Detaches all three picker handlers and drops the hook, so the next pick fetches it
        /// again; nothing happens when no hook is held.
        /// </summary>
        private void DeleteMediaCallBack()
        {
            if (deviceMediaPickerHook != null)
            {
                deviceMediaPickerHook.PictureResult -= DeviceMediaPickerHook_PictureResult;
                deviceMediaPickerHook.ShowWaiting -= DeviceMediaPickerHook_ShowWaiting;
                deviceMediaPickerHook.HideWaiting -= DeviceMediaPickerHook_HideWaiting;
                deviceMediaPickerHook = null;
            }
        }

        /// <summary>
        /// CHeck the permissions for the speech then start the speech recognition
        /// </summary>
        private async void CheckPermissionAndStartSpeechRecognition()
        {
            // Speech permission is checked first. On Android that is enough, while other platforms
            // also need microphone permission; a refusal of either shows an alert and capture does
            // not start.
            if (await TelmerixHelper.CheckPermissions(new List<Permissions.BasePlatformPermission>() { new Permissions.Speech() }))
            {
                bool speechActive = Device.RuntimePlatform == Device.Android;
                if (!speechActive)
                {
                    speechActive = await TelmerixHelper.CheckPermissions(new List<Permissions.BasePlatformPermission>() { new Permissions.Microphone() });
                }

                if (speechActive)
                {
                    InitSpeechRecognition();
                }
                else
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.PermissionMicrophoneRequest, GlobalResources.Ok);
                }
            }
            else
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.PermissionSpeechRequest, GlobalResources.Ok);
            }
        }

        /// <summary>
        /// Editor text captured when dictation starts; recognised text is appended to it, and it is
        /// restored when capture ends with no text.
        /// </summary>
        private string textBeforeSpeech = string.Empty;
        /// <summary>
        /// Fetched on demand and cleared on stop, so each new capture fetches the registered hook
        /// again.
        /// </summary>
        private ISpeechTextHook speechTextHook;

        /// <summary>
        /// Initialise the callback and eventlistener for the speech recognition
        /// </summary>
        private void InitSpeechRecognition()
        {

            // The handler is removed before it is added so repeated starts keep one subscription.
            if (speechTextHook == null)
                speechTextHook = DependencyService.Get<ISpeechTextHook>();

            speechTextHook.SpeechTextReceived -= SpeechTextReceived;
            speechTextHook.SpeechTextReceived += SpeechTextReceived;

            textBeforeSpeech = commentaryEditor.Text;

            // A missing text becomes empty, and a non-empty text not ending in a space gets one:
            // "Note" becomes "Note ", while "Note " and an empty text stay as they are.
            if (textBeforeSpeech == null)
                textBeforeSpeech = string.Empty;
            else
            {
                //In case of only white space or a \n at the end of the editor we dont want to append more with a space
                //We dont want black after a backspace
                if (textBeforeSpeech.Length > 0 && textBeforeSpeech[textBeforeSpeech.Length - 1] != ' ')
                    textBeforeSpeech = textBeforeSpeech + " ";
            }

            // Capture starts before the item's speech flag is set; once set, the flag holds back
            // timed and newline remark sends, and the button changes to the active icon.
            speechTextHook.StartSpeechRecognition();
            ChangeSpeechActive(true);
            speechToTextButton.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(32);
        }

        /// <summary>
        /// Call for stopping the speech recognition and unsuscribe from the speech recognition
        /// </summary>
        private void StopSpeechRecognition()
        {

            // Only an active capture resets the flag and the icon. If an interim placeholder is
            // still shown, the text from before dictation is put back and the placeholder cleared.
            if (SpeechActive())
            {
                ChangeSpeechActive(false);
                speechToTextButton.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(31);

                if (!string.IsNullOrEmpty(commentaryEditor.Placeholder))
                {
                    commentaryEditor.Text = textBeforeSpeech;

                    commentaryEditor.Placeholder = string.Empty;
                }
            }

            //Nulling the speech and unsuscribing
            if (speechTextHook != null)
            {
                // Unsubscribing and dropping the hook happens even when no capture was active.
                speechTextHook.SpeechTextReceived -= SpeechTextReceived;
                speechTextHook = null;
            }
        }

        /// <summary>
        /// Call back from the speech to text event
        /// </summary>
        private void SpeechTextReceived(object sender, SpeechTextEventArgs e)
        {
            // Runs on the main thread. Recognised text replaces the editor text with prefix plus
            // text, so "Note " and "call back" give "Note call back". An interim phrase empties
            // the editor and shows it as placeholder, and termination with no text restores the
            // prefix before stopping. Because the Remark binding restarts the remark timer while
            // the speech flag blocks sending, a timer that fires after the stop can send the
            // dictated remark.
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                //End of capture, result might be shown asynch
                if (e.Text != null)
                {
                    commentaryEditor.Text = textBeforeSpeech + e.Text;
                    commentaryEditor.Placeholder = string.Empty;
                }

                //End of phrase only
                if (e.PlaceholderText != null && !e.IsTerminated)
                {
                    commentaryEditor.Text = string.Empty;
                    commentaryEditor.Placeholder = e.PlaceholderText;
                }

                //End of whole capture
                if (e.IsTerminated)
                {
                    if (string.IsNullOrEmpty(e.Text))
                    {
                        commentaryEditor.Text = textBeforeSpeech;
                        commentaryEditor.Placeholder = string.Empty;
                    }
                    StopSpeechRecognition();
                }

                //Scroll to bottom of editor
                if (e.Text != null)
                {
                    // Scrolls to the bottom after new recognised text, using the same offset as
                    // typing.
                    await commentaryEditorLayout.ScrollToAsync(0, commentaryEditor.Height - CommentaryEditorHeight, false);
                }
            });
        }
    }
}
