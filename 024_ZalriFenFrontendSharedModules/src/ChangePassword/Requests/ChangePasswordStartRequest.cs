using System;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.ChangePassword.Requests {

    /// <summary>
    /// First password change step; InstallationFileInfo is required, so a null value fails data
    /// annotation validation.
    /// </summary>
    public class ChangePasswordStartRequest : RequestBase {
        
        /// <summary>
        /// Installation file info (file name and content)
        /// </summary>
        [Required]
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }
    }
}
