/*
 * Builds one list cell for editing a comment. The cell has a title row with lock and state
 * pictograms and a photo thumbnail, and below it a scrollable editor with a clear button and,
 * optionally, a speech-to-text button. BuildView must run before DisplayContent, because
 * DisplayContent writes into the controls that BuildView creates. ReadContent then copies the
 * editor text back into the same container object. Tapping the photo stores the cell's identifiers
 * and a copy of its picture links in the ObvaDexManager singleton, then pushes the photo grid
 * page. Speech recognition goes through an ISpeechTextHook from the DependencyService, and
 * recognized text is appended after the text that was already in the editor.
 */
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using MobileApp.Logic.Platform.Hook;
using System;
using Xamarin.Forms;
using MobileApp.Ui.Container;
using MobileApp.Common.ApiContainer;

namespace MobileApp.Specific.Ui.ObvaDex.Cell
{
    /// <summary>
    /// Holds no data binding: every value shown is pushed in by DisplayContent or
    /// RefreshPhotoImage, and ReadContent pulls the edited text back out.
    /// </summary>
    public class CommentInfoView
    {
        /// <summary>
        /// Used as the outer cell's HeightRequest in BuildView. DisplayContent later replaces it
        /// with a fixed 180.
        /// </summary>
        public const int CellHeightMin = 60;
        /// <summary>
        /// Serves both as the scroll view's height and as the amount subtracted from the editor
        /// height when scrolling to the bottom.
        /// </summary>
        public const int CommentaryEditorHeight = 120;

        private IDeviceMediaPickerHook deviceMediaPickerHook;
        private int? workTimeId;
        private int? projectTaskId;
        /// <summary>
        /// Reference kept from the last DisplayContent call; PickImageButton_Clicked copies it into
        /// a new list before handing it to the manager.
        /// </summary>
        private System.Collections.Generic.IList<PictureContainerNotify> pictureLinks;
        /// <summary>
        /// Holds the http URL or the base64 string of the picture currently shown, or null when the
        /// index-12 image is shown. The picture result handler reads it to decide how the image
        /// viewer receives the picture.
        /// </summary>
        private string photoImageUrlSource;

        /// <summary>
        /// builtView is the outer ContentView returned by BuildView; mainContainer is the grid,
        /// whose background DisplayContent tints by validation state.
        /// </summary>
        private View builtView;
        private VisualElement mainContainer;
        private LabelExtendedViewDefault title;
        private Image lockPictogram;
        private Image statePictogram;
        private Image photoImageButton;
        private Image speechToTextButton;
        private Image clearTextButton;
        private Editor commentaryEditor;
        private ScrollView commentaryEditorLayout;

        private TapGestureRecognizer clearTextTapGestureRecognizer;
        private TapGestureRecognizer photoImageTapGestureRecognizer;
        private TapGestureRecognizer speechToTextTapGestureRecognizer;

        /// <summary>
        /// Two columns (star, auto) and four rows. Row 1 holds the title and photo, and row 2 holds
        /// the editor and its buttons.
        /// </summary>
        private Grid cellGrid;

        private MobileApp.Common.ApiContainer.DesignStylePage currentDesign;
        /// <summary>
        /// Set by DisplayContent and read again by the tap handlers when a tap happens, so they see
        /// the value from the latest DisplayContent call.
        /// </summary>
        private bool isReadOnly;
        private string parentViewInstance;
        private CommentInfoContainerNotify infoComment;

        private bool speechToText;
        /// <summary>
        /// Editor text captured when recognition starts, with a trailing space added when needed;
        /// each recognized text is appended to it.
        /// </summary>
        private string textBeforeSpeech = string.Empty;
        private ISpeechTextHook speechTextHook;
        /// <summary>
        /// Decides whether a tap on the speech button starts or stops recognition.
        /// </summary>
        private bool speechActive;

