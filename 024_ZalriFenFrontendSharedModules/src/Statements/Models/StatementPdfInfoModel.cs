namespace ZalriFen.Frontend.Shared.Modules.Statements.Models
{
    /// <summary>
    /// Aktuálny výpis vo formáte PDF vrátane doplňujúcich informácii
    /// </summary>
    public class StatementPdfInfoModel
    {
        /// <summary>
        /// PDF výpisu z účtu pre zadané číslo účtu.
        /// </summary>
        public byte[] PdfByteArray { get; set; }

        /// <summary>
        /// Pre daný účet sú výpisy dostupné.
        /// </summary>
        public bool DataAvailable { get; set; }

        /// <summary>
        /// +, Id požadovaného výpisu.
        /// </summary>
        public string StatementId { get; set; }
    }
}
