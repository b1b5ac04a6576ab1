/*
 * Sends installation files as byte arrays and user image hashes, each in a string-keyed
 * dictionary.
 */
using System.Collections.Generic;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Requests
{
    public class ProcessInstallationFileRequest : RequestBase
    {
        public Dictionary<string, byte[]> InstallationFiles { get; set; }
        public Dictionary<string, string> UserImageHashes { get; set; }

        /// <summary>
        /// Creates both dictionaries empty so callers can add entries at once; adding a duplicate
        /// key throws.
        /// </summary>
        public ProcessInstallationFileRequest()
        {
            InstallationFiles = new Dictionary<string, byte[]>();
            UserImageHashes = new Dictionary<string, string>();
        }
    }
}
