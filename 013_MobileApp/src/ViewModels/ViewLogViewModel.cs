/*
 * Shows the app log as text and lets the user email it. LoadDataAsync reads the entries from
 * Logger, newest first, into LogText, and the email command uses LogText as the message body, so
 * load must run first or the mail has no body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using MobileApp.ViewModels.Base;
using Xamarin.Essentials;
using MobileApp.Services;

namespace MobileApp.ViewModels
{
    public class ViewLogViewModel : AppViewModelBase
    {
        RelayCommand _emailCommand;
        string _LogText;

        public ViewLogViewModel()
        {
        }

        /// <summary>
        /// Built on first access and then reused; RelayCommand does not await the lambda, so
        /// EmailInternal catches its own exceptions.
        /// </summary>
        public RelayCommand EmailCommand => _emailCommand ?? (_emailCommand = new RelayCommand(async () => await EmailInternal()));

        private async Task EmailInternal()
        {
            try
            {
                var message = new EmailMessage
                {
                    Subject = "Pitchside Analytics Log",
                    Body = LogText,
                    To = new List<string> { "support@company.example" },
                    Bcc = new List<string> { "developer@company.example" }
                };
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {

            }
            catch (Exception)
            {

            }

        }

        public string LogText
        {
            get => _LogText;
            // MvvmLight's Set raises PropertyChanged only when the value actually changes.
            set => Set(() => LogText, ref _LogText, value);
        }

        public override async Task LoadDataAsync()
        {
            var txt = new StringBuilder();
            var log = await Logger.GetLog();
            // Entries at 10:00 and 10:05 produce the 10:05 line first.
            foreach (var l in log.OrderByDescending(t => t.Timestamp))
            {
                txt.AppendLine($"{l.Timestamp} - {l.Message}");
            }

            LogText = txt.ToString();
        }

    }

}
