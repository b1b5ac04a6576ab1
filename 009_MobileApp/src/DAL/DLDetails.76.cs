namespace MobileApp.DAL
{
    public partial class DLDetails
    {
    }
}
