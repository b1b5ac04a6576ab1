/*
 * Lets a user confirm or dispute the collection of a sold item and reports the result through
 * GarmentApi's CollectionStatus call. The constructor uses the delivery date to decide whether the
 * bound listing is enabled, and shows either that date or a processing message. Both handlers send
 * the user id, sale id and owner flag. The dispute path also needs a reason and a camera photo.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Devices.Core;
using Devices.Media;
using MobileApp.BLL;
using MobileApp.Forms.MenuViews;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Forms.SaleViews
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class HandleRecieveCollection : ContentPage
	{
		private readonly ViewTransactions _parent;
		private readonly ViewProductListing _product;
		private readonly bool _isOwner;

		private bool CanReact { get; set; }

		public HandleRecieveCollection (ViewTransactions parent, ViewProductListing product, bool isOwner)
		{
			_parent = parent;
			_product = product;
			_isOwner = isOwner;
			// Enabled only once the current time passes 11:00 on the delivery day. With no
			// delivery date it stays disabled.
			_product.IsEnabled = false;
			if (product.DeliveryDate.HasValue)
			{
				DateTime today = DateTime.Now;
				var allowedDate = product.DeliveryDate.Value.Date;
				if (today > allowedDate.AddHours(11))
				{
					_product.IsEnabled = true;
				}
			}

			BindingContext = _product;

			InitializeComponent ();

			if (product.DeliveryDate.HasValue)
			{
				LabelPay.Text = $"Possible Delivery Date: {product.DeliveryDate:yyyy/MM/dd}";
			}
			else
			{
				LabelPay.Text = "Processing parcel";
			}

			// Binding the indicator to the page lets IsBusy, set in the handlers, drive its
			// spinner.
			ActivityIndicatorUpdate.BindingContext = this;
			EditorReason.Keyboard = Keyboard.Chat;
		}

		private async void BtnAllOk_OnClicked(object sender, EventArgs e)
		{
			using (var api = new GarmentApi())
			{
				IsBusy = true;
				try
				{
					RecieveCollectionStatusOutput output = await api.CollectionStatus(new RecieveCollectionStatusInput
					{
						UserId = GlobalAccess.UserAccount.UserId,
						SaleId = _product.ID,
						Comment = "",
						Success = true,
						IsOwner = _isOwner
					});
					if (output.Success)
					{
						// Refresh is awaited before popping so the parent list shows the new
						// status on return.
						await _parent.Refresh();
						await Navigation.PopAsync();
					}
				}
				catch (TaskCanceledException)
				{
				}
				catch (ConnectionException ex)
				{
					await DisplayAlert("Error", ex.Message, "Ok");
				}

				IsBusy = false;
			}
		}

		private async void BtnAllNotOk_OnClicked(object sender, EventArgs e)
		{
			if (!string.IsNullOrWhiteSpace(EditorReason.Text))
			{
				try
				{
					using (var stream = new MemoryStream())
					{
						// The photo is capped at a 400 pixel dimension, which keeps the uploaded
						// byte array small.
						MediaFile file = await GlobalAccess.Device.MediaManager.TakePhotoAsync(new CameraMediaStorageOptions {MaxPixelDimension = 400});
						await file.Source.CopyToAsync(stream);

						using (var api = new GarmentApi())
						{
							IsBusy = true;
							RecieveCollectionStatusOutput output = await api.CollectionStatus(new RecieveCollectionStatusInput
							{
								UserId = GlobalAccess.UserAccount.UserId,
								SaleId = _product.ID,
								Comment = EditorReason.Text,
								Success = false,
								Photo = stream.ToArray(),
								IsOwner = _isOwner
							});
							if (output.Success)
							{
								await _parent.Refresh();
								await Navigation.PopAsync();
							}
							IsBusy = false;
							return;
						}
					}
				}
				catch (TaskCanceledException)
				{
					return;
				}
				catch (ConnectionException ex)
				{
					IsBusy = false;
					await DisplayAlert("Error", ex.Message, "Ok");
					return;
				}
			}
			// Reached only when the reason is blank, because every other path returns first.
			await DisplayAlert("Error", "a reason is required", "Ok");

		}
	}
}
