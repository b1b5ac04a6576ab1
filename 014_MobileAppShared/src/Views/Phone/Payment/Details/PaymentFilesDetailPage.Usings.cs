using CommunityToolkit.Maui.Alerts;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Views.Phone.Common.Context;
using Plugin.StoreReview;
using System.Diagnostics.CodeAnalysis;

namespace MobileApp.Shared.Views.Phone.Payment.Details;

public partial class PaymentFilesDetailPage : BaseContentPage
{
}
