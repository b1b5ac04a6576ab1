/*
 * Lists startup message modes; only Default carries CopyTo naming StartupMessageOptions.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public enum StartupMessageMode
    {
        [CopyTo("StartupMessageOptions")] Default,
        ForceOnce,
        ForceAlways
    }
}
