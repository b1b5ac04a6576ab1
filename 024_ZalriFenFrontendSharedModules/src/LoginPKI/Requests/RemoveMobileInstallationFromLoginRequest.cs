/*
 * Carries string-keyed installation file bytes; unlike in ProcessInstallationFileRequest, this
 * dictionary starts null.
 */
using System.Collections.Generic;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Requests
{
    public class RemoveMobileInstallationFromLoginRequest : RequestBase
    {
        public Dictionary<string, byte[]> InstallationFiles { get; set; }
    }
}
