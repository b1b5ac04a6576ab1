using System;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Util;

namespace ZalriFen.Frontend.Shared.Modules.Installation.Responses
{
    /// <summary>
    /// Result of processing the installation file, with the server time.
    /// </summary>
    public class ProcessInstallationFileResponse : ResponseBase<GeneralResultCode>
    {
        private DateTime? _currentTime;

        /// <summary>
        /// Als er momenteel een installatiebestand in behandeling is, dan wordt deze bij het opstarten van de applicatie opgehaald.
        /// </summary>
        public string InstallationFileName { get; set; }

        /// <summary>
        /// When no value has been set, every read returns the local DateTime.Now, so two reads can
        /// differ.
        /// </summary>
        public DateTime CurrentTime
        {
            get { return _currentTime ?? DateTime.Now; }
            set { _currentTime = value; }
        }
    }
}
