using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Timers;
using CommunityToolkit.Mvvm.Messaging;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Common.Models;
using MobileApp.Logic;
using MobileApp.Logic.Helpers;
using MobileApp.Logic.Services;
using MobileApp.PlatformsHooks;
using MobileApp.PlatformsHooks.Events;
using MobileApp.Specific.Ui;
using MobileApp.Translations;
using MobileApp.Ui.Converters;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Definitions;
using MobileApp.Ui.Elements;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Navigation.Events;
using MobileApp.Ui.Pages;
using Plugin.Maui.Audio;

namespace MobileApp.Ui.Controls
{
	public class ImagesFilesSoundsPickerControl
	{
		public ImagesFilesSoundsPickerControl(DataContentPageElement element, INavigation navigation, PageBase pageBase, DesignStylePage designStyle, DesignStylePage designStyleList, IList<DocumentAttachment> attachments, bool isReadOnly,
			bool allowPictures, bool allowFiles, bool allowFilesScan, bool allowSounds)
		{
			this.element = element;
			this.designStyle = designStyle;
			this.designStyleList = designStyleList;
			this.isReadOnly = isReadOnly;
			this.navigationLocal = navigation;
			this.pageBase = pageBase;
			this.allowPictures = allowPictures;
			this.allowFiles = allowFiles;
			this.allowFilesScan = allowFilesScan;
			this.allowSounds = allowSounds;
			this.initialAttachments = attachments;

			iconImageSources.AddDocument = ImageSource.FromFile("add_document");
			iconImageSources.AddImage = ImageSource.FromFile("add_image");
			iconImageSources.AddSound = ImageSource.FromFile("add_sound");
			iconImageSources.AudioNotRecording = ImageSource.FromFile("audio_not_recording");
			iconImageSources.AudioPlay = ImageSource.FromFile("audio_play");
			iconImageSources.AudioRecording = ImageSource.FromFile("audio_recording");
			iconImageSources.AudioStop = ImageSource.FromFile("audio_stop");
			iconImageSources.FilePick = ImageSource.FromFile("file_pick");
			iconImageSources.FileScan = ImageSource.FromFile("file_scan");
			iconImageSources.ImageRotate = ImageSource.FromFile("image_rotate");
			iconImageSources.ImageRotateLeft = ImageSource.FromFile("image_rotate_left");
			iconImageSources.ImageRotateRight = ImageSource.FromFile("image_rotate_right");
			iconImageSources.MediaAction = ImageSource.FromFile("media_action");
			iconImageSources.MediaCancel = ImageSource.FromFile("media_cancel");
			iconImageSources.MediaDelete = ImageSource.FromFile("media_delete");
			iconImageSources.MediaSave = ImageSource.FromFile("media_save");
			iconImageSources.MediaTypeDocument = ImageSource.FromFile("mediatype_document");
			iconImageSources.MediaTypePicture = ImageSource.FromFile("mediatype_picture");
			iconImageSources.MediaTypeSound = ImageSource.FromFile("mediatype_sound");
			iconImageSources.MediaView = ImageSource.FromFile("media_view");
		}

		public void ChangeIsReadOnly(bool isReadOnly)
		{
			this.isReadOnly = isReadOnly;
			RefreshIsReadOnly();
		}

		public void RefreshState()
		{
			CalculateMediasListViewHeight();
		}

		private void CalculateMediasListViewHeight()
		{
			if (mediasListView != null)
			{
				mediasListView.HeightRequest = mediaElements.Count * mediasListView.RowHeight + (LogicHelper.IsCurrentPlatformiOS ? 0 : mediaElements.Count);
			}
		}

		#region CleanUp

		public void CleanUp()
		{
			if (deviceMediaPickerHook != null)
			{
				deviceMediaPickerHook.PictureResult -= DeviceMediaPickerHook_PictureResult;
				deviceMediaPickerHook = null;
			}
			UnsubscribeToEvents();

			if (audioPlayer != null)
			{
				audioPlayer.Dispose();
				audioPlayer = null;
			}

			pageBase = null;
		}

		#endregion

		public IList<MediaElement> MediaElements
		{
			get { return mediaElements; }
		}

		#region MediaElements

		public class MediaElement : INotifyPropertyChanged
		{
			#region Properties

			private int id;
			private string mediaTitle;
			private AttachmentTypeEnum typeOfMedia;

			private string fileName;
			private bool isFileContentModified;


			private byte[] fileContent;
			private bool isLoaded;
			private int rotation;
			private string fullPath;
			private string contentType;
			private bool isReadOnly;

			public int Id
			{
				get => id;
				set
				{
					if (value == id) return;
					id = value;
					OnPropertyChanged();
				}
			}

			public string MediaTitle
			{
				get => mediaTitle;
				set
				{
					if (value == mediaTitle) return;
					mediaTitle = value;
					OnPropertyChanged();
				}
			}

			public AttachmentTypeEnum TypeOfMedia
			{
				get => typeOfMedia;
				set
				{
					if (value == typeOfMedia) return;
					typeOfMedia = value;
					OnPropertyChanged();
				}
			}

			public string FileName
			{
				get => fileName;
				set
				{
					if (value == fileName) return;
					fileName = value;
					OnPropertyChanged();
				}
			}

			public bool IsFileContentModified
			{
				get => isFileContentModified;
				set
				{
					if (value == isFileContentModified) return;
					isFileContentModified = value;
					OnPropertyChanged();
				}
			}

			public byte[] FileContent
			{
				get => fileContent;
				set
				{
					if (value == fileContent) return;
					fileContent = value;
					OnPropertyChanged();
				}
			}

			public bool IsLoaded
			{
				get => isLoaded;
				set
				{
					if (value == isLoaded) return;
					isLoaded = value;
					OnPropertyChanged();
				}
			}

			public int Rotation
			{
				get => rotation;
				set
				{
					if (value == rotation) return;
					rotation = value;
					OnPropertyChanged();
				}
			}

			public string FullPath
			{
				get => fullPath;
				set
				{
					if (value == fullPath) return;
					fullPath = value;
					OnPropertyChanged();
				}
			}

			public string ContentType
			{
				get => contentType;
				set
				{
					if (value == contentType) return;
					contentType = value;
					OnPropertyChanged();
				}
			}

