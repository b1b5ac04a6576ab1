using MobileApp.Shared.API.ClientAPI;
using MobileApp.Shared.Resources.Styles.Constants;
using MobileApp.Shared.Resources.Texts;
using MobileApp.Shared.ViewModels.BankSwitch;
using MobileApp.Shared.Views.Templates.PopUp.InputTemplate;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using QuaroNo.Client;
using QuaroNo.Response;
using DrameLix.Framework.Texts;
using DrameLix.Views.Template.PopUp.MessageTemplate;
using MobileApp.Shared.Constants;
using MobileApp.Shared.Data.Storage;
using CommunityToolkit.Maui.Core.Extensions;
using DrameLix.Framework.ExtensionMethods;

namespace MobileApp.Shared.Views.Phone.BankSwitch;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BankSwitchPendingRequestPage : BaseContentPage
{
}
