// Stands in for CommunityToolkit.Maui.Core's extensions: the app imports this namespace and calls nothing of it.
namespace CommunityToolkit.Maui.Core.Extensions
{
    public static class ColorConversionExtensions
    {
    }
}
