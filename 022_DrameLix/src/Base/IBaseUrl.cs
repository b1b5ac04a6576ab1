/*
 * Declares the source of the platform's base URL string.
 */
namespace DrameLix.Base;

public interface IBaseUrl
{
    string Get();
}
