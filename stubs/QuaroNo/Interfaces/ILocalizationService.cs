// Stands in for the missing QuaroNo core library: the app's source of translated texts.
namespace QuaroNo.Interfaces
{
    public interface ILocalizationService
    {
        /// <summary>
        /// The text of the key in the current culture; a key without text comes back unchanged.
        /// </summary>
        string GetString(string key);
    }
}
