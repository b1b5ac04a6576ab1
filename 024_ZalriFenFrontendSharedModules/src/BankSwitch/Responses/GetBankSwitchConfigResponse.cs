/*
 * Says whether bank switching is enabled for the user and bounds the preferred switch date with a
 * minimum, a maximum and a list of enabled dates.
 */
using System;
using System.Collections.Generic;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Responses
{
    public class GetBankSwitchConfigResponse : ResponseBase<GeneralResultCode>
    {
        public bool IsBankSwitchEnabledForUser { get; set; }

        public DateTime PreferredBankSwitchDateMin { get; set; }
        public DateTime PreferredBankSwitchDateMax { get; set; }
        public List<DateTime> PreferredBankSwitchDateEnabledDates { get; set; }
    }
}
