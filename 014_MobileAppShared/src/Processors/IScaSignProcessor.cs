using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.ScaSigning;
using MobileApp.Shared.Signers;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Processors
{
    /// <summary>
    /// Drives strong-customer-authentication signing for PKI, UCR and itsme. Each method has a
    /// Start and a Finish step, and Finish must be called with the same signType that was used to
    /// start. UCR has an extra ContinueUcrSigning step after the card is chosen, and
    /// FinishUcrSigning needs that same card because the application code comes from it.
    /// FinishPkiSigning records whether biometrics were used instead of a typed PIN. The signing
    /// pages follow the one shared flow for every ScaSignType.
    /// </summary>
    public interface IScaSignProcessor
    {
        /// <summary>
        /// Returns with whether sca signing is enabled or not.
        /// </summary>
        public bool IsScaSigningEnabled();

        /// <summary>
        /// Returns an <see cref="IScaSigner"/> according to signtype.
        /// </summary>
        /// <param name="signType"> The <see cref="ScaSignType"/> of the process where a signer should be provided. </param>
        /// <returns> The <see cref="IScaSigner"/> the process will need. </returns>
        public IScaSigner GetSigner(ScaSignType signType);

        /// <summary>
        /// Initiates the signing for a given <see cref="ScaSignType"/>.
        /// </summary>
        /// <param name="signType"> The <see cref="ScaSignType"/> that needs to be signed. </param>
        /// <param name="signObject"> The inputData that the user gave to sign. </param>
        public Task InitiateSigning(ScaSignType signType, ISignObject signObject);

        /// <summary>
        /// Starts the signing process for PKI
        /// </summary>
        /// <param name="signType">The ScaSignType for PKI</param>
        /// <param name="authenticationModus">The modus bsed on properties of the PKI, whether it is biometricEnabled, etc...</param>
        public Task StartPkiSigning(ScaSignType signType, AuthenticationModus authenticationModus);

        /// <summary>
        /// Starts the UCR signing, starting with the selection of a card.
        /// </summary>
        /// <param name="cards"> The list of cards to be shown to the user upon card selection. </param>
        public Task StartUcrSigning(ScaSignType signType, List<CardInfoModel> cards);

        /// <summary>
        /// Continues the UCR signing process after S7(card selection).
        /// </summary>
        /// <param name="card">The selected card.</param>
        public Task ContinueUcrSigning(ScaSignType signType, CardInfoModel card);

        /// <summary>
        /// Starts the itsme signing process.
        /// </summary>
        public Task StartItsmeSigning(ScaSignType signType);

        /// <summary>
        /// Concludes the signing for the PKI.
        /// </summary>
        /// <param name="signType"> The signing type of the transaction. </param>
        /// <param name="pin"> The PIN of the logged in user. </param>
        public Task FinishPkiSigning(ScaSignType signType, string pin, bool usedBiometrics);

        /// <summary>
        /// Concludes the signing for UCR.
        /// </summary>
        /// <param name="signType"> The signing type of the transaction. </param>
        /// <param name="responseCode"> The response code of the UCR device </param>
        /// <param name="card"> The selected card model from which the application code will be extracted. </param>
        public Task FinishUcrSigning(ScaSignType signType, string responseCode, CardInfoModel card);

        /// <summary>
        /// Concludes the signing for itsme.
        /// </summary>
        /// <param name="signType">The signing type of the transaction.</param>
        /// <param name="referenceId">The reference id retreived from itsme.</param>
        public Task FinishItsmeSigning(ScaSignType signType, string referenceId);
    }
}