        /// <summary>
        /// Only stores settings; no control exists until BuildView is called.
        /// </summary>
        public CommentInfoView(MobileApp.Common.ApiContainer.DesignStylePage designStyle, bool speechToText)
        {
            this.currentDesign = designStyle;
            this.speechToText = speechToText;
        }

        /// <summary>
        /// Passed to the manager when the photo grid opens, and into each photo event this cell
        /// sends.
        /// </summary>
        public int TaskContainerIdentifier { get; set; }

        /// <summary>
        /// Requires BuildView to have run first, since the editor, title, grid and pictograms are
        /// dereferenced without null checks.
        /// </summary>
        public void DisplayContent(CommentInfoContainerNotify infoComment)
        {
            this.infoComment = infoComment;
            this.commentaryEditor.Text = this.infoComment.Comment;
            this.parentViewInstance = infoComment.ParentViewInstance;

            // Only the true branch below touches the editor and buttons; a false result leaves
            // their current state as it is.
            this.isReadOnly = infoComment.ByDayForValidation || infoComment.IsVerifiedAndLocked;

            if (this.isReadOnly == true)
            {
                this.commentaryEditor.IsEnabled = false;
                // speechToTextButton is null when the view was built with speechToText false, so
                // both buttons are checked before use.
                if (this.clearTextButton != null)
                    this.clearTextButton.IsVisible = false;
                if (this.speechToTextButton != null)
                    this.speechToTextButton.IsVisible = false;
            }

            this.workTimeId = infoComment.WorkTimeId;
            this.projectTaskId = infoComment.ProjectTaskId;
            this.pictureLinks = infoComment.PictureLinks;

            this.title.Label.Text = infoComment.Label;

            // 180 matches CellHeightMin (60) plus CommentaryEditorHeight (120), which makes room
            // for the editor row that becomes visible below.
            this.builtView.HeightRequest = 180;
            this.commentaryEditorLayout.IsVisible = true;
            // Row 2 is the editor row. It is set to an absolute 120 in place of its Auto height
            // from BuildView.
            this.cellGrid.RowDefinitions[2].Height = 120;
            this.lockPictogram.IsVisible = false;

            // ValidationState indexes the pictures list; for example, state 2 needs at least 3
            // entries. Otherwise Source keeps whatever it held before.
            if (infoComment.StatesPictures != null && infoComment.StatesPictures.Count > infoComment.ValidationState)
                this.statePictogram.Source = Logic.ObvaDex.ObvaDexManager.GetImageSourceFromPicturePageIndex(this.infoComment.StatesPictures[this.infoComment.ValidationState]);

            // Shown only when some source was assigned, either now or by an earlier call.
            this.statePictogram.IsVisible = (this.statePictogram.Source != null);

            // Uses the same index as the pictures list; each entry is a hex colour string
            // converted for the grid background.
            if (infoComment.StatesBgColor != null && infoComment.StatesBgColor.Count > infoComment.ValidationState)
                this.mainContainer.BackgroundColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(infoComment.StatesBgColor[infoComment.ValidationState]);

            this.photoImageButton.IsVisible = true;
            // Done last, after isReadOnly is set, because RefreshPhotoImage uses that flag for the
            // empty-list case.
            this.RefreshPhotoImage(this.infoComment);
        }

