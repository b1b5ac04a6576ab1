namespace WelvaVan.DataObjects.Mail
{
    /// <summary>
    /// Carries nothing beyond the inherited warnings and errors.
    /// </summary>
    public class RegisterResponse : ResponseBase
    {
        public RegisterResponse()
        {
        }
    }
}