			public bool IsReadOnly
			{
				get => isReadOnly;
				set
				{
					if (value == this.IsReadOnly) return;
					isReadOnly = value;
					OnPropertyChanged();
				}
			}

			#endregion

			public event PropertyChangedEventHandler PropertyChanged;

			public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
			{
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private class MediaListCell : ViewCell
		{
			public static IconImageSources IconImageSources { get; set; }
			public static DesignStylePage DesignStyleList { get; set; }
			public static DesignStylePage DesignStyleContainer { get; set; }

			private Image mediaTypeImage;

			private IconImageSources iconImageSources;
			private DesignStylePage designStyleList;
			private DesignStylePage designStyleContainer;

			public MediaListCell()
			{
				iconImageSources = IconImageSources;
				designStyleList = DesignStyleList;
				designStyleContainer = DesignStyleContainer;

				int borderSize = 2;

				#region Content

				var rootGrid = new Grid
				{
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					Padding = 0,
					ColumnSpacing = 0,
					RowSpacing = 0,
					BackgroundColor = designStyleList.List.ItemBackgroundColor.ConvertFromHex(),
					IsClippedToBounds = true,
					ColumnDefinitions = new ColumnDefinitionCollection {
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
					},
					RowDefinitions = new RowDefinitionCollection {
						new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
					}
				};

				// Type
				mediaTypeImage = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
				rootGrid.Add(mediaTypeImage, 0, 0);

				// Title
				var entryDefaultForTitle = new EntryContainerDefault(designStyleContainer) { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, Margin = designStyleList.List.ItemPaddingPlatform, BackgroundColor = Colors.White };
				entryDefaultForTitle.EntryDefault.FontSize = SpecificUiConstants.ListItemTitleTextSize;
				entryDefaultForTitle.EntryDefault.TextColor = designStyleList.List.ItemTitleTextColor.ConvertFromHex();
				entryDefaultForTitle.EntryDefault.SetBinding(Entry.TextProperty, "MediaTitle", BindingMode.TwoWay);
				entryDefaultForTitle.EntryDefault.SetBinding(Entry.IsReadOnlyProperty, "IsReadOnly", BindingMode.TwoWay);
				rootGrid.Add(entryDefaultForTitle, 1, 0);

				// Action Image
				var actionImage = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start, Source = iconImageSources.MediaAction };
				var actionImageTapGestureRecognizer = new TapGestureRecognizer();
				actionImageTapGestureRecognizer.Tapped += (s, e) =>
				{
					if (!DoubleTapChecker.CheckDoubleTap())
						return;

					var mediaElement = this.BindingContext as ImagesFilesSoundsPickerControl.MediaElement;
					if (mediaElement != null)
						WeakReferenceMessenger.Default.Send(new InternalEvent { Parameter = mediaElement, Message = ImagesFilesSoundsPickerControl.EventMediaSelectedInList });
				};
				actionImage.GestureRecognizers.Add(actionImageTapGestureRecognizer);
				rootGrid.Add(actionImage, 2, 0);
				actionImage.SetBinding(Image.IsVisibleProperty, "IsReadOnly", BindingMode.OneWay, new InverseConverter(), null);

				// Open Image
				var openImage = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start, Source = iconImageSources.MediaView };
				var openImageTapGestureRecognizer = new TapGestureRecognizer();
				openImageTapGestureRecognizer.Tapped += (s, e) =>
				{
					if (!DoubleTapChecker.CheckDoubleTap())
						return;

					var mediaElement = this.BindingContext as ImagesFilesSoundsPickerControl.MediaElement;
					if (mediaElement != null)
						WeakReferenceMessenger.Default.Send(new InternalEvent { Parameter = mediaElement, Message = ImagesFilesSoundsPickerControl.EventMediaOpen });
				};
				openImage.GestureRecognizers.Add(openImageTapGestureRecognizer);
				rootGrid.Add(openImage, 2, 0);
				openImage.SetBinding(Image.IsVisibleProperty, "IsReadOnly", BindingMode.OneWay, null, null);

				#endregion

				#region Put together everything

				// Border
				var borderContentView = new ContentView { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, BackgroundColor = designStyleList.List.BackgroundColor.ConvertFromHex(), Padding = 0 };

				if (designStyleList.List.ItemHasBorder)
				{
					var childContentView = new ContentView { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, BackgroundColor = designStyleList.List.ItemBorderColor.ConvertFromHex(), Padding = borderSize, Content = rootGrid };
					borderContentView.Content = childContentView;
				}
				else
				{
					borderContentView.Content = rootGrid;
				}

				#endregion

				View = borderContentView;
			}

			protected override void OnBindingContextChanged()
			{
				base.OnBindingContextChanged();

				var mediaElement = this.BindingContext as MediaElement;
				if (mediaElement != null)
				{
					if (mediaElement.TypeOfMedia == AttachmentTypeEnum.Picture)
						mediaTypeImage.Source = iconImageSources.MediaTypePicture;
					else if (mediaElement.TypeOfMedia == AttachmentTypeEnum.Pdf)
						mediaTypeImage.Source = iconImageSources.MediaTypeDocument;
					else if (mediaElement.TypeOfMedia == AttachmentTypeEnum.Audio)
						mediaTypeImage.Source = iconImageSources.MediaTypeSound;
				}
			}
		}

		#endregion

		#region IconImageSources

		private class IconImageSources
		{
			public ImageSource MediaAction { get; set; }

			public ImageSource MediaView { get; set; }

			public ImageSource AddImage { get; set; }
			public ImageSource AddDocument { get; set; }
			public ImageSource AddSound { get; set; }

			public ImageSource MediaSave { get; set; }

			public ImageSource MediaCancel { get; set; }

			public ImageSource MediaDelete { get; set; }

			public ImageSource MediaTypePicture { get; set; }
			public ImageSource MediaTypeDocument { get; set; }
			public ImageSource MediaTypeSound { get; set; }

			public ImageSource ImageRotate { get; set; }
			public ImageSource ImageRotateLeft { get; set; }
			public ImageSource ImageRotateRight { get; set; }

			public ImageSource FilePick { get; set; }
			public ImageSource FileScan { get; set; }

			public ImageSource AudioNotRecording { get; set; }
			public ImageSource AudioPlay { get; set; }
			public ImageSource AudioStop { get; set; }
			public ImageSource AudioRecording { get; set; }
		}

