/*
 * Runs a feedback form that turns the user's input into an HTML email opened in the device's mail
 * composer. Three checkboxes act as a single choice of category: checking one clears the other
 * two, stores its label text in feedbackTheme and enables the message editor. The send button
 * becomes active once the message has at least 10 characters and a category is checked. The attach
 * button lets the user pick several images, which are kept in ListFiles without duplicate file
 * names and attached to the email when it is sent.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPage : ContentPage
    {
        /// <summary>
        /// Files picked across all attach presses build up here until ReInit or the clear button
        /// empties the list; BtnSend_Pressed reads it when building the email.
        /// </summary>
        List<FileResult> ListFiles = new List<FileResult>();
        /// <summary>
        /// Holds the label text of the last checked category and is used in the email subject and
        /// body; unchecking a box does not reset it.
        /// </summary>
        string feedbackTheme;
        public FeedbackPage()
        {
            InitializeComponent();
        }

        void CbFeedback_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            // Setting the other boxes to false fires their own CheckedChanged handlers, which find
            // their box unchecked and only call ActivateEditor.
            if (cbFeedback.IsChecked)
            {
                cbErr.IsChecked = false;
                cbNew.IsChecked = false;
                feedbackTheme = lblFeedback.Text;
            }
            ActivateEditor();
        }

        void CbErr_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            if (cbErr.IsChecked)
            {
                cbFeedback.IsChecked = false;
                cbNew.IsChecked = false;
                feedbackTheme = lblErr.Text;
            }
            ActivateEditor();
        }

        void CbNew_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            if (cbNew.IsChecked)
            {
                cbErr.IsChecked = false;
                cbFeedback.IsChecked = false;
                feedbackTheme = lblNew.Text;
            }
            ActivateEditor();
        }

        void ActivateEditor()
        {
            // With no category checked the editor is disabled and its placeholder is shown
            // lighter, so a message cannot be typed before a category is chosen.
            if (cbFeedback.IsChecked || cbErr.IsChecked || cbNew.IsChecked)
            {
                feedbackMessage.PlaceholderColor = Color.Gray;
                feedbackMessage.IsEnabled = true;
            }
            else
            {
                feedbackMessage.PlaceholderColor = Color.FromHex("#C0C0C0");
                feedbackMessage.IsEnabled = false;
            }
        }

        async void BtnSend_Pressed(System.Object sender, System.EventArgs e)
        {
            string version = AppInfo.VersionString;
            string build = AppInfo.BuildString;
            DisplayInfo displayInfo = DeviceDisplay.MainDisplayInfo;
            // MainDisplayInfo gives pixel sizes and a density scale on a 160 dpi baseline, so a
            // density of 3 and a 2340 by 1080 screen produce "2340 x 1080 (480dpi)".
            string myDisplay = $"{displayInfo.Height.ToString()} x {displayInfo.Width.ToString()} ({(displayInfo.Density * 160).ToString()}dpi)";
            EmailMessage message = new EmailMessage()
            {
                Subject = $"MobileApplication {feedbackTheme}",
                Body = $"Категория: {feedbackTheme}<br /><br />" +
                        $"Коментарий пользователя: <br />{feedbackMessage.Text}<br />" +
                        $"<br /><br />-------------------------------------<br />" +
                        $"Версия ПО: v{version}(сборка {build})<br />" +
                        $"Версия БД: {AppSetting.base_version.ToString()}<br />" +
                        $"<br />Данные о ситеме:<br />" +
                        $"Тип устройства: {AppSetting.idiom}<br />" +
                        $"Модель: {AppSetting.device}<br />" +
                        $"Дисплей: {myDisplay}<br />" +
                        $"Производитель: {AppSetting.manufacturer}<br />" +
                        $"ОС: {AppSetting.os}<br />" +
                        $"<br /><br />Данные о пользователе: <br />" +
                        $"Lid: {AppSetting.Get.currentUser.Login.Id.ToString()}<br />" +
                        $"Uid: {AppSetting.Get.currentUser.Id.ToString()}<br />" +
                        $"Login: {AppSetting.Get.currentUser.Login.Login}<br />" +
                        $"DepartmentId: {AppSetting.Get.currentUser.DepartmentId.ToString()}<br />",

                BodyFormat = EmailBodyFormat.Html,
                To = new List<string>() { "mobile.support@company.example", "dev.support@company.example" }
            };
            // Each picked file is attached by its FullPath; an empty list adds no attachments.
            if (ListFiles.ToArray().Count() != 0)
            {
                foreach (FileResult file in ListFiles)
                {
                    message.Attachments.Add(new EmailAttachment(file.FullPath));
                }
            }
            
            // If no composer is available or opening it fails, the exception is swallowed and the
            // page stays as it is without any message.
            try
            {
                await Email.ComposeAsync(message);
            }
            catch (Exception)
            {
                // No mail composer available or it failed to open
            }
        }
        /// <summary>
        /// Returns the single picked file, or null when picking is canceled or throws.
        /// </summary>
        private async Task<FileResult> PickFile(PickOptions options)
        {
            try
            {
                return await FilePicker.PickAsync(options);
            }
            catch (Exception)
            {
                // The user canceled or something went wrong
            }

            return null;
        }
        /// <summary>
        /// Returns the picked files, or null when picking is canceled or throws; Attach_Pressed
        /// checks for that null.
        /// </summary>
        private async Task<IEnumerable<FileResult>> PickMultipleFile(PickOptions options)
        {
            try
            {
                return await FilePicker.PickMultipleAsync(options);
            }
            catch (Exception)
            { }

            return null;
        }

        void FeedbackMessage_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // The button state is recalculated only on text edits; text of 10 or more characters
            // with no category checked leaves the button as it was.
            if (feedbackMessage.Text.Length >= 10)
            {
                if (cbErr.IsChecked || cbFeedback.IsChecked || cbNew.IsChecked)
                {
                    btnSend.IsEnabled = true;
                    btnSend.BackgroundColor = AppSetting.Get.MyColor.ColorTheme;
                    btnSend.TextColor = AppSetting.Get.MyColor.ColorFont;
                }
            }
            else
            {
                btnSend.IsEnabled = false;
                btnSend.BackgroundColor = Color.LightGray;
            }
        }

        async void Attach_Pressed(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Limits picking to PNG and JPEG images, given as MIME types on Android, a type
                // identifier on iOS and file extensions on UWP.
                var options = new PickOptions
                {
                    FileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
                        {
                            {DevicePlatform.Android, new[] {"image/png", "image/jpeg" }},
                            {DevicePlatform.iOS, new[] {"public.image" }},
                            {DevicePlatform.UWP, new[] {".jpg", ".png" } },
                        }),
                    PickerTitle = "Выбирите файл"
                };
                IEnumerable<FileResult> result = await PickMultipleFile(options);
                if (result == null)
                {
                    return;
                }
                ListFiles.AddRange(result.ToArray());
                // Groups by FileName and keeps the first entry of each group, so picking a.png in
                // two presses leaves one a.png, the one picked first.
                ListFiles = ListFiles.GroupBy(x => new { x.FileName })
                                .Select(g => g.First())
                                .ToList();
                if (ListFiles != null || ListFiles.ToArray().Count() != 0)
                {
                    // Shows how many distinct files are attached and reveals the attachment panel.
                    labelFiles.Text = "Вложено файлов: " + ListFiles.ToArray().Count();
                    myAttachStack.IsVisible = true;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Clearing the checkboxes fires their handlers, which disable the editor, and setting the
        /// text to empty fires TextChanged, which disables the send button.
        /// </summary>
        void ReInit()
        {
            cbErr.IsChecked = false;
            cbFeedback.IsChecked = false;
            cbNew.IsChecked = false;
            feedbackMessage.Text = "";
            ListFiles.Clear();
            myAttachStack.IsVisible = false;
        }
        /// <summary>
        /// Adds one row per file to myAttachStack, showing the file name next to a red icon that
        /// can be tapped to remove the row.
        /// </summary>
        void FillDataFiles(List<FileResult> listFiles)
        {
            foreach (FileResult file in listFiles)
            {
                // Column 0 stretches to fit the file name, and column 1 is a fixed 40 units wide
                // for the remove icon.
                Grid grid = new Grid()
                {
                    RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) } },
                    ColumnDefinitions = {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition {Width = new GridLength(40)}
                    },
                    Padding = 5,
                    BackgroundColor = Color.FromHex("#e9f0f5"),
                    RowSpacing = 0
                };
                grid.Children.Add(new Label() { Text = file.FileName, FontSize = 12, Margin = new Thickness(5, 0), TextColor = Color.FromHex("#adadad") }, 0, 0);
                Label btn = new Label()
                {
                    Text = "\uF00D",
                    TextColor = Color.Red,
                    FontSize = 18,
                    FontFamily = AppSetting.Get.MyFont.FontAwesome,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = new LayoutOptions(LayoutAlignment.Center, true)
                };
                TapGestureRecognizer tap = new TapGestureRecognizer();
                // After the user confirms, removes every child in the tapped label's row from this
                // grid; only the displayed row is removed, and ListFiles is not changed.
                tap.Tapped += async (s, ea) =>
                {
                    bool resultYesNo = await DisplayAlert("Подтвердите действие", $"Исключить файл {file.FileName} ?", "Да", "Отмена");
                    if (resultYesNo)
                    {
                        Label self = (Label)s;
                        int row = Grid.GetRow(self);
                        foreach (var child in grid.Children.ToList().Where(child => Grid.GetRow(child) == row))
                            grid.Children.Remove(child);
                    }
                };
                btn.GestureRecognizers.Add(tap);
                grid.Children.Add(btn, 1, 0);
                myAttachStack.Children.Add(grid);
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Logs the page visit under a fixed page identifier each time the page is shown.
            AppSetting.Get.SendLog("Страница-Обратная_связь");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes the first page on the navigation stack whose runtime type name matches the
            // string; breaking right after the removal stops the loop from continuing over a stack
            // that has just changed.
            foreach (Page pg in Navigation.NavigationStack)
            {
                if(pg.GetType().Name == "FeddbackPage")
                {
                    Navigation.RemovePage(pg);
                    break;
                }
            }
        }
        /// <summary>
        /// Empties the picked files and hides the attachment panel; the count label keeps its last
        /// text until the next attach.
        /// </summary>
        void clearButton_Clicked(System.Object sender, System.EventArgs e)
        {
            ListFiles.Clear();
            myAttachStack.IsVisible = false;
        }
    }
}
