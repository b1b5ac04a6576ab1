/*
 * Registration data with an encrypted private key, salt and IV strings, and a public key. It also
 * holds a challenge plus device id, model and OS strings.
 */
using QuaroNo.Models;

namespace ZalriFen.Frontend.Shared.Modules.Registration.Models
{
    public class RegistrationInfoModel : ModelBase
    {
        public string EncryptedPrivateKey { get; set; }
        public string Salt { get; set; }
        public string Iv { get; set; }
        public string PublicKey { get; set; }

        public string Challenge { get; set; }
        public string DeviceId { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceOs { get; set; }
    }
}