		#endregion

		#region Fields

		private const string EventMediaSelectedInList = "PickerMediaSelected";
		private const string EventMediaOpen = "PickerMediaOpen";
		private const int EditorActionSpacing = 5;

		private DataContentPageElement element;
		private DesignStylePage designStyle;
		private DesignStylePage designStyleList;
		private bool isReadOnly;
		private INavigation navigationLocal;
		private bool allowPictures;
		private bool allowFiles;
		private bool allowFilesScan;
		private bool allowSounds;

		private IconImageSources iconImageSources = new IconImageSources();

		private ObservableCollection<MediaElement> mediaElements = new ObservableCollection<MediaElement>();

		private bool subscribedToEvents;

		// States
		private ImageMediaState imageMediaState;
		private PushPageState pushPageState;

		// Media
		private IDeviceMediaPickerHook deviceMediaPickerHook;

		// Audio
		private IAudioManager audioManager;
		private Plugin.Maui.Audio.IAudioPlayer audioPlayer;
		private IAudioRecorder audioRecorder;
		private bool isAudioRecording;
		private bool isAudioPlaying;

		// Forms
		private StackLayout stackAudioContainer;
		private Image audioStartStopRecord;
		private Image audioPlay;
		private Image audioCancel;
		private Image audioDelete;
		private Image audioSave;
		private StackLayout stackImageContainer;
		private Image formImage;
		private Image imageRotate;
		private Image imageRotateLeft;
		private Image imageRotateRight;
		private Image imageSee;
		private Image imageCancel;
		private Image imageDelete;
		private Image imageSave;
		private StackLayout stackDocumentContainer;
		private Image documentPick;
		private Image documentScan;
		private Image documentSee;
		private Image documentCancel;
		private Image documentDelete;
		private Image documentSave;

		// Edition
		private MediaElement mediaElementInEdition;

		// Others
		private int mediaPosition = 0;
		private ListViewDefault mediasListView;
		private string confirmMediaDeleteText;
		private Image addDocumentButton;
		private Grid mediaActionsGrid;

		private IList<DocumentAttachment> initialAttachments;

		private PageBase pageBase;

		private enum AudioMediaState
		{
			NewAudio,
			Recording,
			RecordingReady,
			Playing
		}

		private enum DocumentMediaState
		{
			NewDocument,
			DocumentReady
		}

		private enum ImageMediaState
		{
			NewImage,
			ImageInRotation,
			ImageReady
		}

		private enum PushPageState
		{
			None,
			Scan
		}

		#endregion

		#region Private Methods

		private void LoadAttachment(int id, bool forDirectDisplay)
		{
		}

		public void CallResultOk(CallerWaiting callerWaiting, Object result)
		{
		}

		public void SaveLocalAttachment(DocumentAttachment attachment, MediaElement mediaElement)
		{
			if (attachment != null && attachment.File != null)
			{
				if (attachment.AttachmentType == (int)AttachmentTypeEnum.Audio || attachment.AttachmentType == (int)AttachmentTypeEnum.Pdf)
				{
					string fullPath = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), attachment.Id + "." + attachment.Extension);

					if (System.IO.File.Exists(fullPath))
					{
						System.IO.File.Delete(fullPath);
					}
					using (var fileStream = new System.IO.FileStream(fullPath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
					{
						fileStream.Write(attachment.File, 0, attachment.File.Length);
						fileStream.Flush();
					}
					mediaElement.FullPath = fullPath;
				}
			}
		}

		#endregion

		#region Public Methods

		public View BuildView()
		{
			#region Content

			#region MediasList

			var rootStackLayout = new VerticalStackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				Spacing = 0,
				Margin = 0,
				Padding = 0
			};

			// Action area
			mediaActionsGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				ColumnDefinitions = new ColumnDefinitionCollection {
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				},
				RowDefinitions = new RowDefinitionCollection {
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
				},
				Margin = 0,
				Padding = 0,
				IsVisible = false
			};
			rootStackLayout.Children.Add(mediaActionsGrid);

			int columnIndex = 0;

