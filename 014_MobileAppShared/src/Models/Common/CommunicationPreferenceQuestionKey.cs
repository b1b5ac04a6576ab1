/*
 * Keys with explicit values listed out of numeric order, so reordering members is harmless but
 * editing a number changes that key.
 */
namespace MobileApp.Shared.Models.Common
{
    public enum CommunicationPreferenceQuestionKey
    {
        CommunicationChannelEmail = 11,
        CommunicationChannelOnlineAndMobile = 13,
        DomainTypeDailyBanking = 5,
        DomainTypeCredit = 6,
        DomainTypeSavingAndInvesting = 7,
        DomainTypeInsurance = 8,
        DomainTypeNotProductRelated = 3,
        CustomizedInformationInfo = 2,
    }
}
