/*
 * Returns the installation file name, a time value and a message.
 */
using System;
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Session.Responses
{
    public class GetInfoInstallationFileResponse : ResponseBase<GeneralResultCode>
    {
        private DateTime? _currentTime;

        public string InstallationFileName { get; set; }
        /// <summary>
        /// Returns the stored value once one has been set; while nothing has been set, each read
        /// returns a fresh local DateTime.Now.
        /// </summary>
        public DateTime CurrentTime { get { return _currentTime != null ? _currentTime.GetValueOrDefault() : DateTime.Now; } set { _currentTime = value; } }
        public MessageModel Message { get; set; }

    }
}
