/*
 * Call result type that adds no members to those of CallBase.
 */
namespace MobileApp.Common.ApiContainer
{
    public class FileDownload : CallBase
    {
    }
}
