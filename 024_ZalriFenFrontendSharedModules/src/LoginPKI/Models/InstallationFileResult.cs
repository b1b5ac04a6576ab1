/*
 * Pairs one installation file's outcome: the ILoginUser for it, its InstallationFileStatus and any
 * InstallationFileUpdate.
 */
using ZalriFen.Frontend.Shared.Modules.Installation.Enums;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public class InstallationFileResult
    {
        public ILoginUser User { get; set; }
        public InstallationFileStatus Status { get; set; }
        public InstallationFileUpdate InstallationFileUpdate { get; set; }
    }
}
