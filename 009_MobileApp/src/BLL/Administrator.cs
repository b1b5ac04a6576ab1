/*
 * Represents an administrator account with name, surname, email, password and an active flag.
 */
namespace MobileApp.BLL
{
    public class Administrator
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public bool IsActive { get; set; }
        public Administrator()
        {
        }

        /// <summary>
        /// Copies every property of other into the new instance; other must not be null or the
        /// first read throws NullReferenceException.
        /// </summary>
        public Administrator(Administrator other)
        {
            this.ID = other.ID;
            this.Name = other.Name;
            this.Surname = other.Surname;
            this.Email = other.Email;
            this.Password = other.Password;
            this.IsActive = other.IsActive;
        }
    }
}
