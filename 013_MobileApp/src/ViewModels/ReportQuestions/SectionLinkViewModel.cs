/*
 * Turns a tap on a section link into LinkTappedEvent: the command calls LinkTapped, which passes
 * this view model and the external link field to any subscribers.
 */
using System.Threading.Tasks;
using MobileApp.Contracts.Models;
using MobileApp.ViewModels.Base;
using Xamarin.Forms;

namespace MobileApp.ViewModels.ReportQuestions
{
    public class SectionLinkViewModel : AppViewModelBase, IReportViewModel
    {
        #region Events

        public event ExternalReportLinkTappedEventHandler LinkTappedEvent;

        #endregion

        #region Fields

        private readonly IInternalReportLink _internalLink;
        private readonly IStringFieldModel _externalLink;
        private Command _linkTappedCmd;

        #endregion

        public SectionLinkViewModel(IInternalReportLink internalLink, IStringFieldModel externalLink)
        {
            _internalLink = internalLink;
            _externalLink = externalLink;
        }

        public string Title => string.Empty;

        /// <summary>
        /// Shows an empty string when there is no external link.
        /// </summary>
        public string LinkText => _externalLink?.Label ?? string.Empty;

        /// <summary>
        /// Built on first access and then reused, so bindings always get the same Command instance.
        /// </summary>
        public Command LinkTappedCommand => _linkTappedCmd ?? (_linkTappedCmd = new Command(() => LinkTapped()));

        public override Task LoadDataAsync()
        {
            return Task.CompletedTask;
        }

        private void LinkTapped()
        {
            // With no subscribers, the tap does nothing.
            LinkTappedEvent?.Invoke(this, _externalLink);
        }
    }
}
