/*
 * Forwards merchant onboarding requests to a DLUserDetails held in a field, created with each
 * BLUserDetails and shared by its calls.
 */
using MobileApp.DAL;
using MobileApp.Model;
using System.Web;

namespace MobileApp.Business
{
    public class BLUserDetails
    {
        DLUserDetails dL = new DLUserDetails();

        public MerchantDetailResponse MarketingMerchantOnboarding(MerchantDetailRequest request)
        {
            MerchantDetailResponse response = new MerchantDetailResponse();
            return dL.MarketingMerchantOnboarding(request);
        }
    }
}
