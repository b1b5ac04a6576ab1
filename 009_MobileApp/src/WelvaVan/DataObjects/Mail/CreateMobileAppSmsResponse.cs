/*
 * Reply with only the inherited warning and error lists.
 */
namespace WelvaVan.DataObjects.Mail
{
    public class CreateMobileAppSmsResponse : ResponseBase
    {
        public CreateMobileAppSmsResponse()
        {
        }
    }
}
