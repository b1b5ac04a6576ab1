using ZalriFen.Frontend.Shared.Modules.Settings.Models;

namespace MobileApp.Shared.Models.Common;

/// <summary>
/// One yes/no answer of the communication preferences.
/// </summary>
public class PreferenceAnswer
{
    public bool Value { get; set; }
}

/// <summary>
/// How and about what the bank may contact a (new) customer; sent as the answers to the questions
/// of CommunicationPreferenceQuestionKey (the key is the question's id).
/// </summary>
public class CommunicationPreferences
{
    public PreferenceAnswer CanContactOnline { get; set; }

    public PreferenceAnswer CanContactViaEmail { get; set; }

    public bool? HasDefaultCommunication { get; set; }

    public PreferenceAnswer IsInterestedInDailyBanking { get; set; }

    public PreferenceAnswer IsInterestedInCredit { get; set; }

    public PreferenceAnswer IsInterestedInSavingsAndInvestments { get; set; }

    public PreferenceAnswer IsInterestedInInsurance { get; set; }

    public PreferenceAnswer IsInterestedInNonProductRelatedCommunication { get; set; }

    public PreferenceAnswer IsInterestedInPersonalizedInfo { get; set; }

    /// <summary>
    /// The answers given (unanswered questions are left out).
    /// </summary>
    public List<AnswerModel> ToAnswerModels()
    {
        return new (CommunicationPreferenceQuestionKey Key, PreferenceAnswer Answer)[]
            {
                (CommunicationPreferenceQuestionKey.CommunicationChannelOnlineAndMobile, CanContactOnline),
                (CommunicationPreferenceQuestionKey.CommunicationChannelEmail, CanContactViaEmail),
                (CommunicationPreferenceQuestionKey.DomainTypeDailyBanking, IsInterestedInDailyBanking),
                (CommunicationPreferenceQuestionKey.DomainTypeCredit, IsInterestedInCredit),
                (CommunicationPreferenceQuestionKey.DomainTypeSavingAndInvesting, IsInterestedInSavingsAndInvestments),
                (CommunicationPreferenceQuestionKey.DomainTypeInsurance, IsInterestedInInsurance),
                (CommunicationPreferenceQuestionKey.DomainTypeNotProductRelated, IsInterestedInNonProductRelatedCommunication),
                (CommunicationPreferenceQuestionKey.CustomizedInformationInfo, IsInterestedInPersonalizedInfo)
            }
            .Where(answer => answer.Answer != null)
            .Select(answer => new AnswerModel { QuestionId = (int)answer.Key, Value = answer.Answer.Value ? "true" : "false" })
            .ToList();
    }
}
