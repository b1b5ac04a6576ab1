/*
 * Settings for the mobile HTTP client: target URL, timeout, HTTPS requirement, optional
 * certificate pinning against AllowedCertificates, serializer and request culture.
 */
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using QuaroNo.Serialization;

namespace DrameLix.Communication.Http;

public class MobileHttpConfig
{
    public Uri Url { get; set; }
    public int Timeout { get; set; }
    public bool RequireHttps { get; set; }
    public bool EnableCertificatePinning { get; set; }
    public IEnumerable<X509Certificate2> AllowedCertificates { get; set; }
    public ISerializationProvider SerializationProvider { get; set; }
    public CultureInfo CultureInfo { get; set; }
}
