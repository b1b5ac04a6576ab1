/*
 * Lists the outcomes of checking an installation file; every value carries CopyTo naming
 * InstallationResult with false.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.Installation.Enums
{
    public enum InstallationFileStatus
    {
        /// <summary>
        /// Values are numbered implicitly from Unknown = 0 to LoginTempUnavailable = 6, so
        /// inserting a member shifts the numbers of all members after it.
        /// </summary>
        [CopyTo("InstallationResult", false)] Unknown,
        [CopyTo("InstallationResult", false)] Valid,
        [CopyTo("InstallationResult", false)] Invalid,
        [CopyTo("InstallationResult", false)] UnsupportedVersion,
        [CopyTo("InstallationResult", false)] DecryptError,
        [CopyTo("InstallationResult", false)] ValidAndInvisible,
        [CopyTo("InstallationResult", false)] LoginTempUnavailable

    }
}
