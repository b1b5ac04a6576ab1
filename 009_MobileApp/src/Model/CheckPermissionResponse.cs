using MobileApp.Model.CashTrackingModel;

namespace Model
{
}
