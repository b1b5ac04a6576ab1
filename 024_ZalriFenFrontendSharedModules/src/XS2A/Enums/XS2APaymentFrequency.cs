/*
 * Lists the payment frequencies from Daily to Annual; an unset value defaults to None.
 */
namespace ZalriFen.Frontend.Shared.Modules.XS2A.Enums
{
    public enum XS2APaymentFrequency
    {
        None,
        Daily,
        Weekly,
        EveryTwoWeeks,
        Monthly,
        EveryTwoMonths,
        Quarterly,
        SemiAnnual,
        Annual,
    }


}