			// Add Picture
			var addImageButton = new Image { HeightRequest = 70, WidthRequest = 70, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Center, Aspect = Aspect.AspectFit, Margin = new Thickness(0), Source = iconImageSources.AddImage };
			if (allowPictures)
			{
				mediaActionsGrid.Add(addImageButton, columnIndex, 0);
				columnIndex++;
			}
			var addImageButtonTapGestureRecognizer = new TapGestureRecognizer();
			addImageButtonTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				UiHelper.BeginInvokeOnMainThreadSafe(async () =>
				{
					if (await TelmerixHelper.CheckPermissions(new List<Permissions.BasePlatformPermission> { new Permissions.Camera(), new Permissions.StorageWrite() }))
					{
						if (deviceMediaPickerHook == null)
						{
							deviceMediaPickerHook = DependencyService.Get<IDeviceMediaPickerHook>(DependencyFetchTarget.GlobalInstance);
							deviceMediaPickerHook.PictureResult += DeviceMediaPickerHook_PictureResult;
						}
						deviceMediaPickerHook.TakeOrSelectPicture(false, false, false, (int)AttachmentTypeEnum.Picture);
					}
				});
			};
			addImageButton.GestureRecognizers.Add(addImageButtonTapGestureRecognizer);

			// Add Document
			addDocumentButton = new Image { HeightRequest = 70, WidthRequest = 70, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Center, Aspect = Aspect.AspectFit, Margin = new Thickness(0), Source = iconImageSources.AddDocument };
			if (allowFiles)
			{
				mediaActionsGrid.Add(addDocumentButton, columnIndex, 0);
				columnIndex++;
			}
			var addDocumentButtonTapGestureRecognizer = new TapGestureRecognizer();
			addDocumentButtonTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				UiHelper.BeginInvokeOnMainThreadSafe(() =>
				{
					mediaElementInEdition = new MediaElement { TypeOfMedia = AttachmentTypeEnum.Pdf };
					ChangeDocumentState(DocumentMediaState.NewDocument);
					stackDocumentContainer.IsVisible = true;
				});
			};
			addDocumentButton.GestureRecognizers.Add(addDocumentButtonTapGestureRecognizer);

			// Add Audio
			var addAudioButton = new Image { HeightRequest = 70, WidthRequest = 70, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Center, Aspect = Aspect.AspectFit, Margin = new Thickness(0), Source = iconImageSources.AddSound };
			if (allowSounds)
			{
				mediaActionsGrid.Add(addAudioButton, columnIndex, 0);
				columnIndex++;
			}
			var addAudioButtonTapGestureRecognizer = new TapGestureRecognizer();
			addAudioButtonTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				mediaElementInEdition = new MediaElement { TypeOfMedia = AttachmentTypeEnum.Audio };
				ChangeAudioState(AudioMediaState.NewAudio);
				stackAudioContainer.IsVisible = true;
			};
			addAudioButton.GestureRecognizers.Add(addAudioButtonTapGestureRecognizer);

			// Image Editor
			stackImageContainer = PrepareImageEditorSection();
			rootStackLayout.Children.Add(stackImageContainer);

			// Document Editor
			stackDocumentContainer = PrepareDocumentEditorSection();
			rootStackLayout.Children.Add(stackDocumentContainer);

			// Audio Editor
			stackAudioContainer = PrepareAudioEditorSection();
			rootStackLayout.Children.Add(stackAudioContainer);

			#endregion

			mediasListView = new ListViewDefault(designStyleList) { Margin = new Thickness(0, 10, 0, 0) };
			mediasListView.VerticalOptions = LayoutOptions.Fill;
			mediasListView.HorizontalOptions = LayoutOptions.Fill;

			mediasListView.RowHeight = (int)Math.Round(designStyleList.List.RowHeightPlatform + designStyleList.List.ItemPaddingPlatform.Top + designStyleList.List.ItemPaddingPlatform.Bottom);

			MediaListCell.IconImageSources = this.iconImageSources;
			MediaListCell.DesignStyleList = this.designStyleList;
			MediaListCell.DesignStyleContainer = this.designStyle;

			mediasListView.ItemTemplate = new DataTemplate(typeof(MediaListCell));
			mediasListView.ItemTapped += ListViewItemTapped;
			mediasListView.ItemSelected += ListViewItemSelected;

			this.mediaElements = new ObservableCollection<MediaElement>();
			mediasListView.ItemsSource = this.mediaElements;

			rootStackLayout.Children.Add(mediasListView);

			this.mediaElements.Clear();
			if (this.initialAttachments != null)
			{
				foreach (var attachment in this.initialAttachments)
				{
					var mediaElement = new MediaElement { Id = attachment.Id, TypeOfMedia = (AttachmentTypeEnum)attachment.AttachmentType , FileContent = attachment.File, IsLoaded = (attachment.File != null && attachment.File.Length > 0), MediaTitle = attachment.Title, IsReadOnly = this.isReadOnly, IsFileContentModified = false };
					this.mediaElements.Add(mediaElement);

					if (mediaElement.IsLoaded)
					{
						SaveLocalAttachment(attachment, mediaElement);
					}
				}
			}
			CalculateMediasListViewHeight();

			SubscribeToEvents();
			#endregion

			return rootStackLayout;
		}

		public void PageActivatedAfterChildPop(INavigation navigation)
		{
			if (this.pushPageState == PushPageState.Scan && this.mediaElementInEdition != null)
			{
				string scanedDocument = MobileApp.Ui.Pages.ScanDocumentPage.LastScanDocument;
				if (!string.IsNullOrEmpty(scanedDocument))
				{
					try
					{
						using (var fileStream = new System.IO.FileStream(scanedDocument, System.IO.FileMode.Open, System.IO.FileAccess.Read))
						{
							var scanedMemoryStream = new System.IO.MemoryStream();
							fileStream.CopyTo(scanedMemoryStream);
							this.mediaElementInEdition.FileContent = scanedMemoryStream.ToArray();
						}
						this.mediaElementInEdition.IsLoaded = true;
						this.mediaElementInEdition.FullPath = scanedDocument;
						this.mediaElementInEdition.IsFileContentModified = true;
						ChangeDocumentState(DocumentMediaState.DocumentReady);
					}
					catch (Exception)
					{
					}
				}
			}
			this.pushPageState = PushPageState.None;
		}

		private void RefreshIsReadOnly()
		{
			mediaActionsGrid.IsVisible = !isReadOnly;

			foreach (var mediaElement in mediaElements)
				mediaElement.IsReadOnly = isReadOnly;

			imageRotate.IsVisible = !isReadOnly;
			imageDelete.IsVisible = !isReadOnly;
			imageSave.IsVisible = !isReadOnly;

			documentPick.IsVisible = !isReadOnly;
			documentScan.IsVisible = !isReadOnly;
			documentDelete.IsVisible = !isReadOnly;
			documentSave.IsVisible = !isReadOnly;

			audioStartStopRecord.IsVisible = !isReadOnly;
			audioSave.IsVisible = !isReadOnly;
		}

		private void SubscribeToEvents()
		{
			if (this.subscribedToEvents)
				return;

			this.subscribedToEvents = true;

			WeakReferenceMessenger.Default.Register<InternalEvent>(this, (r, m) =>
			{
				if (m.Message == EventMediaSelectedInList)
				{
					UiHelper.BeginInvokeOnMainThreadSafe(() =>
					{
						var mediaElementSelected = m.Parameter as MediaElement ;
						if (mediaElementSelected != null)
						{
							mediaElementInEdition = mediaElementSelected;
							if (!mediaElementInEdition.IsLoaded)
							{
								LoadAttachment(mediaElementInEdition.Id, false);
							}
							else
							{
								DisplayAttachmentDetail();
							}
						}
					});
				}
				else if (m.Message == EventMediaOpen)
				{
					UiHelper.BeginInvokeOnMainThreadSafe(async () =>
					{
						var mediaElementToOpen =  m.Parameter as MediaElement;
						if ((mediaElementToOpen) != null)
						{
							if (!mediaElementToOpen.IsLoaded)
							{
								mediaElementInEdition = mediaElementToOpen;
								LoadAttachment(mediaElementToOpen.Id, true);
							}
							else
							{
								await OpenMediaDirect(mediaElementToOpen);
							}
						}
					});
				}
			});
		}

		private async Task OpenMediaDirect(MediaElement mediaElement)
		{
			if (mediaElement.TypeOfMedia == AttachmentTypeEnum.Pdf)
			{
				OpenPdfFile(mediaElement);
			}
			else if (mediaElement.TypeOfMedia == AttachmentTypeEnum.Audio)
			{
				PlayAudio(mediaElement);
			}
			else if (mediaElement.TypeOfMedia == AttachmentTypeEnum.Picture)
			{
				await DisplayPicture(mediaElement, ImageSource.FromStream(() => new System.IO.MemoryStream(mediaElement.FileContent)));
			}
		}

		private void DisplayAttachmentDetail()
		{
			if (mediaElementInEdition.TypeOfMedia == AttachmentTypeEnum.Audio)
			{
				ChangeAudioState(AudioMediaState.RecordingReady);
			}
			else if (mediaElementInEdition.TypeOfMedia == AttachmentTypeEnum.Picture)
			{
				ChangeImageState(ImageMediaState.ImageReady);
				formImage.Rotation = mediaElementInEdition.Rotation;
				formImage.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(mediaElementInEdition.FileContent));
			}
			else if (mediaElementInEdition.TypeOfMedia == AttachmentTypeEnum.Pdf)
			{
				ChangeDocumentState(DocumentMediaState.DocumentReady);
			}
		}

		private void UnsubscribeToEvents()
		{
			if (!this.subscribedToEvents)
				return;

			WeakReferenceMessenger.Default.Unregister<InternalEvent>(this);

			this.subscribedToEvents = false;
		}

		#endregion

		#region ListView Events

		void ListViewItemTapped(object sender, ItemTappedEventArgs args)
		{
			if (!DoubleTapChecker.CheckDoubleTap())
				return;
		}

		void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			mediasListView.SelectedItem = null;
		}

		#endregion

		#region PrepareForms

		private StackLayout PrepareImageEditorSection()
		{
			var rootStackLayout = new StackLayout { Orientation = StackOrientation.Vertical };
			rootStackLayout.IsVisible = false;

			// Actions
			var actionsStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center, HeightRequest = 60, Spacing = EditorActionSpacing };

			// Rotate
			imageRotate = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.ImageRotate };
			var rotateTapGestureRecognizer = new TapGestureRecognizer();
			rotateTapGestureRecognizer.Tapped += (s, e) => {
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				ChangeImageState(ImageMediaState.ImageInRotation);
			};
			imageRotate.GestureRecognizers.Add(rotateTapGestureRecognizer);
