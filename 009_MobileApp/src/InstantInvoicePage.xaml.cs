/*
 * Lets the user attach a meter photo, taken with the camera or picked from the gallery, and submit
 * it with a typed meter reading to the mobile API. The photo handlers set the shared filename and
 * call LoadImageThumbnail, which stores the photo path in filepath and shows a resized preview.
 * SendMeterRead later reads that path back from disk, resizes it again and sends it as base64
 * along with the company code and party id. A photo must therefore be loaded before submitting.
 * Each operation is guarded by ViewModel.IsBusy, which also drives the activity indicator.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp.Resx;
using Plugin.Media;
using Plugin.Permissions.Abstractions;
using MobileApp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace MobileApp {
	public partial class InstantInvoicePage : InstantInvoicePageXaml {
		/// <summary>
		/// filepath stays null until a photo has been loaded, and SendMeterRead treats null as no
		/// image. filename is rebuilt from the tick count on every photo button click and is sent
		/// as ImageFileName.
		/// </summary>
		string filepath, filename;
		string CompanyCode = string.Empty;

		public InstantInvoicePage ()
		{
			try {
				NavigationPage.SetHasNavigationBar (this, true);
				Initialize ();
				if (App.CurrentUser != null && App.CurrentUser.CompanyCode != null) {
					// The "RENREBEX_" prefix is removed from the company code before it is sent; when
					// there is no user or code, an empty string is sent.
					CompanyCode = App.CurrentUser.CompanyCode.Replace ("RENREBEX_", "");
				}
				// Buttons are hidden when the device lacks the capability, so their handlers can
				// only fire where it is supported.
				if (!CrossMedia.Current.IsPickPhotoSupported) {
					btnPickPhoto.IsVisible = false;
				}
				if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported) {
					btnTakePhoto.IsVisible = false;
				}
				btnTakePhoto.Clicked += async (sender, args) => {
					//Create Unique File Name
					string name = (DateTime.UtcNow.Ticks).ToString ();
					// Ticks count 100-nanosecond intervals, so the name is a long number with
					// ".jpg" appended.
					filename = name + ".jpg";
					GC.Collect ();
					//Check Photo Taking Permission
					var photoPermission = await Utils.CheckPermissions (Permission.Storage);
					// Any status other than Granted ends the handler without a message.
					if (photoPermission == PermissionStatus.Granted) {
						var file = await CrossMedia.Current.TakePhotoAsync (new Plugin.Media.Abstractions.StoreCameraMediaOptions {
							Directory = Constants.AppName,
							Name = filename,
							PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium
						});

						// A null file leaves the previous thumbnail and filepath as they were.
						if (file == null)
							return;
						await LoadImageThumbnail (file);
					}
				};
				btnPickPhoto.Clicked += async (sender, args) => {
					string name = (DateTime.UtcNow.Ticks).ToString ();
					filename = name + ".jpg";
					GC.Collect ();
					var photoPermission = await Utils.CheckPermissions (Permission.Storage);
					if (photoPermission == PermissionStatus.Granted) {
						var file = await CrossMedia.Current.PickPhotoAsync (null);
						if (file != null) {
							// The picked file's own path becomes filepath, while filename keeps
							// the tick-based name built above.
							await LoadImageThumbnail (file);
						}
					}
				};
				// Wired here, once, after InitializeComponent has created btnSubmit.
				btnSubmit.Clicked += SendMeterRead;

			} catch (Exception ex) {
				Utils.LogError (ex, this.GetType ().Name, "Error in InstantInvoicePage InstantInvoicePage");
			}
		}

		/// <summary>
		/// Returns at once if another operation holds IsBusy, so a photo arriving then is not shown
		/// and filepath is not updated. filepath is set before resizing, so it keeps the new path
		/// even if the resize throws.
		/// </summary>
		protected async Task LoadImageThumbnail (Plugin.Media.Abstractions.MediaFile file)
		{
			try {
				GC.Collect ();
				if (ViewModel.IsBusy)
					return;
				ViewModel.IsBusy = true;
				ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
				layoutActivityIndicator.IsVisible = true;
				await layoutActivityIndicator.ScaleTo (1, Constants.AnimationSpeed, Easing.CubicIn);
				filepath = file.Path;

				var imageBytes = DependencyService.Get<IMediaService> ().ResizeImage (ValtaTra.Engage.Portable.Utilities.GetBytesFromStream (file.GetStream ()));
				// The factory makes a new MemoryStream over the same bytes on each call, so the
				// image can be read more than once.
				image.Source = ImageSource.FromStream (() => new System.IO.MemoryStream (imageBytes));
				file.Dispose ();
				GC.Collect ();
				await layoutActivityIndicator.ScaleTo (0, Constants.AnimationSpeed, Easing.CubicOut);
				layoutActivityIndicator.IsVisible = false;
				ViewModel.IsBusy = false;
			} catch (Exception ex) {
				Utils.LogError (ex, this.GetType ().Name, " Error in LoadImageThumbnail");
				await layoutActivityIndicator.ScaleTo (0, Constants.AnimationSpeed, Easing.CubicOut);
				ViewModel.IsBusy = false;
				layoutActivityIndicator.IsVisible = false;
			}
		}

		/// <summary>
		/// Runs inside the constructor before any control is used, because InitializeComponent
		/// creates the buttons and image the constructor wires up.
		/// </summary>
		protected override void Initialize ()
		{
			InitializeComponent ();
			AddToolbarItems (null);
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
		}

		/// <summary>
		/// Only runs its body when App.ExecuteIfConnected allows it. The finally block also runs
		/// after the early busy return, so it always hides the indicator, clears IsBusy and focuses
		/// the usage entry.
		/// </summary>
		protected override async void OnLoaded ()
		{
			base.OnLoaded ();
			await App.ExecuteIfConnected (async () => {
				try {
					if (ViewModel.IsBusy)
						return;
					ViewModel.IsBusy = true;

					ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
					layoutActivityIndicator.IsVisible = true;
					await layoutActivityIndicator.ScaleTo (1, Constants.AnimationSpeed, Easing.CubicIn);
				} catch (Exception ex) {
					Utils.LogError (ex, this.GetType ().Name, "Error in InstantInvoicePage OnLoaded");
				} finally {
					await layoutActivityIndicator.ScaleTo (0, Constants.AnimationSpeed, Easing.CubicOut);
					layoutActivityIndicator.IsVisible = false;
					ViewModel.IsBusy = false;
					entryMeterUsage.Focus ();
				}
			});
		}

		/// <summary>
		/// The busy check sits outside the try, so an early return skips the finally and leaves the
		/// other operation's state alone. Outcomes are recorded in flags, and the toasts are shown
		/// after the finally has hidden the indicator.
		/// </summary>
		protected async void SendMeterRead (object sender, EventArgs e)
		{
			Dictionary<string, string> paramsDictionary;
			await App.ExecuteIfConnected (async () => {
				bool showError = false;
				bool showTimeout = false;
				bool noImage = false;
				if (ViewModel.IsBusy)
					return;
				try {
					btnSubmit.IsEnabled = false;
					ViewModel.IsBusy = true;

					ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
					layoutActivityIndicator.IsVisible = true;
					await layoutActivityIndicator.ScaleTo (1, Constants.AnimationSpeed, Easing.CubicIn);
					// With no photo, no API call is made and only the uploadMeterRead toast
					// appears.
					if (filepath == null) {
						noImage = true;
					} else {
						// The image is read from disk and resized again rather than reusing the
						// preview bytes.
						var file = DependencyService.Get<IFile> ().ReadFileStream (filepath);
						var imageBytes = DependencyService.Get<IMediaService> ().ResizeImage (file);
						// PartyID is null when there is no current user, and the usage text is
						// sent as entered.
						paramsDictionary = new Dictionary<string, string> {
							{ "MeterReadAmount", entryMeterUsage.Text }, { "ImageFileName", filename }, { "ImageFile", Convert.ToBase64String (imageBytes) },
							{ "CompanyCode", CompanyCode },
							{ "PartyID", App.CurrentUser?.PartyId.ToString () }
						};

						var result = await App.CallMobileApiAuthenticatedAsync<ValtaTra.Engage.Models.Mobile.Message> (App.MobileApi.BeginValidateInstantInvoiceMeterRead, App.MobileApi.EndValidateInstantInvoiceMeterRead, paramsDictionary);

						// A null result, or one that is not a BaseModel, gives null here and leads
						// to the generic error toast.
						var parsedResult = result as ValtaTra.Engage.Models.BaseModel;

						// A success toast lasts twice the normal time, then a RootPage opened on
						// the dashboard is pushed modally.
						if (parsedResult?.ResultCode == "SUCCESS") {
							await layoutActivityIndicator.ScaleTo (0, Constants.AnimationSpeed, Easing.CubicOut);
							layoutActivityIndicator.IsVisible = false;
							Utils.ShowToast (Plugin.Toasts.ToastNotificationType.Success, parsedResult.ResultMessage, Constants.ToastTimeSpan * 2, AppResources.SuccessText);

							await Navigation.PushModalAsync (new RootPage (MenuType.Dashboard));
						} else {
							if (parsedResult != null) {
								if (!string.IsNullOrEmpty (parsedResult.ResultMessage)) {
									Utils.ShowToast (Plugin.Toasts.ToastNotificationType.Error, parsedResult.ResultMessage, Constants.ToastTimeSpan, AppResources.ErrorText);
								} else {
									Utils.ShowToast (Plugin.Toasts.ToastNotificationType.Error, parsedResult.ResultMessage, Constants.ToastTimeSpan, AppResources.ErrorText);
								}
							} else {
								showError = true;
							}
						}
					}
				} catch (Exception ex) {
					// A timeout gets an info-style requestProcessing toast instead of the generic
					// error toast.
					if (ex is TimeoutException) {
						showError = false;
						showTimeout = true;
						Utils.LogError (ex, this.GetType ().Name, "Error in TimeoutException InstantInvoicePage SendMeterRead " + App.CurrentUser?.PartyCode);
					} else {
						showError = true;
						Utils.LogError (ex, this.GetType ().Name, "Error in InstantInvoicePage SendMeterRead " + App.CurrentUser?.PartyCode);
					}
				} finally {
					// This runs on every path after the busy check, so IsBusy is cleared and the
					// submit button re-enabled.
					await layoutActivityIndicator.ScaleTo (0, Constants.AnimationSpeed, Easing.CubicOut);
					layoutActivityIndicator.IsVisible = false;
					ViewModel.IsBusy = false;
					btnSubmit.IsEnabled = true;
				}
				if (noImage) {
					Utils.ShowToast (Plugin.Toasts.ToastNotificationType.Error, AppResources.uploadMeterRead, Constants.ToastTimeSpan, AppResources.ErrorText);
				}
				if (showError) {
					Utils.ShowToast (Plugin.Toasts.ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
				}
				if (showTimeout) {
					Utils.ShowToast (Plugin.Toasts.ToastNotificationType.Error, AppResources.requestProcessing, Constants.ToastTimeSpan * 2, AppResources.InfoText);
				}
			});
		}

		/// <summary>
		/// Returning true stops the default back navigation. Instead, the grandparent, cast to
		/// RootPage, switches to the dashboard on the main thread.
		/// </summary>
		protected override bool OnBackButtonPressed ()
		{
			Device.BeginInvokeOnMainThread (() => {
				((RootPage)Parent.Parent).NavigateTo (MenuType.Dashboard);
			});
			return true;
		}

	}
}
