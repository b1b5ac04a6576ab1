using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Responses;

namespace MobileApp.Shared.Models.Payconiq;

/// <summary>
/// Whether the user may enrol for Payconiq: the server must offer it and the customer's KYC data
/// must be valid.
/// </summary>
public class PayconiqKycInfo : ControllerResult<GetPayconiqKycInfoResponse>
{
    public bool IsKycValid => Response?.IsKycValid ?? false;

    public bool IsPayconiqEnrollmentEnabled => Response?.IsPayconiqEnrollmentEnabled ?? false;
}
