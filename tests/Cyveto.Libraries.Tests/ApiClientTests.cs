/*
 * Checks ApiClient against LocalApi, a local HTTP server whose status, body and delay each test
 * sets and whose recorded requests it then reads back. Each test builds a client through Client,
 * makes one or a few calls, and asserts on both sides: the parsed result or thrown exception, and
 * the URL, method, headers and body the server saw. The failure tests fix which exception type
 * each fault surfaces as: an API error body, another HTTP error, a timeout, a reply that is not
 * JSON, or no connectivity.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CYVETO.Api.ApiClient;
using CYVETO.Api.ApiClient.Extensions;
using CYVETO.Api.PublicInterface.Exceptions;
using CYVETO.Api.PublicInterface.Interfaces;
using CYVETO.Api.PublicInterface.Models;
using CYVETO.Api.PublicInterface.Models.Enums;
using Xunit;

namespace Cyveto.Libraries.Tests
{
    public class ApiClientTests
    {
        /// <summary>
        /// A session or connectivity left null is replaced with a default one, so only the test
        /// that needs a particular one passes it; the second constructor argument is always null
        /// here.
        /// </summary>
        static ApiClient Client(LocalApi api, TestSession session = null, TestConnectivity connectivity = null) =>
            new ApiClient(new TestEnvironment { ApiUriBase = api.BaseUri }, null, session ?? new TestSession(), connectivity ?? new TestConnectivity());

        [Fact]
        public async Task Get_ReadsTheBody_AndSendsTheCommonHeaders()
        {
            // The one schedule's amount due is negative (-12.5), and the test expects that to make
            // the active schedule count as in credit.
            using var api = new LocalApi { Body = "{\"ReferenceNumber\":\"12345678\",\"Schedules\":[{\"Id\":5,\"TotalAmountDue\":-12.5}]}" };

            var details = await Client(api).Get<CustomerDetails>("api/v1/MyAccount/CustomerDetails?responseContent=Extended");

            Assert.Equal("12345678", details.ReferenceNumber);
            Assert.True(details.ActiveSchedule.IsInCredit);
            var request = Assert.Single(api.Requests);
            Assert.Equal("/api/v1/MyAccount/CustomerDetails?responseContent=Extended", request.Url);
            Assert.Equal("application/json", request.Headers["Accept"]);
            Assert.Equal("CYVETO", request.Headers["X-Company"]);
            Assert.Equal("install-1", request.Headers["X-InstallationId"]);
            Assert.Equal("session-1", request.Headers["X-Correlation-Id"]);
            Assert.Equal("bearer token-1", request.Headers["Authorization"]);
        }

        [Fact]
        public async Task Post_SendsTheRequestAsJson_AndReadsTheReply()
        {
            // The reply carries the enum as its number, so the client has to map the integer back
            // to MeterReadResponseCode.
            using var api = new LocalApi { Body = "{\"IsSuccess\":false,\"Code\":" + (int)MeterReadResponseCode.RejectedLower + "}" };

            var response = await Client(api).Post<MeterReadResponse, MeterReadRequest>("api/v1/MyAccount/MeterRead",
                new MeterReadRequest { SerialNumber = "M1", MeterRead = 120, ScheduleId = 5, ValidationMode = ValidationMode.Live });

            Assert.Equal(MeterReadResponseCode.RejectedLower, response.Code);
            var request = Assert.Single(api.Requests);
            Assert.Equal("POST", request.Method);
            // The substring only matches if the three properties are written in this order, next
            // to each other, without spaces.
            Assert.Contains("\"SerialNumber\":\"M1\",\"MeterRead\":120,\"ScheduleId\":5", request.Body);
        }

        [Theory]
        [InlineData("get")]
        [InlineData("post")]
        [InlineData("post<T>")]
        public async Task HttpErrorWithApiHttpErrorBody_ThrowsApiHttpErrorException(string call)
        {
            // A 400 with this JSON body has to throw ApiHttpErrorException from all three call
            // shapes, one with a leading slash; error maps to the error code, error_description to
            // ErrorMessage and the exception's Message, MessageDetail to ErrorDetail.
            using var api = new LocalApi { Status = 400, Body = "{\"error\":\"RegisterAlreadyComplete\",\"error_description\":\"You have already registered\",\"MessageDetail\":\"Token is invalid\"}" };
            var client = Client(api);

            var ex = await Assert.ThrowsAsync<ApiHttpErrorException>(() =>
                call == "get" ? client.Get<CustomerDetails>("api/v1/x") :
                call == "post" ? client.Post("/api/v1/Auth/Register", "{}") :
                client.Post<bool>("api/v1/MyAccount/TelephoneNumber", "{}"));

            Assert.Equal(ApiHttpErrorCodes.RegisterAlreadyComplete, ex.ApiHttpError.GetErrorCode());
            Assert.Equal("You have already registered", ex.ApiHttpError.ErrorMessage);
            Assert.Equal("Token is invalid", ex.ApiHttpError.ErrorDetail);
            Assert.Equal("You have already registered", ex.Message);
        }

        [Fact]
        public async Task HttpErrorWithOtherBody_ThrowsHttpRequestExceptionWithStatusAndBody()
        {
            // A body that is not the API's error JSON falls back to HttpRequestException, still
            // carrying the status, raw body and reason phrase.
            using var api = new LocalApi { Status = 503, Body = "service down" };

            var ex = await Assert.ThrowsAsync<HttpRequestException>(() => Client(api).Get<CustomerDetails>("api/v1/x"));

            Assert.Equal(HttpStatusCode.ServiceUnavailable, ex.GetStatusCode());
            Assert.Equal("service down", ex.GetResponseContent());
            Assert.Equal("Service Unavailable", ex.GetReasonPhrase());
        }

        [Fact]
        public async Task Post_ThatTimesOut_Throws_InsteadOfReturningAnEmptyReply()
        {
            using var api = new LocalApi { DelayMs = 3000 };
            // The fifth argument, 1, against the server's 3000 ms delay makes the post time out,
            // which has to surface as TaskCanceledException.
            var client = new ApiClient(new TestEnvironment { ApiUriBase = api.BaseUri }, null, new TestSession(), new TestConnectivity(), 1);

            await Assert.ThrowsAsync<TaskCanceledException>(() => client.Post("api/v1/MyAccount/BankDetails", "{}"));
        }

        [Fact]
        public async Task TypedPost_WhoseReplyIsNotJson_Throws_InsteadOfReturningDefault()
        {
            // An HTML reply to a typed post has to fail in the JSON reader rather than give back a
            // default MeterReadResponse.
            using var api = new LocalApi { Body = "<html>Service temporarily unavailable</html>" };

            await Assert.ThrowsAsync<Newtonsoft.Json.JsonReaderException>(() =>
                Client(api).Post<MeterReadResponse, MeterReadRequest>("api/v1/MyAccount/MeterRead", new MeterReadRequest { SerialNumber = "M1", MeterRead = 120 }));
        }

        [Fact]
        public async Task GetStringResponse_SendsQueryValuesWithAnAmpersandOrSpace_AsOneValue()
        {
            using var api = new LocalApi();

            await Client(api).GetStringResponse("api/v1/Info/Incidents", new Dictionary<string, string> { { "street", "Mill Lane & Bridge Street" }, { "company", "CYVETO" } });

            // The space must be sent as %20 and the ampersand as %26, so "Mill Lane & Bridge
            // Street" stays one street value instead of splitting into a second parameter.
            Assert.Equal("/api/v1/Info/Incidents?street=Mill%20Lane%20%26%20Bridge%20Street&company=CYVETO", Assert.Single(api.Requests).Url);
        }

        [Fact]
        public async Task NoConnectivity_ThrowsBeforeAnyRequestIsSent()
        {
            using var api = new LocalApi();
            // With connectivity off, all three entry points throw, and the empty request list
            // proves the check runs before anything is sent.
            var client = Client(api, connectivity: new TestConnectivity { HasConnectivity = false });

            await Assert.ThrowsAsync<NoConnectivityException>(() => client.Get<CustomerDetails>("api/v1/x"));
            await Assert.ThrowsAsync<NoConnectivityException>(() => client.Post("api/v1/Auth/RevokeToken?accessToken=t"));
            await Assert.ThrowsAsync<NoConnectivityException>(() => client.PostAsync("api/v1/x", null));

            Assert.Empty(api.Requests);
        }

        [Fact]
        public async Task RefreshHeaders_SendsTheNewToken_AndNoneAfterSignOut()
        {
            using var api = new LocalApi();
            var session = new TestSession();
            var client = Client(api, session);

            // The token is changed and RefreshHeaders called before each post: the first request
            // carries "bearer token-2", the second, after the token is cleared, no Authorization
            // header.
            session.ApiAccessToken = "token-2";
            client.RefreshHeaders();
            await client.Post("api/v1/a");
            session.ApiAccessToken = null;
            client.RefreshHeaders();
            await client.Post("api/v1/b");

            var requests = api.Requests.ToArray();
            Assert.Equal("bearer token-2", requests[0].Headers["Authorization"]);
            Assert.Null(requests[1].Headers["Authorization"]);
        }

        [Fact]
        public async Task AnonymousInstance_SendsTheCommonHeaders_WithoutAToken()
        {
            using var api = new LocalApi();

            // The anonymous instance is built without a session, yet it must still send the
            // company header.
            await ApiClient.GetAnonymousInstance(new TestEnvironment { ApiUriBase = api.BaseUri }, new TestConnectivity()).Post("api/v1/a");

            var request = Assert.Single(api.Requests);
            Assert.Equal("CYVETO", request.Headers["X-Company"]);
            Assert.Null(request.Headers["Authorization"]);
        }

        [Fact]
        public async Task Get_WithItsOwnTimeout_ReportsTimeout_AfterEarlierCalls()
        {
            using var api = new LocalApi();
            var client = Client(api);
            // The first call runs with the default timeout; only then does the server slow down
            // and the per-call timeout of 1 apply, which here surfaces as HttpRequestException
            // with the message "Timeout", unlike the constructor timeout above.
            await client.Get<CustomerDetails>("api/v1/first");
            api.DelayMs = 3000;

            var ex = await Assert.ThrowsAsync<HttpRequestException>(() => client.Get<CustomerDetails>("api/v1/Core/ServiceAvailability", 1));

            Assert.Equal("Timeout", ex.Message);
        }
    }
}
