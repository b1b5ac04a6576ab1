/*
 * Outcome of handling an installation file: the file name, the user it holds, a status and a file
 * update.
 */
using ZalriFen.Frontend.Shared.Modules.Installation.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Installation.Models
{
    public class InstallationFileResult
    {
        public string FileName { get; set; }

        public InstallationUser User { get; set; }

        public InstallationFileStatus Status { get; set; }

        public InstallationFileUpdate InstallationFileUpdate { get; set; }
    }
}
