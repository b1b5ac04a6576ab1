using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp;
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using Xunit;

// The calls every page makes through App: parameters sent as XML, the token added, the payload
// taken out of the gateway's Message.
[Collection("App")]
public class GatewayCallTests
{
    class Token : ICredentialsService
    {
        public string UserName => "ana";
        public string AuthToken => "tok-1";
        public void SaveCredentials(string username, string authToken) { }
        public void DeleteCredentials() { }
        public bool DoCredentialsExist() => true;
    }

    [Fact]
    public async Task ENG_1_AuthenticateUser_SendsLoginAsXmlAndReadsTheToken()
    {
        using var gateway = new Gateway(call => new Message
        {
            Payload = new TokenProviderResponse { Token = "t-" + call.Parameters["OSSLogin"], Claims = new TokenProviderResponse.TokenClaims { PartyId = 42 } }
        });
        App.MobileApi = App.CreateMobileApi(gateway.Url);

        var answer = await App.CallMobileApiUnauthenticatedAsync(App.MobileApi.BeginAuthenticateUser, App.MobileApi.EndAuthenticateUser,
            new Dictionary<string, string> { { "OSSLogin", "ana" }, { "Password", "a<b&c" } }) as TokenProviderResponse;

        Assert.Equal("t-ana", answer.Token);
        Assert.Equal(42, answer.Claims.PartyId);
        var call = Assert.Single(gateway.Calls);
        Assert.Equal("http://tempuri.org/IPortalGateway/AuthenticateUser", call.Action);
        Assert.Equal("<parameter name=\"OSSLogin\">ana</parameter><parameter name=\"Password\">a&lt;b&amp;c</parameter>", call.ParamsXml);
    }

    [Fact]
    public async Task AuthenticatedCall_SendsTheStoredToken_AndARefusedTokenEndsTheSession()
    {
        var accepted = true;
        using var gateway = new Gateway(call => new Message { IsAuthenticated = accepted, Payload = new BaseModel { ResultCode = "SUCCESS" } });
        App.MobileApi = App.CreateMobileApi(gateway.Url);
        App.StoreService = new Token();
        App.HasSessionExpired = false;

        var answer = await App.CallMobileApiAuthenticatedAsync(App.MobileApi.BeginGetCustFinanceDet, App.MobileApi.EndGetCustFinanceDet) as BaseModel;
        Assert.Equal("SUCCESS", answer.ResultCode);
        Assert.Equal("tok-1", gateway.Calls[0].Token);
        Assert.Equal("", gateway.Calls[0].ParamsXml);
        Assert.False(App.HasSessionExpired);

        accepted = false;
        Assert.Null(await App.CallMobileApiAuthenticatedAsync(App.MobileApi.BeginGetCustFinanceDet, App.MobileApi.EndGetCustFinanceDet));
        Assert.True(App.HasSessionExpired);
    }
}