        /// <summary>
        /// Picks the first link that is not the "REMOVE" marker, then shows it from a URL, from
        /// base64 bytes, or as the index-12 image.
        /// </summary>
        public void RefreshPhotoImage(CommentInfoContainerNotify currentItem)
        {
            if (currentItem.PictureLinks != null && currentItem.PictureLinks.Count > 0)
            {
                var pictureContainer = currentItem.PictureLinks[0];
                // The scan only runs when the first entry is the marker; if every entry is
                // "REMOVE", pictureContainer stays on the first one and the marker branch below
                // applies.
                if (pictureContainer.PictureLink == "REMOVE")
                {
                    foreach (var pl in currentItem.PictureLinks)
                    {
                        if (pl.PictureLink != "REMOVE")
                        {
                            pictureContainer = pl;
                            break;
                        }
                    }
                }

                // Culture-invariant prefix check, so both "http" and "https" links are treated as
                // remote URLs.
                if (pictureContainer.PictureLink.StartsWith("http", StringComparison.InvariantCulture))
                {
                    this.photoImageUrlSource = pictureContainer.PictureLink;
                    this.photoImageButton.Source = Logic.ObvaDex.ObvaDexManager.GetImageSourceFromUrl(pictureContainer.PictureLink);
                }
                else if (pictureContainer.PictureLink == "REMOVE")
                {
                    // Clearing the source makes the picture result handler pass the button's image
                    // source to the viewer instead of a URL.
                    this.photoImageUrlSource = null;
                    this.photoImageButton.Source = Logic.ObvaDex.ObvaDexManager.GetImageSourceFromPicturePageIndex(12);
                }
                else
                {
                    // Anything else is taken as base64. The stream factory decodes it each time
                    // the image loads, and Convert.FromBase64String throws FormatException on
                    // invalid text.
                    this.photoImageUrlSource = pictureContainer.PictureLink;
                    this.photoImageButton.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(Convert.FromBase64String(pictureContainer.PictureLink)));
                }
            }
            else
            {
                // With no links in read-only mode, the photo keeps the source it already had.
                if (!this.isReadOnly)
                {
                    this.photoImageUrlSource = null;
                    this.photoImageButton.Source = Logic.ObvaDex.ObvaDexManager.GetImageSourceFromPicturePageIndex(12);
                }
            }
        }

        public void RefreshLabel(CommentInfoContainerNotify currentItem)
        {
            this.title.Label.Text = currentItem.Label;
        }

        /// <summary>
        /// Requires DisplayContent first; before that, infoComment is null.
        /// </summary>
        public void ReadContent()
        {
            this.infoComment.Comment = this.commentaryEditor.Text;
        }

        /// <summary>
        /// Creates every control and wires the tap, focus and text handlers. The returned cell
        /// starts at CellHeightMin with the editor hidden.
        /// </summary>
        public View BuildView()
        {
            var iconSize = Logic.ObvaDex.ObvaDexManager.StatusPictogramWidth;
            var rightIconSize = Logic.ObvaDex.ObvaDexManager.PhotoPictogramWidth;
            var itemStyle = this.currentDesign;
            // The border view uses this as a uniform padding, so its colour shows as a 2-unit
            // frame on all four sides around the grid.
            var borderBottom = itemStyle.List.ItemHasBorder == true ? 2 : 0;
            var p = itemStyle.PaddingPlatform;
            // Adds 5 to each side of the platform padding; for example, a left padding of 10
            // becomes 15.
            Thickness containerPadding = new Thickness(p.Left + 5, p.Top + 5, p.Right + 5, p.Bottom + 5);

            // Rows 0 and 3 are star-sized and share the leftover height equally, which keeps the
            // auto-sized rows 1 and 2 centred vertically.
            this.cellGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = containerPadding,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                ColumnDefinitions = new ColumnDefinitionCollection
                            {
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                            },
                RowDefinitions = new RowDefinitionCollection
                            {
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                            },
                IsClippedToBounds = true
            };


            var leftContainer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            var rightContainer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            // Always gets the index-3 image here, but DisplayContent hides it.
            this.lockPictogram = new Image
            {
                HeightRequest = iconSize,
                WidthRequest = iconSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = Logic.ObvaDex.ObvaDexManager.GetImageSourceFromPicturePageIndex(3)
            };
            leftContainer.Children.Add(this.lockPictogram);

            // Has no source until DisplayContent finds one for the current validation state.
            this.statePictogram = new Image
            {
                HeightRequest = iconSize,
                WidthRequest = iconSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            };
            leftContainer.Children.Add(this.statePictogram);

