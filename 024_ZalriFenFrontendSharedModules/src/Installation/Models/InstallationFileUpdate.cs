/*
 * Pairs a file name with file contents that are held as a string rather than as bytes.
 */
namespace ZalriFen.Frontend.Shared.Modules.Installation.Models
{
    /// <summary>
    /// Recovery installation file
    /// </summary>
    public class InstallationFileUpdate
    {
        public string FileName { get; set; }

        public string Contents { get; set; }
    }
}
