using MobileApp.Contracts.Enums;
using Xunit;

public class ReportStatusTests
{
    // The "Report Status" label of the landing page and the match lists (MR-2, MR-4).
    [Theory]
    [InlineData(ReportStatus.NotRequired, "Not Required")]
    [InlineData(ReportStatus.Unstarted, "Not started")]
    [InlineData(ReportStatus.Started, "In Progress")]
    [InlineData(ReportStatus.Overdue, "Incomplete & Overdue")]
    [InlineData(ReportStatus.Complete, "Completed")]
    [InlineData((ReportStatus)99, "")]
    public void ToFriendlyString_GivesTheLabelShown(ReportStatus status, string label)
    {
        Assert.Equal(label, status.ToFriendlyString());
    }
}
