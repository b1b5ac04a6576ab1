/*
 * Lists every option a KYC form draws on: occupations, sectors, free professions, income sources
 * and scopes, and expected activities, all typed by interface.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses
{
    public class GetKycConfigResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Items may be OccupationGroupModel nodes that hold nested occupations, so callers walk
        /// the tree to reach the selectable leaves.
        /// </summary>
        public List<IOccupation> Occupations { get; set; }
        public List<IOccupationSector> Sectors { get; set; }
        public List<IOccupationFreeProfession> FreeProfessions { get; set; }
        public List<IIncomeSource> IncomeSources { get; set; }
        public List<IIncomeScope> IncomeScopes { get; set; }
        public List<IExpectedActivity> ExpectedActivities { get; set; }
    }
}
