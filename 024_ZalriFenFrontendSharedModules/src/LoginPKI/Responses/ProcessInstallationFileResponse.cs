/*
 * Result of processing installation files: a new-registration switch and a string-keyed map of
 * InstallationFileResult.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Responses
{
    public class ProcessInstallationFileResponse : ResponseBase<GeneralResultCode>
    {
        public bool EnableNewRegistration { get; set; }
        public Dictionary<string, InstallationFileResult> InstallationFiles { get; set; }
    }
}
