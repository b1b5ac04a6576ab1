using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.Installation.Enums
{
    /// <summary>
    /// User status codes with fixed values 0 to 6; the same names and numbers appear in
    /// LoginUserStatus, so change both together.
    /// </summary>
    public enum InstallationUserStatus
    {
        /// <summary>
        /// Niet geactiveerd
        /// </summary>
        [CopyTo("InstallationResult", false)] NietGeactiveerd = 0,
        /// <summary>
        /// Registratie vervallen: actief maar vraagt om aanvraag login/ paswoord
        /// </summary>
        [CopyTo("InstallationResult", false)] RegistratieVervallen = 1,
        /// <summary>
        /// Actief
        /// </summary>
        [CopyTo("InstallationResult", false)] Actief = 2,
        /// <summary>
        /// Geblokkeerd
        /// </summary>
        [CopyTo("InstallationResult", false)] Geblokeerd = 3,
        /// <summary>
        /// Verwijderd
        /// </summary>
        [CopyTo("InstallationResult", false)] Verwijderd = 4,
        /// <summary>
        /// Nieuwe/aangepaste voorwaarden moeten nog aanvaard worden
        /// </summary>
        [CopyTo("InstallationResult", false)] ConfirmationRequired = 5,
        /// <summary>
        /// Inactief has no summary, unlike the other members.
        /// </summary>
        [CopyTo("InstallationResult", false)] Inactief = 6
    }
}
