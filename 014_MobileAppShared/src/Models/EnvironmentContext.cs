/*
 * Singleton implementation of the API client's IEnvironmentContext. Every value is read from
 * Settings, or from AuditHelper for the installation id, at the moment it is requested, so the
 * class holds no state and changes to Settings show on the next read.
 */
using MobileApp.Shared.Helpers;
using CYVETO.Api.ApiClient;
using Xamarin.Forms;

namespace MobileApp.Shared.Models
{
    public class EnvironmentContext : IEnvironmentContext
    {
        // === Static Members

        static readonly EnvironmentContext envContext = new EnvironmentContext();
        public static EnvironmentContext Current
        {
            get{ return envContext; }
        }

        // === Public Members

        public string ApiUriBase { get => Settings.Api.UriBase; }
        public string ApiTimeout { get => Settings.Api.ApiTimeout; }

        public string CompanyName { get => Settings.CompanyName; }

        public string InstallationId { get => AuditHelper.GetInstallationId(); }

        public bool IsCYVETO { get => Settings.IsCYVETO; }
        public bool IsCAM { get => Settings.IsCAM; }
        public bool IsIOS { get => Settings.IsIOS; }
        public bool IsAndroid { get => Settings.IsAndroid; }
    }
}
