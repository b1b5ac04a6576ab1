/*
 * Shows an editable file name and folder path in a popup; pressing OK passes the edited text to
 * the OnDialogClosed handler as a DialogResult, sends a "DownloadPopUpData" message, and then
 * closes the popup.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileSavePopUp : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// The handler must be attached before OK is pressed; if none is attached, no result is
        /// delivered.
        /// </summary>
        public EventHandler<DialogResult> OnDialogClosed;

        public FileSavePopUp(string fileName, string folderPath)
        {
            InitializeComponent();

            fileNameEntry.Text = fileName;
            folderPathEntry.Text = folderPath;
        }

        private void btnOK_Clicked(object sender, EventArgs e)
        {
            try
            {
                OnDialogClosed?.Invoke(this,
                    new DialogResult
                    {
                        NewFileName = fileNameEntry.Text,
                        NewFolderPath = folderPathEntry.Text
                    });

                // The message carries no data, so listeners must get the names from the
                // DialogResult.
                MessagingCenter.Send(this, "DownloadPopUpData");
  
                Application.Current.MainPage.Navigation.PopPopupAsync();
            }
            catch (Exception)
            {

            }
        }
    }

    public class DialogResult
    {
        public string NewFileName
        { get; set; }
        public string NewFolderPath
        { get; set; }
    }
}
