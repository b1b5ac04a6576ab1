/*
 * Sets up the REST client for this API. Each instance takes its base address and timeout from the
 * environment context, then adds company, installation, bearer-token and correlation-id default
 * headers to its HttpClient. Instances built with a session send the token and correlation id,
 * while the static anonymous instance sends neither. Failures with status 404, 408 or 504 are
 * timestamped in a static field that all instances share.
 */
using CYVETO.Api.ApiClient.Helpers;
using CYVETO.Api.PublicInterface.Exceptions;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace CYVETO.Api.ApiClient
{
  public class ApiClient : RestClient
  {
    const string ApiBaseUri = "apiBaseUri";
    const string Bearer = "bearer";
    static DateTime? lastRequestFailedMailSent;
    static ApiClient anonymousUseApiClient;
    IEnvironmentContext environmentContext;
    ISessionContext sessionContext;

    public ApiClient(IEnvironmentContext environment, MobileApp.Shared.Common.Logger.ILogger logger, ISessionContext session, IConnectivityCheckService connectivityCheckService)
      : base(environment.ApiUriBase, logger, connectivityCheckService)
    {
      // ApiTimeout is text, so a non-numeric value makes Convert.ToInt32 throw FormatException.
      // Setting TimeoutSecs saves the previous client timeout, and a later read of TimeoutSecs
      // puts it back.
      var seconds = Convert.ToInt32(environment.ApiTimeout);
      this.TimeoutSecs = TimeSpan.FromSeconds(seconds);
      this.InitializeCommonHeaders(environment, session);

      environmentContext = environment;
      sessionContext = session;
    }

    public ApiClient(IEnvironmentContext environment, MobileApp.Shared.Common.Logger.ILogger logger, ISessionContext session, IConnectivityCheckService connectivityCheckService, int timeoutSeconds)
        : base(environment.ApiUriBase, logger, connectivityCheckService)
    {
      TimeoutSecs = TimeSpan.FromSeconds(timeoutSeconds);
      this.InitializeCommonHeaders(environment, session);

      environmentContext = environment;
      sessionContext = session;
    }

    /// <summary>
    /// The first call's environment and connectivity service make the shared instance; it has no
    /// session, so it sends no bearer token or correlation id.
    /// </summary>
    public static ApiClient GetAnonymousInstance(IEnvironmentContext environment, IConnectivityCheckService connectivityCheckService)
    {
      if (anonymousUseApiClient == null)
        anonymousUseApiClient = new ApiClient(environment, null, null, connectivityCheckService);

      return anonymousUseApiClient;
    }

    public override void RequestFailed(HttpStatusCode statusCode, string url)
    {
      if (statusCode == System.Net.HttpStatusCode.NotFound ||
          statusCode == System.Net.HttpStatusCode.RequestTimeout ||
          statusCode == System.Net.HttpStatusCode.GatewayTimeout)
      {
        // The timestamp moves at most once every 15 minutes. If it was set at minute 0, a failure
        // at minute 10 leaves it alone and one at minute 16 replaces it.
        if (lastRequestFailedMailSent == null || lastRequestFailedMailSent.Value.AddMinutes(15) < DateTime.Now)
        {
          lastRequestFailedMailSent = DateTime.Now;
        }
      }
    }

    /// <summary>
    /// Authorization is set again from the current token. The X- headers stay as they were, because
    /// they are only added when absent.
    /// </summary>
    public void RefreshHeaders()
    {
      InitializeCommonHeaders(environmentContext, sessionContext);
    }

    private void InitializeCommonHeaders(IEnvironmentContext environment, ISessionContext session)
    {
      if (!this.Headers.Contains("X-Company"))
      {
        this.Headers.Add("X-Company", environment.CompanyName);
      }

      if (!this.Headers.Contains("X-InstallationId"))
      {
        this.Headers.Add("X-InstallationId", environment.InstallationId);
      }

      if (session != null)
      {
        // A null token removes any earlier Authorization header, but a null session leaves that
        // header unchanged.
        this.Headers.Authorization = session == null || session.ApiAccessToken == null
                  ? null
                  : new AuthenticationHeaderValue(Bearer, session != null ? session.ApiAccessToken : null);

        if (!this.Headers.Contains("X-Correlation-Id"))
        {
          this.Headers.Add("X-Correlation-Id", session.SessionId);
        }
      }
    }
  }
}
