using QuaroNo.Mobile.Update;
using QuaroNo.Update;
using Xunit;

public class QuaroNoMobileTests
{
    // A version packed into Major is unpacked by digit position; -1 parts become 0.
    [Theory]
    [InlineData(312045, -1, -1, -1, "3.12.4.5")]
    [InlineData(31245, -1, -1, -1, "3.12.4.5")]
    [InlineData(3, -1, 2, -1, "3.0.2.0")]
    public void AppInfo_NormalizedVersionNumber(int major, int minor, int build, int revision, string expected)
    {
        var appInfo = new AppInfo { VersionNumber = new VersionNumber(major, minor, build, revision) };

        Assert.Equal(expected, appInfo.GetNormalizedVersionNumber().ToString());
    }
}
