namespace MobileApp.Model.CashTrackingModel
{
}
