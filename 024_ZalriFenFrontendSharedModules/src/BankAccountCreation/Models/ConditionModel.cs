namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models
{
    /// <summary>
    /// One condition document the user must see before opening an account.
    /// </summary>
    public class ConditionModel
    {
        /// <summary>
        /// Identifier used to fetch the condition document.
        /// </summary>
        public string HashedId { get; set; }

        /// <summary>
        /// De omschrijving van de conditie
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Of deze conditie verplicht is
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// Het mimetype van toepassing
        /// </summary>
        public string MimeType { get; set; }
        
        /// <summary>
        /// De filesize van het bestand
        /// </summary>
        public int FileSize { get; set; }

        /// <summary>
        /// Tracks whether the user opened the document; required conditions are expected to be read
        /// before continuing.
        /// </summary>
        public bool IsReadOrDownloaded { get; set; }
    }
}
