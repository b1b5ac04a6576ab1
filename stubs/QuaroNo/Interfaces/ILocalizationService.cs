// Stands in for the missing QuaroNo core library: the app's source of translated texts.
namespace QuaroNo.Interfaces
{
    public interface ILocalizationService
    {
    }
}
