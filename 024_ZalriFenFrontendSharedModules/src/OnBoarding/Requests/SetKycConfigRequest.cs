using QuaroNo.Request;
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests
{
    /// <summary>
    /// Ids refer to entries from GetKycConfigResponse; which ones are needed follows the flags on
    /// the chosen OccupationModel.
    /// </summary>
    public class SetKycConfigRequest : RequestBase
    {
        public string HashedIdOccupation { get; set; }

        /// <summary>
        /// Needed when the chosen occupation has IsSectorRequired set.
        /// </summary>
        public string HashedIdSector { get; set; }

        /// <summary>
        /// Needed when the chosen occupation has IsFreeProfessionRequired set.
        /// </summary>
        public string HashedIdFreeProfession { get; set; }

        //Mandatory if HashedIdOccupation needs it
        public string CompanyNumber { get; set; }

        //Mandatory if HashedIdOccupation is secondary profession
        public string CompanyNumberSecondaryProfession { get; set; }

        //Mandatory if HashedIdOccupation is secondary profession
        public string HashedIdSectorSecondaryProfession { get; set; }

        /// <summary>
        /// Several income sources may be chosen, but only one income scope.
        /// </summary>
        public List<string> HashedIdsIncomeSources { get; set; }

        public string HashedIdIncomeScope { get; set; }


        public List<string> HashedIdsExpectedActivities { get; set; }
    }
}
