using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;

namespace MobileApp.Shared.Models.Accounts.Creation;

/// <summary>
/// The know-your-customer answers asked before an account is opened: occupation (with its sector,
/// free profession or company number when the occupation asks for them), a secondary profession,
/// the sources and scope of income and the expected activity.
/// </summary>
public class KYC
{
    public IOccupation Occupation { get; set; }

    public IOccupationSector Sector { get; set; }

    public IOccupationFreeProfession FreeProfession { get; set; }

    public string CompanyNumber { get; set; }

    public bool HasSecondaryProfession { get; set; }

    public IOccupationSector SecondaryProfessionSector { get; set; }

    public string SecondaryProfessionCompanyNumber { get; set; }

    public List<IIncomeSource> IncomeSources { get; set; } = [];

    public IIncomeScope IncomeScope { get; set; }

    public List<IExpectedActivity> ExpectedActivities { get; set; } = [];
}