#if WINDOWS
			imageRotate.IsVisible = false;
#endif

			// Rotate Left
			imageRotateLeft = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.ImageRotateLeft };
			var rotateLeftTapGestureRecognizer = new TapGestureRecognizer();
			rotateLeftTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				UiHelper.BeginInvokeOnMainThreadSafe(() =>
				{
					mediaElementInEdition.Rotation += -90;
					mediaElementInEdition.Rotation = mediaElementInEdition.Rotation % 360;
					formImage.Rotation = mediaElementInEdition.Rotation;
				});
			};
			imageRotateLeft.GestureRecognizers.Add(rotateLeftTapGestureRecognizer);
#if WINDOWS
			imageRotateLeft.IsVisible = false;
#endif

			// Rotate Right
			imageRotateRight = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.ImageRotateRight };
			var rotateRightTapGestureRecognizer = new TapGestureRecognizer();
			rotateRightTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				UiHelper.BeginInvokeOnMainThreadSafe(() =>
				{
					mediaElementInEdition.Rotation += 90;
					mediaElementInEdition.Rotation = mediaElementInEdition.Rotation % 360;
					formImage.Rotation = mediaElementInEdition.Rotation;
				});
			};
			imageRotateRight.GestureRecognizers.Add(rotateRightTapGestureRecognizer);
#if WINDOWS
			imageRotateRight.IsVisible = false;
