/*
 * Sends GET and POST requests for the communication layer through a .NET HttpClient, with optional
 * certificate pinning by public key. SetConfig must run before any request: it stores the content
 * type and trusted certificates, prepares the shared handler and builds a fresh client with base
 * address, timeout and default Accept and Accept-Language headers. When pinning is on, the
 * handler's validation callback compares the server key with the trusted list and, on a mismatch,
 * records an exception in the request's options. Each send method then throws that recorded
 * exception instead of the generic transport error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using DrameLix.Communication;
using DrameLix.Communication.Http;

namespace DrameLix.Platforms.Android.Communication;

public class AndroidHttpClient : IMobileHttpClient
{
    private HttpClient _httpClient;
    private string _contentType;

    /// <summary>
    /// Options key under which the validation callback stores the pinning error for the request it
    /// is validating, so the send methods can find it after the handshake fails.
    /// </summary>
    private static readonly HttpRequestOptionsKey<Exception> CertificatePinningExceptionKey =
        new HttpRequestOptionsKey<Exception>("CertificatePinningException");
    private List<X509Certificate2> _trustedCertificates;
    private HttpClientHandler? _httpClientHandler;

    public void SetConfig(MobileHttpConfig httpConfig, bool resetHttpClientHandler = false)
    {
        _contentType = httpConfig.SerializationProvider.ContentType;
        // A null certificate list becomes an empty one, so with pinning enabled every server key
        // that passes standard validation then fails the comparison.
        _trustedCertificates = httpConfig.AllowedCertificates?.ToList() ?? new List<X509Certificate2>();

        if (resetHttpClientHandler)
            _httpClientHandler = null;

        // The handler, and with it its pooled connections, is kept across SetConfig calls unless a
        // reset is requested or pinning is enabled on a handler that has no validation callback.
        if (_httpClientHandler is null ||
            (httpConfig.EnableCertificatePinning && _httpClientHandler.ServerCertificateCustomValidationCallback is null))
            _httpClientHandler = new HttpClientHandler()
            {
            };

        // Attached once per handler; a reused handler keeps its callback, which reads the current
        // _trustedCertificates field on each handshake.
        if (httpConfig.EnableCertificatePinning && _httpClientHandler.ServerCertificateCustomValidationCallback is null)
            _httpClientHandler.ServerCertificateCustomValidationCallback =
                ServerCertificateCustomValidationCallback;

        // A new client is built on each call but shares the handler; Timeout is in milliseconds,
        // e.g. 30000 becomes 30 seconds.
        _httpClient = new HttpClient(_httpClientHandler)
        {
            Timeout = TimeSpan.FromMilliseconds(httpConfig.Timeout),
            BaseAddress = httpConfig.Url,
        };
        _httpClient.DefaultRequestHeaders.Accept.Add(
            new MediaTypeWithQualityHeaderValue(_contentType));
        // The culture name, e.g. "de-CH", becomes the Accept-Language value.
        _httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(httpConfig.CultureInfo.Name));
    }

    public async Task<MobileHttpClientResponse> GetAsync(string requestUri, CancellationToken cancellationToken)
    {
        HttpResponseMessage response;
        var request = new HttpRequestMessage(HttpMethod.Get, requestUri);
        try
        {
            response = await _httpClient.SendAsync(request, cancellationToken);
        }
        catch (HttpRequestException) when (request.Options.TryGetValue(CertificatePinningExceptionKey, out Exception failedPinning))
        {
            // A transport error caused by the pinning callback is replaced by the recorded pinning
            // exception; other request errors pass through unchanged.
            throw failedPinning;
        }
        // The body is opened as a stream, and the HttpResponseMessage itself is passed on in
        // Content beside it.
        MobileHttpClientResponse mobileResponse = new MobileHttpClientResponse()
        {
            IsSuccessStatusCode = response.IsSuccessStatusCode,
            StatusCode = (int)response.StatusCode,
            ContentStream = await response.Content.ReadAsStreamAsync(),
            Content = response
        };

        if (!response.IsSuccessStatusCode)
        {
            response.Content?.Dispose();
        }

        // Checked again after a response arrives, so a pinning error recorded during the send is
        // still raised when SendAsync returned normally.
        if (request.Options.TryGetValue(CertificatePinningExceptionKey, out Exception pinningError))
        {
            throw pinningError;
        }

        return mobileResponse;
    }

    public async Task<MobileHttpClientResponse> PostAsync(string requestUri, Stream contentStream,
        CancellationToken cancellationToken)
    {
        HttpResponseMessage response;
        // Content-Length is taken from the stream's Length, so the body stream must be seekable;
        // the content type matches the Accept header.
        var request = new HttpRequestMessage(HttpMethod.Post, requestUri)
        {
            Content = new StreamContent(contentStream)
            {
                Headers =
                {
                    ContentType = new MediaTypeHeaderValue(_contentType),
                    ContentLength = contentStream.Length
                }
            }
        };
        try
        {
            // Error handling and response mapping below follow GetAsync step for step.
            response = await _httpClient.SendAsync(request, cancellationToken);
        }
        catch (HttpRequestException) when (request.Options.TryGetValue(CertificatePinningExceptionKey, out Exception failedPinning))
        {
            throw failedPinning;
        }

        MobileHttpClientResponse mobileResponse = new MobileHttpClientResponse()
        {
            IsSuccessStatusCode = response.IsSuccessStatusCode,
            StatusCode = (int)response.StatusCode,
            ContentStream = await response.Content.ReadAsStreamAsync(),
            Content = response
        };

        if (!response.IsSuccessStatusCode)
        {
            response.Content?.Dispose();
        }

        if (request.Options.TryGetValue(CertificatePinningExceptionKey, out Exception pinningError))
        {
            throw pinningError;
        }

        return mobileResponse;
    }

    private bool ServerCertificateCustomValidationCallback(HttpRequestMessage request, X509Certificate2 x509Certificate,
        X509Chain __, SslPolicyErrors sslPolicyErrors)
    {
        // Standard validation problems reject the connection before pinning is checked, and no
        // pinning error is recorded for them.
        if (sslPolicyErrors != SslPolicyErrors.None)
        {
            return false; // let standard certificate validation fail
        }

        if (_trustedCertificates == null)
        {
            return false; // no trusted certificates defined
        }

        if (x509Certificate == null)
        {
            return false; //returned certificate is not defined
        }

        foreach (X509Certificate2 trustedCert in _trustedCertificates)
        {
            // Certificates match when their public keys are equal, so a reissued certificate with
            // the same key still passes.
            if (trustedCert.GetPublicKeyString() == x509Certificate.GetPublicKeyString())
            {
                return true; //return that everething is okay
            }
        }

        // Recorded on the request so that the send methods can turn the failed SendAsync into this
        // WebApiClientException.
        request.Options.Set(CertificatePinningExceptionKey, new WebApiClientException(WebExceptionStatus.TrustFailure, "Certificate Pinning Error: received certificate does not match trusted certificates."));

        return false; //if not, reject the connection and report the pinning error to the caller
    }
}
