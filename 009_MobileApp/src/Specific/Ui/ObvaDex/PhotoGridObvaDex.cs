/*
 * Shows a fixed grid of up to 25 picture slots for an item chosen through ObvaDexManager, and
 * handles adding, replacing, viewing and removing pictures through the platform media picker. The
 * page takes a snapshot of the manager's selection and picture links when it is built, and it
 * builds the grid on its first appearance. Tapping a slot wires the picker's callbacks and opens
 * it. Results are resized, turned into Base64 strings and stored in the local pictures list, then
 * announced through ObvaDexManager either as expense cell events or as comment info cell events.
 * Slot ids are kept in each Image's ClassId and tie slots, pictures, free ids and sent events
 * together.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Specific.Ui.ObvaDex.Cell;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace MobileApp.Specific.Ui.ObvaDex
{
    /// <summary>
    /// Base64String holds a picture taken on this page; Url holds the stored link, which is either
    /// an http address or raw Base64 data.
    /// </summary>
    public class PictureElement
    {
        public int Id { get; set; }
        public string Url { get; set; }
        public string Base64String { get; set; }
    }

    public class PhotoGridObvaDex : ContentPageExtended
    {
        private IDeviceMediaPickerHook deviceMediaPickerHook;
        private readonly PageBase pageBase;
        private readonly DataContentPageElement contentElement;

        /// <summary>
        /// Static, so every instance shares the style most recently read in a constructor;
        /// BuildLayout and the background colour read it.
        /// </summary>
        private static DesignStylePage currentDesignStyle;

        private Grid generalGridLayout;
        private Grid photosGrid;
        private int maxPhoto;
        /// <summary>
        /// Slot the user tapped last; the picker result handler reads it after the picker returns,
        /// so it has to stay set between the tap and the callback.
        /// </summary>
        private Image currentSelectedImage;

        /// <summary>
        /// String forms of the two placeholder sources, compared against Image.Source.ToString() to
        /// tell placeholder slots from real pictures.
        /// </summary>
        private readonly string addImageSourceText;
        private readonly string emptyImageSourceText;
        private readonly List<PictureElement> pictures;
        private readonly List<TapGestureRecognizer> photoImageTapGestureRecognizer;

        private bool firstAppearing = true;
        /// <summary>
        /// These fields are initialised before the constructor runs, so they capture the manager's
        /// selection at that moment and later changes in the manager do not reach this page.
        /// </summary>
        private int selectedCatalogId = ObvaDexManager.Instance().SelectedCatalogId;
        private int selectedTaskContainerIdentifier = ObvaDexManager.Instance().SelectedTaskContainerIdentifier;
        private int? selectedWorkTimeId = ObvaDexManager.Instance().SelectedWorkTimeId;
        private int? selectedProjectTaskId = ObvaDexManager.Instance().SelectedProjectTaskId;
        private readonly string currentPhotoGridParentViewInstance = ObvaDexManager.Instance()
            .CurrentPhotoGridParentViewInstance;

        private readonly bool photoGridForInfoComment = ObvaDexManager.Instance().PhotoGridForInfoComment;
        /// <summary>
        /// Ids of slots that have no picture, in slot order, refilled on every grid rebuild and
        /// used up as picked pictures are placed.
        /// </summary>
        private IList<int> freePictureIds = new List<int>();
        private bool isReadOnly;

        /// <summary>
        /// Read once in the constructor, so changing it only affects pages created afterwards.
        /// </summary>
        public static bool IsReadOnly { get; set; }

        public PhotoGridObvaDex(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null) throw new ArgumentNullException(nameof(contentElement));
            ObvaDexManager.Instance().CurrentPhotoGrid = this;
            isReadOnly = IsReadOnly;

            this.contentElement = contentElement;
            IsModal = isModal;

            UiHelper.RefreshNavigationAndStatusBar(contentElement);
            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());
            currentDesignStyle = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            photoImageTapGestureRecognizer = new List<TapGestureRecognizer>();

            maxPhoto = 25;

            pictures = new List<PictureElement>();

            // Links marked "REMOVE" are left out, so pictures removed earlier do not take up a
            // slot.
            foreach (var item in ObvaDexManager.Instance().SelectedPictureLinks)
            {
                if (item.PictureLink != "REMOVE")
                {
                    pictures.Add(new PictureElement() { Id = item.Id, Url = item.PictureLink, Base64String = null });
                }
            }

            // Index 13 is the source shown on the first free slot when editing is allowed, and
            // index 14 the source for every other free slot.
            addImageSourceText = ObvaDexManager.GetImageSourceFromPicturePageIndex(13).ToString();
            emptyImageSourceText = ObvaDexManager.GetImageSourceFromPicturePageIndex(14).ToString();

            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Background.BackgroundColor);

            // Only the empty outer grid is built here; the photo slots are added on the first
            // OnAppearing, after the page has been laid out.
            Content = pageBase.PreparePanel(BuildLayout(), false);
            pageBase.OnAppearing();
            // Removing before adding makes sure the handler is attached only once;
            // PageDestroyedHook detaches it again.
            ObvaDexManager.Instance().ExpenseCellEvent -= ExpenseCellEventReceived;
            ObvaDexManager.Instance().ExpenseCellEvent += ExpenseCellEventReceived;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Later appearances, for example after the image viewer is popped, keep the existing
            // grid instead of rebuilding it.
            if (firstAppearing)
            {
                firstAppearing = false;
                RefreshPhotoGridLayout();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public override void PageActivatedAfterChildPop()
        {
            base.PageActivatedAfterChildPop();
        }

        /// <summary>
        /// Clears the manager's reference to this page and detaches the handler so that a destroyed
        /// page no longer receives events.
        /// </summary>
        protected override void PageDestroyedHook()
        {
            ObvaDexManager.Instance().CurrentPhotoGrid = null;
            ObvaDexManager.Instance().ExpenseCellEvent -= ExpenseCellEventReceived;
            base.PageDestroyedHook();
        }

        /// <summary>
        /// Returns a scroll view around generalGridLayout, which RefreshPhotoGridLayout later
        /// fills; this is why the grid is kept as a field.
        /// </summary>
        private View BuildLayout()
        {
            var innerPadding = currentDesignStyle.PaddingPlatform;
            var outterPaddingButton = new Thickness(innerPadding.Left + 5, innerPadding.Top + 20, innerPadding.Right + 5, innerPadding.Bottom + 20);
            var outterPaddingEntry = new Thickness(innerPadding.Left + 5, innerPadding.Top + 5, innerPadding.Right + 5, innerPadding.Bottom + 5);
            var buttonTextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Button.TextColor);
            var buttonBackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Button.BackgroundColor);

            generalGridLayout = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = currentDesignStyle.PaddingPlatform,
                ColumnSpacing = 0,
                RowSpacing = 0,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), } },
                RowDefinitions = new RowDefinitionCollection() { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) } }
            };

            return new ScrollView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Content = generalGridLayout,
            };
        }

        /// <summary>
        /// Throws the photo grid away and builds it again from the pictures list, so it is the way
        /// to show changes to pictures or to isReadOnly.
        /// </summary>
        public void RefreshPhotoGridLayout()
        {
            if (photosGrid != null)
            {
                // The recognizer list is indexed by slot number below, so it has to be emptied
                // whenever the grid is rebuilt.
                photoImageTapGestureRecognizer.Clear();
                generalGridLayout.Children.Remove(photosGrid);
            }

            photosGrid = new Grid()
            {
                ColumnSpacing = 1,
                RowSpacing = 1,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(2),
            };

            var statusBarHeight = UiHelper.DeviceOnPlatform(44, 56, 0);
            var offsetStatusBarHeight = UiHelper.DeviceOnPlatform(DependencyService.Get<IDeviceHook>().StatusBarHeight(), 24, 0);

            var deviceWidth = UiHelper.DeviceWidth;
            var deviceHeight = UiHelper.DeviceHeight;

            AbsoluteLayout.SetLayoutBounds(photosGrid,
                new Rectangle(0,
                              0,
                              deviceWidth,
                              deviceHeight - (statusBarHeight + offsetStatusBarHeight)));


            // A square side is half the screen width minus twice the padding; for example a width
            // of 360 with padding 2 gives 180 - 4 = 176.
            double widhtHeight = (deviceWidth * 0.5 - photosGrid.Padding.Top * 2);

            // One row is added for each even index from 0 to maxPhoto, which is 13 rows for 25;
            // the 25 slots fill 12 full rows and one cell of the 13th.
            for (int i = 0; i < maxPhoto + 1; i++)
            {
                if (i % 2 == 0)
                {
                    photosGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(widhtHeight, GridUnitType.Absolute),
                    });
                }
            }

            photosGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(widhtHeight, GridUnitType.Absolute),
            });

            photosGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(widhtHeight, GridUnitType.Absolute),
            });

            freePictureIds.Clear();

            // Slot i goes to column i % 2 and row i / 2, so slot 5 lands in column 1, row 2.
            for (int i = 0; i < maxPhoto; i++)
            {
                int column = i % 2;
                int row = i / 2;

                Image img = null;

                PictureElement pictureElement = null;
                // The first pictures.Count slots show pictures in list order; a Base64String from
                // a fresh pick comes before the stored Url, and Url is loaded over the network
                // when it starts with "http" and decoded as Base64 otherwise.
                if (i < pictures.Count && i < maxPhoto)
                {
                    pictureElement = pictures[i];

                    if (pictureElement.Base64String != null)
                    {
                        img = new Image()
                        {
                            Aspect = Aspect.AspectFill,
                            Source = ImageSource.FromStream(() => new System.IO.MemoryStream(Convert.FromBase64String(pictureElement.Base64String))),
                        };
                    }
                    else if (pictureElement.Url != null && pictureElement.Url.StartsWith("http", StringComparison.InvariantCulture))
                    {
                        img = new Image()
                        {
                            Aspect = Aspect.AspectFill,
                            Source = ObvaDexManager.GetImageSourceFromUrl(pictureElement.Url),
                        };
                    }
                    else if (pictureElement.Url != null)
                    {
                        img = new Image()
                        {
                            Aspect = Aspect.AspectFill,
                            Source = ImageSource.FromStream(() => new System.IO.MemoryStream(Convert.FromBase64String(pictureElement.Url))),
                        };
                    }
                }
                else if (i == pictures.Count)
                {
                    // The slot just after the last picture is the add slot, unless the page is
                    // read-only; when pictures.Count is 25 or more, no add slot appears.
                    if (!isReadOnly)
                    {
                        img = new Image()
                        {
                            Aspect = Aspect.Fill,
                            Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(13)
                        };
                    }
                    else
                    {
                        img = new Image()
                        {
                            Aspect = Aspect.Fill,
                            Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(14)
                        };
                    }
                }
                else if (i > pictures.Count && i < maxPhoto)
                {
                    // Every slot after the add slot shows the inert placeholder, which
                    // PhotoClicked ignores.
                    img = new Image()
                    {
                        Aspect = Aspect.Fill,
                        Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(14)
                    };
                }

                // Empty slots and pictures without an id get a new negative id taken from the
                // shared counter, so every rebuild hands out fresh virtual ids.
                var id = pictureElement?.Id ?? -1;

                if (id == -1)
                {
                    id = --ObvaDexManager.VirtualPictureId;
                }

                // An id that has a mapping in VirtualPictureMappings is replaced by its mapped
                // value before it is given to the picture or the slot.
                if (ObvaDexManager.VirtualPictureMappings.ContainsKey(id))
                {
                    id = ObvaDexManager.VirtualPictureMappings[id];
                    ObvaDexManager.VirtualPictureMappings.Remove(id);
                }

                // The final id is written back to the picture so that later lookups by ClassId
                // find it; empty slots put their id into freePictureIds in slot order.
                if (pictureElement != null)
                {
                    pictureElement.Id = id;
                }
                else
                {
                    freePictureIds.Add(id);
                }

                img.ClassId = id.ToString(CultureInfo.InvariantCulture);

                photoImageTapGestureRecognizer.Add(new TapGestureRecognizer());

                // The sender is the tapped Image, whose ClassId carries the slot id that the
                // picker result handler later reads.
                photoImageTapGestureRecognizer[i].Tapped += (s, e) =>
                {
                    if (!DoubleTapChecker.CheckDoubleTap())
                        return;

                    var img1 = (Image)s;

                    currentSelectedImage = img1;

                    PhotoClicked(img1);
                };

                img.GestureRecognizers.Add(photoImageTapGestureRecognizer[i]);

                photosGrid.Children.Add(img, column, row);
            }

            generalGridLayout.Children.Add(photosGrid);
        }

        /// <summary>
        /// Only events for the same parent view instance that opened this grid are handled;
        /// UploadDone hides the waiting indicator that was left showing after a single picture was
        /// picked.
        /// </summary>
        public void ExpenseCellEventReceived(object sender, ExpenseCellEventArgs e)
        {
            if (e.ViewInstance != currentPhotoGridParentViewInstance)
                return;

            Device.BeginInvokeOnMainThread(
                () =>
                {
                    if (e.Type == ExpenseCellActionType.UploadDone)
                    {
                        pageBase?.HideWaiting();
                    }
                });
        }

        /// <summary>
        /// Taps on the inert placeholder, or on an image without a source, do nothing.
        /// </summary>
        public void PhotoClicked(Image selectedImage)
        {
            if (selectedImage != null
                && selectedImage.Source != null
                && selectedImage.Source.ToString() != emptyImageSourceText)
            {
                // Old picker subscriptions are removed first so that handlers do not pile up when
                // the user taps more than once.
                DeleteMediaCallBack();
                deviceMediaPickerHook = DependencyService.Get<IDeviceMediaPickerHook>();

                deviceMediaPickerHook.PictureResult += DeviceMediaPickerHook_PictureResultSafe;
                deviceMediaPickerHook.ShowWaiting += DeviceMediaPickerHook_ShowWaiting;
                deviceMediaPickerHook.HideWaiting += DeviceMediaPickerHook_HideWaiting;

                // The add slot asks the picker for as many pictures as there are free slots (for
                // example 25 - 3 = 22 with three pictures) and passes false as the first flag; a
                // picture slot asks for one and passes true.
                deviceMediaPickerHook.TakeOrSelectPicture((selectedImage.Source.ToString() != addImageSourceText), isReadOnly, (selectedImage.Source.ToString() == addImageSourceText), (selectedImage.Source.ToString() == addImageSourceText) ? maxPhoto - pictures.Count : 1);
            }
        }

        /// <summary>
        /// The picker may raise its result off the UI thread, so the work is moved to the main
        /// thread before any view is touched.
        /// </summary>
        private void DeviceMediaPickerHook_PictureResultSafe(object sender, MediaPickerEventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await DeviceMediaPickerHook_PictureResult(sender, e);
            });
        }

        private async Task DeviceMediaPickerHook_PictureResult(object sender, MediaPickerEventArgs e)
        {
            if (currentSelectedImage == null)
                return;

            // The tapped slot's id is read and the picker callbacks removed before the result is
            // looked at, so each picker call is handled only once.
            int? selectedImagePictureId = Convert.ToInt32(currentSelectedImage.ClassId);
            DeleteMediaCallBack();

            if (e.Cancel) { return; }

            // Viewing opens the full-screen viewer, by URL for http sources and by passing the
            // ImageSource for local ones.
            if (e.ShowPicture)
            {
                var imageElement = new DataContentPageElement() { Type = (int)MobileApp.Common.Enums.ElementType.Image };

                Page page;

                var imageSourceText = currentSelectedImage.Source.ToString();
                if (imageSourceText.StartsWith("http", StringComparison.InvariantCulture))
                {
                    imageElement.Image = currentSelectedImage.Source.ToString();
                    page = new ImageViewerObvaDex(imageElement, true);
                }
                else
                {
                    imageElement.Image = null;
                    page = new ImageViewerObvaDex(imageElement, true, currentSelectedImage.Source);
                }

                await NavigationState.NavigationPage.PushAsync(page, false);
            }
            else
            {
                // With bytes, pictures are added or replaced; with no bytes and no cancel, the
                // picture in the tapped slot is removed.
                if ((e.PictureBytes != null && e.PictureBytes.Length != 0)
                    || (e.PicturesBytes != null && e.PicturesBytes.Count > 0))
                {
                    pageBase?.ShowWaiting();

                    IList<byte[]> pictureBytes = new List<byte[]>();

                    // A single picture counts as the initial case: its events carry false for the
                    // flag passed as !initConfiguration, and the grid is not rebuilt here.
                    var initConfiguration = e.PictureBytes != null
                                                || (e.PicturesBytes != null && e.PicturesBytes.Count == 1);

                    if (e.PictureBytes != null)
                    {
                        pictureBytes.Add(e.PictureBytes);
                    }
                    else
                    {
                        pictureBytes = e.PicturesBytes;
                    }

                    bool pictureChanged = false;
                    var count = 0;
                    foreach (var pByte in pictureBytes)
                    {
                        if (currentSelectedImage == null)
                            return;

                        selectedImagePictureId = Convert.ToInt32(currentSelectedImage.ClassId);

                        // For the first picture the tapped slot's id is kept and the first free id
                        // is dropped; each later picture takes the next free id, so three picks
                        // from the add slot with free ids [-4, -5, -6] go to -4, -5 and -6.
                        if (freePictureIds.Count > 0)
                        {
                            if (count == 0)
                            {
                                freePictureIds.RemoveAt(0);
                            }
                            else if (count > 0)
                            {
                                selectedImagePictureId = freePictureIds[0];
                                freePictureIds.RemoveAt(0);
                            }
                        }

                        // When the target id is not the tapped slot, the target slot is found in
                        // the grid by ClassId so that its placeholder check below is correct.
                        if (currentSelectedImage != null
                            && currentSelectedImage.ClassId != selectedImagePictureId.ToString())
                        {
                            currentSelectedImage = photosGrid.Children
                                .Where(c => c.ClassId == selectedImagePictureId.ToString())
                                .FirstOrDefault() as Image;
                        }

                        // The bytes are rotated by the picker's reported rotation first, then
                        // shrunk to the manager's width, height and size limits as JPEG.
                        var bytes = PictureHelper
                            .ResizePicture(
                                UiHelper.RotatePicture(
                                    pByte,
                                    e.Rotation),
                                ObvaDexManager.PictureMaxWidth,
                                ObvaDexManager.PictureMaxHeight,
                                ObvaDexManager.PictureMaxKb,
                                PictureFormat.Jpeg);

                        var base64String = Convert.ToBase64String(bytes);

                        // A placeholder slot gets a new picture with the target id; a slot that
                        // already shows a picture has its Base64String replaced where the id
                        // matches.
                        if (currentSelectedImage.Source.ToString() == addImageSourceText
                            || currentSelectedImage.Source.ToString() == emptyImageSourceText)
                        {
                            pictures.Add(new PictureElement() { Id = (int)selectedImagePictureId, Url = null, Base64String = base64String });
                        }
                        else
                        {
                            var picture = pictures.Where(p => p.Id == selectedImagePictureId).FirstOrDefault();

                            if (picture != null)
                            {
                                picture.Base64String = base64String;
                            }
                        }

                        if (!string.IsNullOrEmpty(base64String))
                        {
                            pictureChanged = true;

                            // Which manager event is sent depends on the mode snapshotted at
                            // construction; both carry the parent view instance, the Base64 data
                            // and the slot id.
                            if (photoGridForInfoComment)
                            {
                                ObvaDexManager.Instance().SendCommentInfoCellEventToRegistered(new CommentInfoCellEventArgs(
                                                                                                                currentPhotoGridParentViewInstance,
                                                                                                                ExpenseCellActionType.Photo,
                                                                                                                selectedTaskContainerIdentifier,
                                                                                                                selectedWorkTimeId,
                                                                                                                selectedProjectTaskId,
                                                                                                                base64String,
                                                                                                                !initConfiguration,
                                                                                                                selectedImagePictureId));
                            }
                            else
                            {
                                ObvaDexManager.Instance().SendCellEventToRegistered(new ExpenseCellEventArgs(
                                                                                currentPhotoGridParentViewInstance,
                                                                                null,
                                                                                ExpenseCellActionType.Photo,
                                                                                selectedCatalogId,
                                                                                base64String,
                                                                                !initConfiguration,
                                                                                selectedImagePictureId));
                            }
                        }

                        count += 1;
                    }

                    // Several pictures rebuild the grid at once so that the new pictures take
                    // their slots, and the waiting indicator is hidden here.
                    if (!initConfiguration)
                    {
                        RefreshPhotoGridLayout();
                        pageBase?.HideWaiting();
                    }

                    // If no picture produced data, no upload event was sent and nothing else will
                    // hide the waiting indicator.
                    if (!pictureChanged)
                    {
                        pageBase?.HideWaiting();
                    }
                }
                else
                {
                    // Removal sends "REMOVE" in place of picture data; the grid is not rebuilt
                    // here.
                    var picture = pictures.Where(p => p.Id == selectedImagePictureId).FirstOrDefault();

                    if (picture != null)
                    {
                        pictures.Remove(picture);
                    }

                    if (photoGridForInfoComment)
                    {
                        ObvaDexManager.Instance().SendCommentInfoCellEventToRegistered(new CommentInfoCellEventArgs(
                                                                                                        currentPhotoGridParentViewInstance,
                                                                                                        ExpenseCellActionType.Photo,
                                                                                                        selectedTaskContainerIdentifier,
                                                                                                        selectedWorkTimeId,
                                                                                                        selectedProjectTaskId,
                                                                                                        "REMOVE",
                                                                                                        false,
                                                                                                        selectedImagePictureId));
                    }
                    else
                    {
                        ObvaDexManager.Instance().SendCellEventToRegistered(new ExpenseCellEventArgs(
                                                                        currentPhotoGridParentViewInstance,
                                                                        null,
                                                                        ExpenseCellActionType.Photo,
                                                                        selectedCatalogId,
                                                                        "REMOVE",
                                                                        false,
                                                                        selectedImagePictureId));
                    }
                }
            }
        }

        private void DeviceMediaPickerHook_ShowWaiting(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(
                () => { pageBase?.ShowWaiting(); });
        }

        private void DeviceMediaPickerHook_HideWaiting(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(
                () => { pageBase?.HideWaiting(); });
        }

        /// <summary>
        /// Safe to call when nothing is subscribed; clearing the field makes the next PhotoClicked
        /// fetch the picker service again.
        /// </summary>
        private void DeleteMediaCallBack()
        {
            if (deviceMediaPickerHook != null)
            {
                deviceMediaPickerHook.PictureResult -= DeviceMediaPickerHook_PictureResultSafe;
                deviceMediaPickerHook.ShowWaiting -= DeviceMediaPickerHook_ShowWaiting;
                deviceMediaPickerHook.HideWaiting -= DeviceMediaPickerHook_HideWaiting;
                deviceMediaPickerHook = null;
            }
        }
    }
}