#endif

			// Cancel
			imageCancel = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.MediaCancel };
			var cancelTapGestureRecognizer = new TapGestureRecognizer();
			cancelTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				mediaElementInEdition = null;
				this.formImage.Source = null;
				stackImageContainer.IsVisible = false;
			};
			imageCancel.GestureRecognizers.Add(cancelTapGestureRecognizer);

			// See
			this.imageSee = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.MediaView };
			var seeTapGestureRecognizer = new TapGestureRecognizer();
			seeTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				UiHelper.BeginInvokeOnMainThreadSafe(async () =>
				{
					await DisplayPicture(mediaElementInEdition, this.formImage.Source);
				});
			};
			imageSee.GestureRecognizers.Add(seeTapGestureRecognizer);

			// Delete
			imageDelete = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.MediaDelete };
			var deleteTapGestureRecognizer = new TapGestureRecognizer();
			deleteTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				UiHelper.BeginInvokeOnMainThreadSafe(async () =>
				{
					if (!string.IsNullOrEmpty(confirmMediaDeleteText))
					{
						var result =
							await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, confirmMediaDeleteText, GlobalResources.Yes, GlobalResources.No);
						if (!result)
						{
							return;
						}
					}

					this.mediaElements.Remove(mediaElementInEdition);
					mediaElementInEdition = null;
					this.formImage.Source = null;
					stackImageContainer.IsVisible = false;
				});
			};
			imageDelete.GestureRecognizers.Add(deleteTapGestureRecognizer);

			// Save
			imageSave = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.MediaSave };
			var saveTapGestureRecognizer = new TapGestureRecognizer();
			saveTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				if (imageMediaState == ImageMediaState.ImageInRotation)
				{
					ChangeImageState(ImageMediaState.ImageReady);
					mediaElementInEdition.IsFileContentModified = true;
					return;
				}

				if (!mediaElements.Contains(mediaElementInEdition))
					mediaElements.Add(mediaElementInEdition);

				mediaElementInEdition.FileContent = mediaElementInEdition.FileContent != null ? PictureHelper.ResizePicture(PictureHelper.RotatePicture(mediaElementInEdition.FileContent, mediaElementInEdition.Rotation, 100), 1200, 1200, 300, PictureFormat.Jpeg) : null;
				mediaElementInEdition.Rotation = 0;
				mediaElementInEdition.IsLoaded = true;
				mediaElementInEdition.IsFileContentModified = true;
				CalculateMediasListViewHeight();

				mediaElementInEdition = null;
				this.formImage.Source = null;
				stackImageContainer.IsVisible = false;
			};
			imageSave.GestureRecognizers.Add(saveTapGestureRecognizer);

			actionsStackLayout.Children.Add(this.imageRotate);
			actionsStackLayout.Children.Add(this.imageRotateLeft);
			actionsStackLayout.Children.Add(this.imageRotateRight);
			actionsStackLayout.Children.Add(this.imageSee);
			actionsStackLayout.Children.Add(this.imageDelete);
			actionsStackLayout.Children.Add(this.imageCancel);
			actionsStackLayout.Children.Add(this.imageSave);
			rootStackLayout.Children.Add(actionsStackLayout);

			// Image
			this.formImage = new Image
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				Aspect = Aspect.AspectFit,
				HeightRequest = UiHelper.DeviceWidth / 2,
				WidthRequest = UiHelper.DeviceWidth / 2,
				Margin = 0
			};
			rootStackLayout.Children.Add(this.formImage);

			return rootStackLayout;
		}

		private StackLayout PrepareDocumentEditorSection()
		{
			var rootStackLayout = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = EditorActionSpacing };
			rootStackLayout.IsVisible = false;

			// Actions
			var actionsStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center, HeightRequest = 60, Spacing = EditorActionSpacing };

			// Pick
			documentPick = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.FilePick };
			var pickTapGestureRecognizer = new TapGestureRecognizer();
			pickTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				UiHelper.BeginInvokeOnMainThreadSafe(async () =>
				{
					var fileResult = await FilePicker.PickAsync(new PickOptions { FileTypes = FilePickerFileType.Pdf });
					if (fileResult != null)
					{
						System.IO.MemoryStream ms = new System.IO.MemoryStream();
						var stream = await fileResult.OpenReadAsync();
						stream.CopyTo(ms);
						MediaElement mediaElement = new MediaElement
						{
							FileContent = ms.ToArray(),
							IsLoaded = true,
							MediaTitle = fileResult.FileName,
							TypeOfMedia = AttachmentTypeEnum.Pdf,
							FullPath = fileResult.FullPath,
							ContentType = fileResult.ContentType,
							FileName = fileResult.FileName,
							IsFileContentModified = true
						};
						this.mediaElementInEdition = mediaElement;
						ChangeDocumentState(DocumentMediaState.DocumentReady);
						stackDocumentContainer.IsVisible = true;
					}
				});
			};
			documentPick.GestureRecognizers.Add(pickTapGestureRecognizer);

			// Present Scan
			documentScan = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.FileScan };
			var scanTapGestureRecognizer = new TapGestureRecognizer();
			scanTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				var page = new MobileApp.Ui.Pages.ScanDocumentPage(this.navigationLocal, element);
				if (page != null)
				{
					UiHelper.BeginInvokeOnMainThreadSafe(async () =>
					{
						pushPageState = PushPageState.Scan;
						await this.navigationLocal.PushAsync(page);
					});
				}
			};
			documentScan.GestureRecognizers.Add(scanTapGestureRecognizer);

			// Cancel
			documentCancel = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.MediaCancel };
			var cancelTapGestureRecognizer = new TapGestureRecognizer();
			cancelTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				mediaElementInEdition = null;
				stackDocumentContainer.IsVisible = false;
			};
			documentCancel.GestureRecognizers.Add(cancelTapGestureRecognizer);

			// See
			documentSee = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.MediaView };
			var seeTapGestureRecognizer = new TapGestureRecognizer();
			seeTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				UiHelper.BeginInvokeOnMainThreadSafe(() =>
				{
					OpenPdfFile(mediaElementInEdition);
				});
			};
			documentSee.GestureRecognizers.Add(seeTapGestureRecognizer);

			// Delete
			documentDelete = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.MediaDelete };
			var deleteTapGestureRecognizer = new TapGestureRecognizer();
			deleteTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				UiHelper.BeginInvokeOnMainThreadSafe(async () =>
				{
					if (!string.IsNullOrEmpty(confirmMediaDeleteText))
					{
						var result =
							await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, confirmMediaDeleteText, GlobalResources.Yes, GlobalResources.No);
						if (!result)
						{
							return;
						}
					}

					this.mediaElements.Remove(mediaElementInEdition);
					mediaElementInEdition = null;
					stackDocumentContainer.IsVisible = false;
				});
			};
			documentDelete.GestureRecognizers.Add(deleteTapGestureRecognizer);

			// Save
			documentSave = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.MediaSave };
			var saveTapGestureRecognizer = new TapGestureRecognizer();
			saveTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				if (!mediaElements.Contains(mediaElementInEdition))
					mediaElements.Add(mediaElementInEdition);
				CalculateMediasListViewHeight();

				mediaElementInEdition = null;
				stackDocumentContainer.IsVisible = false;
			};
			documentSave.GestureRecognizers.Add(saveTapGestureRecognizer);

			actionsStackLayout.Children.Add(this.documentPick);
			if (allowFilesScan)
			{
				actionsStackLayout.Children.Add(this.documentScan);
			}
			actionsStackLayout.Children.Add(this.documentSee);
			actionsStackLayout.Children.Add(this.documentDelete);
			actionsStackLayout.Children.Add(this.documentCancel);
			actionsStackLayout.Children.Add(this.documentSave);

			rootStackLayout.Children.Add(actionsStackLayout);

			return rootStackLayout;
		}

		private void OpenPdfFile(MediaElement mediaElementInEdition)
		{
			if (mediaElementInEdition.FullPath.ToLower().EndsWith(".pdf"))
			{
				var element = new DataContentPageElement { Type = (int)ElementType.File, Subtype = 0, Title = mediaElementInEdition.FileName };
				if (mediaElementInEdition.FullPath.StartsWith("/"))
				{
					element.Url = "file:/" + mediaElementInEdition.FullPath;
				}
				else
				{
					element.Url = "file://" + mediaElementInEdition.FullPath;
				}

				var page = PageManager.CreatePageElement(this.navigationLocal, null, PageType.Pdf, element);

				this.navigationLocal.PushAsync(page);
			}
			else
			{
				UiHelper.BeginInvokeOnMainThreadSafe(async () =>
				{
					try
					{
						await MobileApp.Logic.Helpers.TelmerixHelper.OpenUri(new Uri(mediaElementInEdition.FullPath));
					}
					catch (Exception) // Invalid URL
					{
						await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
					}
				});
			}
		}

		private void PlayAudio(MediaElement mediaElementInEdition)
		{
			if (audioManager == null)
				audioManager = AudioManager.Current;

			if (!string.IsNullOrEmpty(mediaElementInEdition.FullPath))
			{
				if (!isAudioPlaying)
				{
					// Read file
					System.IO.MemoryStream ms = new System.IO.MemoryStream();
					using (var fileStream = new System.IO.FileStream(mediaElementInEdition.FullPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
					{
						fileStream.CopyTo(ms);
						fileStream.Flush();
					}
					if (ms.Length > 0)
					{
						ms.Position = 0;

						// Play
						this.audioPlayer = audioManager.CreatePlayer(ms);

						this.audioPlayer.PlaybackEnded += (object sender, EventArgs e) =>
						{
							this.isAudioPlaying = false;
							ChangeAudioState(AudioMediaState.RecordingReady);
						};

						this.audioPlayer.Play();
						this.isAudioPlaying = true;
						ChangeAudioState(AudioMediaState.Playing);
					}
				}
				else
				{
					// Stop playing
					this.audioPlayer.Pause();
					this.isAudioPlaying = false;
					ChangeAudioState(AudioMediaState.RecordingReady);
				}
			}
		}

		private async Task DisplayPicture(MediaElement mediaElementInEdition, ImageSource imageSource)
		{
			var element = new DataContentPageElement { Type = (int)ElementType.Image };
			var page = MediaImageViewer.PrepareMediaImageViewer(this.navigationLocal, element, true, imageSource, this.formImage.Rotation);

			await this.navigationLocal.PushAsync(page, false);
		}

		private StackLayout PrepareAudioEditorSection()
		{
			var rootStackLayout = new StackLayout { Orientation = StackOrientation.Vertical };
			rootStackLayout.IsVisible = false;

			// Actions
			var actionsStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center, HeightRequest = 60, Spacing = EditorActionSpacing };

			// Start/Stop
			audioStartStopRecord = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.AudioNotRecording };
			var startStopTapGestureRecognizer = new TapGestureRecognizer();
			startStopTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				UiHelper.BeginInvokeOnMainThreadSafe(async () =>
				{
					if (await TelmerixHelper.CheckPermissions(new List<Permissions.BasePlatformPermission> { new Permissions.Speech() }))
					{
						if (await TelmerixHelper.CheckPermissions(new List<Permissions.BasePlatformPermission> { new Permissions.Microphone() }))
						{
							if (audioManager == null)
								audioManager = AudioManager.Current;
							if (audioRecorder == null)
								audioRecorder = audioManager.CreateRecorder();

							if (!isAudioRecording)
							{
								var task = audioRecorder.StartAsync();

								this.isAudioRecording = true;
								ChangeAudioState(AudioMediaState.Recording);

								await task;
							}
							else
							{
								var audioSource = await audioRecorder.StopAsync();
								var audioStream = audioSource.GetAudioStream();

								string fullpath = mediaElementInEdition.FullPath;
								if (string.IsNullOrEmpty(fullpath))
								{
									fullpath = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "audiorecord_" + mediaPosition + ".wav");
									mediaElementInEdition.FullPath = fullpath;

									mediaPosition++;
								}

								using (var fileStream = new System.IO.FileStream(fullpath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
								{
									audioStream.CopyTo(fileStream);
								}

								mediaElementInEdition.IsLoaded = true;
								mediaElementInEdition.IsFileContentModified = true;
								this.isAudioRecording = false;
								ChangeAudioState(AudioMediaState.RecordingReady);
							}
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
				});
			};
			audioStartStopRecord.GestureRecognizers.Add(startStopTapGestureRecognizer);

			// Play
			audioPlay = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.AudioPlay, IsVisible = false };
			var playTapGestureRecognizer = new TapGestureRecognizer();
			playTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				PlayAudio(this.mediaElementInEdition);
			};
			audioPlay.GestureRecognizers.Add(playTapGestureRecognizer);

			// Cancel
			audioCancel = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.MediaCancel };
			var cancelTapGestureRecognizer = new TapGestureRecognizer();
			cancelTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				mediaElementInEdition = null;
				stackAudioContainer.IsVisible = false;
			};
			audioCancel.GestureRecognizers.Add(cancelTapGestureRecognizer);

			// Delete
			audioDelete = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.MediaDelete, IsVisible = false };
			var deleteTapGestureRecognizer = new TapGestureRecognizer();
			deleteTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				UiHelper.BeginInvokeOnMainThreadSafe(async () =>
				{
					if (!string.IsNullOrEmpty(confirmMediaDeleteText))
					{
						var result =
							await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, confirmMediaDeleteText, GlobalResources.Yes, GlobalResources.No);
						if (!result)
						{
							return;
						}
					}

					this.mediaElements.Remove(mediaElementInEdition);
					mediaElementInEdition = null;
					this.stackAudioContainer.IsVisible = false;
				});
			};
			audioDelete.GestureRecognizers.Add(deleteTapGestureRecognizer);

			// Save
			audioSave = new Image { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFit, BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.Center, Source = iconImageSources.MediaSave };
			var saveTapGestureRecognizer = new TapGestureRecognizer();
			saveTapGestureRecognizer.Tapped += (s, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
					return;

				if (!mediaElements.Contains(mediaElementInEdition))
					mediaElements.Add(mediaElementInEdition);

				CalculateMediasListViewHeight();

				mediaElementInEdition = null;
				this.stackAudioContainer.IsVisible = false;
			};
			audioSave.GestureRecognizers.Add(saveTapGestureRecognizer);

			actionsStackLayout.Children.Add(this.audioStartStopRecord);
			actionsStackLayout.Children.Add(this.audioPlay);
			actionsStackLayout.Children.Add(this.audioDelete);
			actionsStackLayout.Children.Add(this.audioCancel);
			actionsStackLayout.Children.Add(this.audioSave);

			rootStackLayout.Children.Add(actionsStackLayout);

			return rootStackLayout;
		}

		private void ChangeAudioState(AudioMediaState state)
		{
			if (state == AudioMediaState.NewAudio)
			{
				audioPlay.IsVisible = false;
				audioCancel.IsVisible = true;
				audioDelete.IsVisible = false;
				audioStartStopRecord.IsVisible = !isReadOnly;
				audioSave.IsVisible = false;

#if WINDOWS
				this.audioStartStopRecord.IsVisible = false;
			this.audioSave.IsVisible = false;
#endif
			}
			else if (state == AudioMediaState.Recording)
			{
				audioPlay.IsVisible = false;
				audioCancel.IsVisible = false;
				audioDelete.IsVisible = false;
				audioStartStopRecord.Source = iconImageSources.AudioRecording;
				audioStartStopRecord.IsVisible = !isReadOnly;
				audioSave.IsVisible = false;
			}
			else if (state == AudioMediaState.RecordingReady)
			{
				audioPlay.Source = iconImageSources.AudioPlay;
				audioPlay.IsVisible = true;
				audioCancel.IsVisible = true;
				audioDelete.IsVisible = mediaElementInEdition != null && mediaElements.Contains(mediaElementInEdition) && !isReadOnly;
				audioStartStopRecord.Source = iconImageSources.AudioRecording;
				audioStartStopRecord.IsVisible = !isReadOnly;
				audioSave.IsVisible = !isReadOnly;
			}
			else if (state == AudioMediaState.Playing)
			{
				audioPlay.Source = iconImageSources.AudioStop;
				audioPlay.IsVisible = true;
				audioCancel.IsVisible = true;
				audioDelete.IsVisible = false;
				audioStartStopRecord.IsVisible = false;
				audioSave.IsVisible = false;
			}

			stackImageContainer.IsVisible = false;
			stackDocumentContainer.IsVisible = false;

			if (mediaElementInEdition == null || !mediaElementInEdition.IsReadOnly)
			{
				stackAudioContainer.IsVisible = true;
			}
		}

		private void ChangeImageState(ImageMediaState state)
		{
			if (state == ImageMediaState.NewImage)
			{
				imageRotate.IsVisible = false;
				imageRotateLeft.IsVisible = false;
				imageRotateRight.IsVisible = false;
				formImage.IsVisible = false;
				imageSee.IsVisible = false;

				imageCancel.IsVisible = true;
				imageDelete.IsVisible = false;
				imageSave.IsVisible = false;
			}
			else if (state == ImageMediaState.ImageInRotation)
			{
				imageRotate.IsVisible = false;
				imageRotateLeft.IsVisible = !isReadOnly;
				imageRotateRight.IsVisible = !isReadOnly;
				formImage.IsVisible = true;
				imageSee.IsVisible = false;

				imageCancel.IsVisible = false;
				imageDelete.IsVisible = false;
				imageSave.IsVisible = !isReadOnly;
			}
			else if (state == ImageMediaState.ImageReady)
			{
				imageRotate.IsVisible = !isReadOnly;
				imageRotateLeft.IsVisible = false;
				imageRotateRight.IsVisible = false;
				formImage.IsVisible = true;
				imageSee.IsVisible = true;

				imageCancel.IsVisible = true;
#if WINDOWS
										imageDelete.IsVisible = false;
										imageSave.IsVisible = false;
#else
				imageDelete.IsVisible = mediaElementInEdition != null && mediaElements.Contains(mediaElementInEdition) && !isReadOnly;
				imageSave.IsVisible = !isReadOnly;
#endif
			}

			imageMediaState = state;
			stackImageContainer.IsVisible = true;
			stackDocumentContainer.IsVisible = false;
			stackAudioContainer.IsVisible = false;
		}

		private void ChangeDocumentState(DocumentMediaState state)
		{
			if (state == ImagesFilesSoundsPickerControl.DocumentMediaState.NewDocument)
			{
				documentPick.IsVisible = !isReadOnly;
				documentScan.IsVisible = !isReadOnly;

				documentSee.IsVisible = false;
				documentCancel.IsVisible = true;
				documentDelete.IsVisible = false;
				documentSave.IsVisible = false;
			}
			else if (state == ImagesFilesSoundsPickerControl.DocumentMediaState.DocumentReady)
			{
				documentPick.IsVisible = !isReadOnly;
				documentScan.IsVisible = !isReadOnly;
				documentSee.IsVisible = true;

				documentCancel.IsVisible = true;
				documentDelete.IsVisible = mediaElementInEdition != null && mediaElements.Contains(mediaElementInEdition) && !isReadOnly;
				documentSave.IsVisible = !isReadOnly;
			}
			stackImageContainer.IsVisible = false;
			stackDocumentContainer.IsVisible = true;
			stackAudioContainer.IsVisible = false;
		}

		#endregion

		#region Event

		private async void DeviceMediaPickerHook_PictureResult(object sender, MediaPickerEventArgs e)
		{
			if (e.Cancel)
			{
				return;
			}

			this.mediaElementInEdition = await SavePendingPicture(e.PictureBytes);
			if (e.PictureBytes != null && e.PictureBytes.Length > 0)
			{
				this.mediaElementInEdition.FileContent = e.PictureBytes;
				this.mediaElementInEdition.IsLoaded = true;
				this.mediaElementInEdition.IsFileContentModified = true;
				this.mediaElementInEdition.Rotation = e.Rotation;

				this.formImage.Rotation = this.mediaElementInEdition.Rotation;
				this.formImage.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(e.PictureBytes));
				ChangeImageState(ImageMediaState.ImageReady);
				this.stackImageContainer.IsVisible = true;
			}
		}

		private async Task<MediaElement> SavePendingPicture(byte[] content)
		{
			var fileName = "picture" + mediaPosition + ".jpg";

			IFileSystemHook fileSystemHook = DependencyService.Get<IFileSystemHook>(DependencyFetchTarget.GlobalInstance);

			if (fileSystemHook.Exists(String.Empty, fileName))
			{
				// Delete previous file
				await fileSystemHook.DeleteFileAsync(String.Empty, fileName);
			}

			if (content != null)
			{
				// Write file
				await fileSystemHook.WriteBinaryAsync(String.Empty, fileName, content);
			}

			mediaPosition++;

			return new MediaElement { FileName = fileName, TypeOfMedia = AttachmentTypeEnum.Picture };
		}
		#endregion
	}
}
