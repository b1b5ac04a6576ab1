/*
 * Shows one product bound to its ViewItem, with toolbar commands to delete or edit it, tap
 * handlers on three images that upload photos, and a publish button. Each server call opens its
 * own GarmentApi in a using block, sets IsBusy while it runs, shows a ConnectionException as an
 * alert and silently ignores TaskCanceledException. IsBusy is the shared state: the photo tap
 * handler refuses to start while it is true. A photo upload stamps the item's UpdateDate and
 * refreshes the parent MyItems list, which is also handed on to the edit page.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Devices.Core;
using MobileApp.BLL;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Forms.Items
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ViewProduct : ContentPage
	{
        /// <summary>
        /// Not readonly because Refresh swaps in a newer copy of the item.
        /// </summary>
        ViewItem _item;
        readonly MyItems _parent;

		public ViewProduct (ViewItem item, MyItems parent)
		{
            _item = item;
		    _parent = parent;
		    InitializeComponent();

		    BindingContext = _item;
            // The activity indicator binds to the page itself rather than to the item, so it can
            // read page properties such as IsBusy.
            ActivityIndicator.BindingContext = this;

            ToolbarItems.Add(new ToolbarItem {Icon = "ic_delete.png", Command = new Command(Delete)});
            ToolbarItems.Add(new ToolbarItem {Text = "Edit", Icon = "ic_mode_edit.png", Command = new Command(Edit)});

            // The position numbers travel with each upload as UploadPhotoInput.Position; only
            // position 1, the front image, leads to the publish offer.
            AddGesture(ImageFront, 1);
            AddGesture(ImageBack, 2);
            AddGesture(ImageSide, 3);
        }
        async void Delete()
        {
            // Nothing happens on "No"; the page closes only when the server reports success.
            var confirm = await DisplayAlert("Alert!", "Are you sure you want to remove this item", "Yes", "No");
            if (confirm)
            {
                try
                {
                    IsBusy = true;
                    using (var context = new GarmentApi())
                    {
                        var response = await context.DeleteProduct(_item.ID);
                        if (response.IsSuccessfull)
                        {
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            await DisplayAlert("Error!", response.ErrorMessage, "Ok");
                        }
                    }
                }
                catch (TaskCanceledException)
                {
                }
                catch (ConnectionException exception)
                {
                    await DisplayAlert("Error!", exception.Message, "Ok");
                }
                IsBusy = false;
            }
        }
        async void Edit()
        {
            IsBusy = true;
            try
            {
                using (var context = new GarmentApi())
                {
                    var response = await context.GetProduct(_item.ID);
                    // Passes both this page and the parent list to the details page so they are
                    // reachable from there.
                    await Navigation.PushAsync(new ViewMyItemDetails(this, _parent, response));
                }
            }
            catch (ConnectionException exception)
            {
                await DisplayAlert("Error", exception.Message, "Ok");
            }
            catch (TaskCanceledException)
            {
            }
            IsBusy = false;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the button reflects the server state again after
            // returning from the edit page.
            ButtonPublish.IsEnabled = await CanPublish();
        }
        async Task<bool> CanPublish()
        {
            // Yields once so the rest of the check runs as a continuation instead of synchronously
            // inside the caller.
            await Task.Yield();
            try
            {
                // A published item can't be published again, so no server call is made.
                if (_item.IsPublished)
                {
                    return false;
                }
                using (var api = new GarmentApi())
                {
                    return await api.CanPublish(_item.ID);
                }
            }
            catch (TaskCanceledException)
            {
            }
            catch (ConnectionException exception)
            {
                await DisplayAlert("Error!", exception.Message, "Ok");
            }
            // Reached after either caught exception, so a failed check leaves the button disabled.
            return false;
        }

        void AddGesture(Image image, int position)
        {
            image.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // Rejects a second tap while any busy operation, not only an upload, is
                    // running.
                    if (IsBusy)
                    {
                        await DisplayAlert("Error!", "There is already an upload in progress", "Ok");
                        return;
                    }
                    // Dimmed while the user chooses; restored on Cancel or after the whole upload
                    // finishes.
                    await image.FadeTo(.5, 250);
                    try
                    {
                        MediaFile file = null;
                        // "Cancel" returns early, "Gallery" picks a photo, and any other result
                        // falls to the camera branch.
                        var option = await DisplayActionSheet("Options", "Cancel", null, "Camera", "Gallery");
                        switch (option)
                        {
                            case "Cancel":
                                await image.FadeTo(1, 250);
                                return;
                            case "Gallery":
                                // IsBusy is set only after a choice, so the Cancel path has
                                // nothing to reset.
                                IsBusy = true;

                                file = await GlobalAccess.Device.MediaManager.SelectPhotoAsync(new CameraMediaStorageOptions
                                {
                                    MaxPixelDimension = 400
                                });
                                break;
                            default:
                                IsBusy = true;

                                file = await GlobalAccess.Device.MediaManager.TakePhotoAsync(new CameraMediaStorageOptions
                                {
                                    MaxPixelDimension = 400
                                });
                                break;
                        }
                        using (var api = new GarmentApi())
                        {
                            var data = new MemoryStream();
                            await file.Source.CopyToAsync(data);
                            data.Position = 0;
                            UploadPhotoOutput uploaded;
                            // Resends the same bytes until the server accepts them; choosing
                            // Cancel breaks out with the last failed result, and the code below
                            // still runs.
                            do
                            {
                                uploaded = await api.UploadPhoto(new UploadPhotoInput
                                {
                                    Data = data.ToArray(),
                                    Id = _item.ID,
                                    Position = position
                                });
                                if (uploaded.IsSuccessFull)
                                {
                                    // The displayed URL is the photo host prefix followed by the
                                    // relative Url the server returned.
                                    image.Source = $"{GarmentApi.PhotoHost("http://www.garmentstore.example/")}{uploaded.Url}";
                                    await DisplayAlert("Alert!", "Image Uploaded Successfully", "Ok");
                                }
                                else
                                if (!await DisplayAlert("Error!", "Upload failed", "Try again", "Cancel"))
                                    break;
                            } while (!uploaded.IsSuccessFull);
                            // Offers publishing only for the front image, and only when CanPublish
                            // says the item is still unpublished and allowed.
                            if (position == 1)
                            {
                                if (await CanPublish())
                                {
                                    if (await DisplayAlert("Alert!", "Do you wish to publish this item to the store", "Yes", "No"))
                                    {
                                        // Not awaited; TryPublish manages its own IsBusy and error
                                        // alerts.
                                        TryPublish();
                                    }
                                }
                            }
                            // Marks the item changed and refreshes the parent list even when the
                            // retry loop was cancelled.
                            _item.UpdateDate = DateTime.Now;
                            _parent.Refresh();
                        }
                    }
                    catch (TaskCanceledException)
                    {
                    }
                    catch (ConnectionException exception)
                    {
                        await DisplayAlert("Error!", exception.Message, "Ok");
                    }
                    catch (InvalidOperationException exception)
                    {
                        // Shown to the user the same way as connection failures instead of
                        // escaping the handler.
                        await DisplayAlert("Error!", exception.Message, "Ok");
                    }
                    await image.FadeTo(1, 250);
                    IsBusy = false;
                })
            });
        }
        /// <summary>
        /// Shows a success alert when the server publishes, then runs CanPublish again, whose own
        /// catch blocks report any connection error.
        /// </summary>
        async void TryPublish()
        {
            IsBusy = true;
            try
            {
                using (var api = new GarmentApi())
                {
                    if (await api.Publish(_item.ID))
                    {
                        await DisplayAlert("Alert!", "Publish successfull", "Ok");
                    }
                    await CanPublish();
                }
            }
            catch (TaskCanceledException)
            {
            }
            catch (ConnectionException exception)
            {
                await DisplayAlert("Error!", exception.Message, "Ok");
            }
            IsBusy = false;
        }

        async void ButtonPublish_OnClicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Alert!", "Do you wish to publish this item to the store", "Yes", "No"))
            {
                // Disabled before publishing so repeated taps can't start a second publish.
                ButtonPublish.IsEnabled = false;
                TryPublish();
            }
        }

        public void Refresh(ViewItem item)
        {
            // Clearing the context first forces every binding to re-read, even if the same
            // ViewItem instance is passed in.
            BindingContext = null; 
            _item = item;
            BindingContext = _item;
        }
    }
}
