/*
 * After-login response bundling the Landen and MuntLanden lists, activity timing parameters,
 * feature flags, website URLs, a profile model and a transaction block flag. Its result type is
 * GeneralResultCode.
 */
using System;
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Responses
{
    public class AfterLoginResponse : ResponseBase<GeneralResultCode>
    {
        public List<LandShared> Landen { get; set; }
        public List<MuntLandShared> MuntLanden { get; set; }
        public UserActivityCheckerParameters UserActivityCheckerParameters { get; set; }
        public FeatureFlagsModel FeatureFlags { get; set; }
        public WebsiteUrlsModel WebsiteUrls { get; set; }

        public ProfileModel ProfileModel { get; set; }
        public bool IsOnlineTransactionsBlocked { get; set; }

        /// <summary>
        /// This flag and the next two share names with FeatureFlagsModel properties. Both copies
        /// travel in one response as independent fields and can differ.
        /// </summary>
        [Obsolete("Use FeatureFlags")]
        public bool IsPaymentFilesEnabled { get; set; }

        [Obsolete("Use FeatureFlags")]
        public bool IsBankSwitchEnabled { get; set; }

        [Obsolete("Use FeatureFlags")]
        public bool IsScaItsmeEnabled { get; set; }
    }
}
