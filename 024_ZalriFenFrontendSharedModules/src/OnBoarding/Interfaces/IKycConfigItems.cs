namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces
{
    /// <summary>
    /// Choices of the KYC questions (GetKycConfigResponse). An entry is an item or a group holding
    /// nested items (OccupationGroupModel, OccupationSectorGroupModel).
    /// </summary>
    public interface IOccupation
    {
    }

    public interface IOccupationSector
    {
    }

    public interface IOccupationFreeProfession
    {
    }

    public interface IIncomeSource
    {
    }

    public interface IIncomeScope
    {
    }

    public interface IExpectedActivity
    {
    }
}
