/*
 * One user from an installation file: identity fields, last login, a counter, status, a challenge
 * and an encrypted private key.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.Installation.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Installation.Models
{
    public class InstallationUser
    {
        public string Id { get; set; }

        public string PanNr { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public DateTime LastLogin { get; set; }

        public int AantalVerkeerdeHandtekeningen { get; set; }

        public InstallationUserStatus Status { get; set; }

        public string Challenge { get; set; }

        public string EncryptedPrivateKey { get; set; }

        /// <summary>
        /// Built on every read as first name, a space, then last name; null parts become empty, so
        /// two nulls give a single space.
        /// </summary>
        public string Name => FirstName + " " + LastName;
    }
}
