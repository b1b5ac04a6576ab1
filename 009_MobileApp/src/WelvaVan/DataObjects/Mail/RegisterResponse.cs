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

        // The session of the account registered or updated.
        [System.Runtime.Serialization.DataMember(Name = "token")]
        public string Token { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "roles")]
        public string[] Roles { get; set; }
    }
}
