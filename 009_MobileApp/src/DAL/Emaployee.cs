/*
 * Plain record holding an integer Id and two strings, FName and MId.
 */
namespace MobileApp.DAL
{
    public partial class Emaployee
    {
        public int Id { get; set; }
        public string FName { get; set; }
        public string MId { get; set; }
    }
}
