using System;
using MobileApp;
using Plugin.Toasts;
using Xunit;

public class RuleTests
{
    // ENG-8: the usage page shows a gateway answer that is no success as a toast of the kind its
    // result code names, whatever its case.
    [Theory]
    [InlineData("WARNING", ToastNotificationType.Warning)]
    [InlineData("error", ToastNotificationType.Error)]
    [InlineData("iNFO", ToastNotificationType.Info)]
    public void ResultCode_NamesTheToastKind(string resultCode, ToastNotificationType kind)
    {
        Assert.Equal(kind, Enum.Parse<ToastNotificationType>(Utils.ToTitleCase(resultCode)));
    }
}
