/*
 * Form submission result that adds no members to those of CallBase.
 */
namespace MobileApp.Common.ApiContainer
{
    public class SendFormResult : CallBase
    {
    }
}