            this.title = new LabelExtendedViewDefault(itemStyle.List.ItemTitleLineCount, itemStyle)
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(itemStyle.List.ItemBackgroundColor),
                IsClippedToBounds = true,
                Label =
                {
                    FontSize = SpecificUiConstants.ListItemTitleTextSize,
                    TextColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(itemStyle.List.ItemTitleTextColor),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Center
                },
            };
            UiHelper.ApplyFontFamily(this.title.Label, itemStyle.List.ItemTitleFont);
            leftContainer.Children.Add(this.title);

            this.photoImageButton = new Image
            {
                HeightRequest = rightIconSize,
                WidthRequest = rightIconSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit
            };

            // Its Tapped handler is attached at the end of BuildView, once the whole cell exists.
            this.photoImageTapGestureRecognizer = new TapGestureRecognizer();
            this.photoImageButton.GestureRecognizers.Add(this.photoImageTapGestureRecognizer);

            rightContainer.Children.Add(this.photoImageButton);

            // Hidden until DisplayContent shows it and sizes row 2.
            this.commentaryEditorLayout = new ScrollView
            {
                HeightRequest = CommentInfoView.CommentaryEditorHeight,
                Padding = 1,
                IsVisible = false
            };

            // AutoSize lets the editor grow taller than the scroll view, so the scroll view, not
            // the editor, does the scrolling. IsEnabled uses isReadOnly as it stands at build
            // time.
            this.commentaryEditor = new Editor
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                TextColor = DesignStyleHelper.ConvertFromHex(itemStyle.List.ItemTitleTextColor),
                BackgroundColor = Color.FromRgba(0.5, 0.5, 0.5, 0.2),
                AutoSize = EditorAutoSizeOption.TextChanges,
                IsEnabled = !this.isReadOnly
            };

            // Focus scrolls back to the top; appended text scrolls to the bottom.
            this.commentaryEditor.Focused += this.CommentaryEditor_Focused;
            this.commentaryEditor.TextChanged += this.CommentaryEditor_TextChanged;

            this.commentaryEditorLayout.Content = this.commentaryEditor;

            // Arguments are column and row, so both containers sit in row 1.
            this.cellGrid.Children.Add(leftContainer, 0, 1);
            this.cellGrid.Children.Add(rightContainer, 1, 1);

            this.clearTextButton = new Image
            {
                HeightRequest = rightIconSize,
                WidthRequest = rightIconSize,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(0, 20, 0, 0),
                Source = Logic.ObvaDex.ObvaDexManager.GetImageSourceFromPicturePageIndex(17)
            };

            this.clearTextTapGestureRecognizer = new TapGestureRecognizer();
            this.clearTextButton.GestureRecognizers.Add(this.clearTextTapGestureRecognizer);

            // The left, right, top, bottom overload places the button in column 1, row 2, beside
            // the editor.
            this.cellGrid.Children.Add(this.clearTextButton, 1, 2, 2, 3);

            // Empties the editor, which raises TextChanged; that handler returns early because the
            // new value is empty.
            this.clearTextTapGestureRecognizer.Tapped += (s, e) =>
            {
                commentaryEditor.Text = string.Empty;
            };

            // The speech button shares column 1, row 2 with the clear button: clear sits at the
            // top with a 20-unit top margin, and speech sits at the bottom.
            if (this.speechToText)
            {
                this.speechToTextButton = new Image
                {
                    HeightRequest = rightIconSize,
                    WidthRequest = rightIconSize,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Start,
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(itemStyle.List.BackgroundColor),
                    Source = Logic.ObvaDex.ObvaDexManager.GetImageSourceFromPicturePageIndex(31)
                };

                this.speechToTextTapGestureRecognizer = new TapGestureRecognizer();
                this.speechToTextButton.GestureRecognizers.Add(this.speechToTextTapGestureRecognizer);

                this.cellGrid.Children.Add(this.speechToTextButton, 1, 2, 2, 3);

                // Passes the read-only flag as it is when the tap happens, not as it was at build
                // time.
                this.speechToTextTapGestureRecognizer.Tapped += (s, e) =>
                {
                    this.SpeechToTextButton_Clicked(this.isReadOnly);
                };
            }

            // Column 0 of row 2 only, so the editor never overlaps the buttons in column 1.
            this.cellGrid.Children.Add(this.commentaryEditorLayout, 0, 1, 2, 3);

            var cell = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(itemStyle.List.BackgroundColor),
                HeightRequest = CommentInfoView.CellHeightMin,
                Padding = itemStyle.List.ItemPaddingPlatform
            };
            // With a border, the grid is nested one level deeper. mainContainer still points at
            // the grid, so state colours tint the inner area and not the border.
            if (itemStyle.List.ItemHasBorder == true)
            {
                var border = new ContentView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(itemStyle.List.ItemBorderColor),
                    Padding = borderBottom,
                    Content = this.cellGrid
                };

                cell.Content = border;
            }
            else
            {
                cell.Content = this.cellGrid;
            }

            this.mainContainer = this.cellGrid;
            this.builtView = cell;

            // When CheckDoubleTap returns false, the tap is ignored and no page is opened.
            this.photoImageTapGestureRecognizer.Tapped += (s, e) =>
            {
                if (DoubleTapChecker.CheckDoubleTap() == false)
                    return;

                this.PickImageButton_Clicked(true, isReadOnly);
            };

            return cell;
        }

        /// <summary>
        /// Returns when either value is empty, for example the first character typed or a cleared
        /// editor. It scrolls only when the new text begins with the old one, as when "abc" becomes
        /// "abcd", so edits in the middle and deletions leave the position alone.
        /// </summary>
        private void CommentaryEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.OldTextValue) || string.IsNullOrEmpty(e.NewTextValue))
                return;

            if (e.NewTextValue.StartsWith(e.OldTextValue))
            {
                // Scroll to bottom editor
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    // Scrolls so the last 120 units show: an editor 200 high scrolls to offset 80,
                    // and an editor shorter than 120 gives a negative offset.
                    await this.commentaryEditorLayout.ScrollToAsync(0, this.commentaryEditor.Height - CommentInfoView.CommentaryEditorHeight, false);
                });
            }
        }

        private void CommentaryEditor_Focused(object sender, FocusEventArgs e)
        {
            // Not awaited; the scroll runs on its own after the focus event returns.
            this.commentaryEditorLayout.ScrollToAsync(0, 0, false);
        }

        /// <summary>
        /// Does nothing unless both camera and storage-write permissions are granted. Every value
        /// is placed on the manager singleton before the push, so it is in place when the photo
        /// grid page is created.
        /// </summary>
        private async void PickImageButton_Clicked(bool multiplePictures, bool readOnly)
        {
            if (await MobileApp.Helpers.TelmerixHelper.CheckPermissions(new System.Collections.Generic.List<Xamarin.Essentials.Permissions.BasePlatformPermission>
                {
                    new Xamarin.Essentials.Permissions.Camera(),
                    new Xamarin.Essentials.Permissions.StorageWrite()
                }))
            {
                MobileApp.Specific.Logic.ObvaDex.ObvaDexManager.Instance().PhotoGridForInfoComment = true;
                MobileApp.Specific.Logic.ObvaDex.ObvaDexManager.Instance().SelectedTaskContainerIdentifier = this.TaskContainerIdentifier;
                MobileApp.Specific.Logic.ObvaDex.ObvaDexManager.Instance().SelectedWorkTimeId = this.workTimeId;
                MobileApp.Specific.Logic.ObvaDex.ObvaDexManager.Instance().SelectedProjectTaskId = this.projectTaskId;

                // Gives the manager its own list, so adding or removing entries there does not
                // change this cell's list; a null list becomes an empty one.
                if (this.pictureLinks != null)
                    MobileApp.Specific.Logic.ObvaDex.ObvaDexManager.Instance().SelectedPictureLinks = new System.Collections.Generic.List<PictureContainerNotify>(pictureLinks);
                else
                    MobileApp.Specific.Logic.ObvaDex.ObvaDexManager.Instance().SelectedPictureLinks = new System.Collections.Generic.List<PictureContainerNotify>();

                // A static flag shared by every photo grid, so it holds the value from the last
                // cell that opened one.
                PhotoGridObvaDex.IsReadOnly = readOnly;
                MobileApp.Specific.Logic.ObvaDex.ObvaDexManager.Instance().CurrentPhotoGridParentViewInstance = this.parentViewInstance;

                // Looks up the page element tagged "obvadex.photo_grid" in the current data
                // content, and reads .Element from the result without a null check.
                var element = MobileApp.Helpers.DataContentSearchHelper.GetDataContentPageElementFromTagName(MobileApp.Logic.LogicState.CurrentDataContent, "obvadex.photo_grid", false).Element;
                var detailPage = MobileApp.Ui.ViewElement.PageManager.CreatePageElement(null, MobileApp.Common.Enums.PageType.Normal, element, null, true, false);
                detailPage.Title = element.Title;

                await NavigationState.NavigationPage.Navigation.PushAsync(detailPage);
            }
        }

        #region Speech To Text

        /// <summary>
        /// When recognition is active, the hook is stopped first, because StopSpeechRecognition
        /// clears the hook reference.
        /// </summary>
        private void SpeechToTextButton_Clicked(bool readOnly)
        {
            if (this.speechActive == true)
            {
                this.speechTextHook.StopSpeechRecognition();
                this.StopSpeechRecognition();
            }
            else
                this.CheckPermissionAndStartSpeechRecognition();
        }

        #endregion

        #region Méthodes auxiliaires

        #region Gestion des photos

        /// <summary>
        /// Unsubscribes before doing anything else, so each subscription handles one result.
        /// Depending on the arguments, it cancels, opens a viewer, replaces the picture or removes
        /// it.
        /// </summary>
        private async void DeviceMediaPickerHook_PictureResult(object sender, MediaPickerEventArgs e)
        {
            this.DeleteMediaCallBack();

            if (e.Cancel == true)
                return;

            // Viewing only: the viewer opens and no event is sent.
            if (e.ShowPicture == true)
            {
                var element = new MobileApp.Common.ApiContainer.DataContentPageElement()
                {
                    Type = (int)MobileApp.Common.Enums.ElementType.Image
                };

                Page imageViewer;
                // A URL source is given to the viewer as the element's image; a base64 or index
                // image is passed as the button's current ImageSource.
                if (this.photoImageUrlSource != null && this.photoImageUrlSource.StartsWith("http", StringComparison.InvariantCulture))
                {
                    element.Image = this.photoImageUrlSource;

                    imageViewer = new ImageViewerObvaDex(element, true, null);
                }
                else
                {
                    element.Image = null;

                    imageViewer = new ImageViewerObvaDex(element, true, this.photoImageButton.Source);
                }

                await NavigationState.NavigationPage.PushAsync(imageViewer, false);

                return;
            }

            // Stays -1 when there are no links. Otherwise it is the Id of the first link that is
            // not "REMOVE" or whose Id is negative.
            int pictureContainerId = -1;
            var info = this.infoComment;
            if (info != null && info.PictureLinks != null && info.PictureLinks.Count > 0)
            {
                var pictureContainer = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(info.PictureLinks, p => p.PictureLink != "REMOVE" || p.Id < 0));
                if (pictureContainer != null)
                    pictureContainerId = pictureContainer.Id;
            }

            if (e.PictureBytes != null && e.PictureBytes.Length > 0)
            {
                // The picture is rotated by the reported angle, then resized to the manager's
                // maximum width, height and size in KB as JPEG, then base64-encoded.
                var pictureRotatedBytes = UiHelper.RotatePicture(e.PictureBytes, e.Rotation);
                pictureRotatedBytes = MobileApp.Ui.Helper.PictureHelper.ResizePicture(pictureRotatedBytes, Logic.ObvaDex.ObvaDexManager.PictureMaxWidth, Logic.ObvaDex.ObvaDexManager.PictureMaxHeight, Logic.ObvaDex.ObvaDexManager.PictureMaxKb, MobileApp.Common.Enums.PictureFormat.Jpeg);
                var newPictureLink = System.Convert.ToBase64String(pictureRotatedBytes);

                // The event is sent only for a non-empty string, but the thumbnail below is
                // updated either way.
                if (!string.IsNullOrEmpty(newPictureLink))
                {
                    MobileApp.Specific.Logic.ObvaDex.ObvaDexManager.Instance().SendCommentInfoCellEventToRegistered(new MobileApp.Specific.Logic.ObvaDex.CommentInfoCellEventArgs(this.parentViewInstance, MobileApp.Specific.Logic.ObvaDex.ExpenseCellActionType.Photo, this.TaskContainerIdentifier, this.workTimeId, this.projectTaskId, newPictureLink, false, pictureContainerId));
                }

                this.photoImageUrlSource = newPictureLink;
                // Shows the processed bytes directly, without decoding the base64 string again.
                this.photoImageButton.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(pictureRotatedBytes));
            }
            else
            {
                // An empty or null picture counts as removal: the "REMOVE" marker is sent with the
                // same container Id.
                MobileApp.Specific.Logic.ObvaDex.ObvaDexManager.Instance().SendCommentInfoCellEventToRegistered(new MobileApp.Specific.Logic.ObvaDex.CommentInfoCellEventArgs(this.parentViewInstance, MobileApp.Specific.Logic.ObvaDex.ExpenseCellActionType.Photo, this.TaskContainerIdentifier, this.workTimeId, this.projectTaskId, "REMOVE", false, pictureContainerId));

                this.photoImageUrlSource = null;
                this.photoImageButton.Source = Logic.ObvaDex.ObvaDexManager.GetImageSourceFromPicturePageIndex(12);
            }
        }

        /// <summary>
        /// Safe to call repeatedly; after the first call the hook is null and nothing happens.
        /// </summary>
        private void DeleteMediaCallBack()
        {
            if (this.deviceMediaPickerHook != null)
            {
                this.deviceMediaPickerHook.PictureResult -= this.DeviceMediaPickerHook_PictureResult;
                this.deviceMediaPickerHook = null;
            }
        }

        #endregion

        #region Gestion de la parole

        /// <summary>
        /// The speech permission is checked first. On Android the separate microphone check is
        /// skipped, and on other platforms it must also pass. A denial at either step shows an
        /// alert instead of starting recognition.
        /// </summary>
        private async void CheckPermissionAndStartSpeechRecognition()
        {
            if (await MobileApp.Helpers.TelmerixHelper.CheckPermissions(new System.Collections.Generic.List<Xamarin.Essentials.Permissions.BasePlatformPermission>
                {
                    new Xamarin.Essentials.Permissions.Speech()
                }))
            {
                bool checkPermission = (Device.RuntimePlatform == Device.Android);

                if (checkPermission == false)
                    checkPermission = await MobileApp.Helpers.TelmerixHelper.CheckPermissions(new System.Collections.Generic.List<Xamarin.Essentials.Permissions.BasePlatformPermission>
                    {
                        new Xamarin.Essentials.Permissions.Microphone()
                    });

                if (checkPermission == true)
                    this.InitSpeechRecognition();
                else
                    await NavigationState.NavigationPage.DisplayAlert(MobileApp.Resources.GlobalResources.GeneralInformation, MobileApp.Resources.GlobalResources.PermissionMicrophoneRequest, MobileApp.Resources.GlobalResources.Ok);
            }
            else
                await NavigationState.NavigationPage.DisplayAlert(MobileApp.Resources.GlobalResources.GeneralInformation, MobileApp.Resources.GlobalResources.PermissionSpeechRequest, MobileApp.Resources.GlobalResources.Ok);
        }

        /// <summary>
        /// Resolves the hook only when there is none. Removing the handler before adding it keeps
        /// one subscription, even when the same hook is reused.
        /// </summary>
        private void InitSpeechRecognition()
        {
            if (this.speechTextHook == null)
                this.speechTextHook = Xamarin.Forms.DependencyService.Get<ISpeechTextHook>();
            this.speechTextHook.SpeechTextReceived -= this.SpeechTextReceived;
            this.speechTextHook.SpeechTextReceived += this.SpeechTextReceived;

            // For example, "Hello" becomes "Hello ", "Hello " is kept as it is, and null or empty
            // becomes an empty string.
            this.textBeforeSpeech = this.commentaryEditor.Text;
            if (string.IsNullOrEmpty(this.textBeforeSpeech))
                this.textBeforeSpeech = String.Empty;
            else if (this.textBeforeSpeech.Length > 0 && this.textBeforeSpeech[this.textBeforeSpeech.Length - 1] != ' ')
                this.textBeforeSpeech += " ";

            this.speechTextHook.StartSpeechRecognition();

            this.speechActive = true;
            // Index 32 stays on while recognition is active; StopSpeechRecognition puts back index
            // 31.
            this.speechToTextButton.Source = Logic.ObvaDex.ObvaDexManager.GetImageSourceFromPicturePageIndex(32);
        }

        /// <summary>
        /// Can be called more than once: the UI reset runs only while active, and the hook release
        /// only while a hook is held.
        /// </summary>
        private void StopSpeechRecognition()
        {
            if (this.speechActive == true)
            {
                this.speechActive = false;

                this.speechToTextButton.Source = Logic.ObvaDex.ObvaDexManager.GetImageSourceFromPicturePageIndex(31);

                // A non-empty placeholder means a partial result had cleared the editor, so the
                // text from before recognition is put back.
                if (!string.IsNullOrEmpty(this.commentaryEditor.Placeholder))
                {
                    this.commentaryEditor.Text = this.textBeforeSpeech;
                    this.commentaryEditor.Placeholder = string.Empty;
                }
            }

            if (this.speechTextHook != null)
            {
                this.speechTextHook.SpeechTextReceived -= this.SpeechTextReceived;
                // Dropping the reference makes the next InitSpeechRecognition resolve a hook again
                // from the DependencyService.
                this.speechTextHook = null;
            }
        }

        /// <summary>
        /// Runs on the main thread. It applies the text, then the placeholder, then termination, in
        /// that order, so a single event can both set the text and end recognition.
        /// </summary>
        private void SpeechTextReceived(object sender, SpeechTextEventArgs e)
        {
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                if (e.Text != null)
                {
                    this.commentaryEditor.Text = this.textBeforeSpeech + e.Text;
                    this.commentaryEditor.Placeholder = String.Empty;
                }

                if (e.PlaceholderText != null && e.IsTerminated == false)
                {
                    // Clears the editor so the placeholder shows; the earlier text survives only
                    // in textBeforeSpeech.
                    this.commentaryEditor.Text = String.Empty;
                    this.commentaryEditor.Placeholder = e.PlaceholderText;
                }

                if (e.IsTerminated == true)
                {
                    // Ending with no text restores the earlier text. For example, "Hello " stays
                    // "Hello " when nothing was recognized.
                    if (string.IsNullOrEmpty(e.Text))
                    {
                        this.commentaryEditor.Text = this.textBeforeSpeech;
                        this.commentaryEditor.Placeholder = String.Empty;
                    }

                    this.StopSpeechRecognition();
                }

                // Uses the same bottom offset as the TextChanged handler; for example, an editor
                // 200 high scrolls to 80.
                if (e.Text != null)
                {
                    // Scroll to bottom editor
                    await this.commentaryEditorLayout.ScrollToAsync(0, this.commentaryEditor.Height - CommentInfoView.CommentaryEditorHeight, false);
                }
            });
        }

        #endregion

        #endregion
    }
}
