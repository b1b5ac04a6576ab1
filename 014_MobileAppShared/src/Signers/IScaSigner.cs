/*
 * Declares an SCA signer that does not extend ISigner. A sign object is set and the sign config
 * can be fetched. Each of three methods, PKI, UCR with a card PAN, and itsme, pairs a Start call
 * with a Finish call taking that method's request parameters. Title and the nullable
 * SignStartResponse are read-only.
 */
using MobileApp.Shared.Models.ScaSigning;
using ZalriFen.Frontend.Shared.Communication.Request.SignParameters;
using ZalriFen.Frontend.Shared.Communication.Response;
using ZalriFen.Frontend.Shared.Communication.Response.SignParameters;

namespace MobileApp.Shared.Signers;

public interface IScaSigner
{
    public string Title { get; }
    public ScaSignStartResponseBase? SignStartResponse { get; }

    void SetSignObject(ISignObject signObject);
    Task<ScaSignGetConfigResponseBase> GetScaSignConfig();
    Task<PkiSignStartResponseParameters> StartPkiSigning();
    Task<UcrSignStartResponseParameters> StartUcrSigning(string pan);
    Task<ItsmeSignStartResponseParameters> StartItsmeSigning();
    /// <summary>
    /// Only the PKI finish takes a usedBiometrics flag.
    /// </summary>
    Task FinishPkiSigning(PkiSignFinishRequestParameters parameters, bool usedBiometrics);
    Task FinishUcrSigning(UcrSignFinishRequestParameters parameters);
    Task FinishItsmeSigning(ItsmeSignFinishRequestParameters parameters);
}
