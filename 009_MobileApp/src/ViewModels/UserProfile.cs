/*
 * Plain data holder for a user's profile: name parts, institute and department titles, a picture
 * address, and three money balances stored as doubles.
 */
namespace MobileApp.ViewModels
{
    public class UserProfile
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Patronumic { get; set; }
        public string ShortName { get; set; }

        public string InstituteTitle { get; set; }
        public string DepartmentTitle { get; set; }

        public string UserPictureUrl { get; set; }

        public double BuffetMoney { get; set; }
        public double DiningroomMoney { get; set; }
        public double AlgaMoney { get; set; }
    }
}
