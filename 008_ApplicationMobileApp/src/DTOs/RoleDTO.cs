/*
 * A named role; its Id comes from the base type.
 */
namespace Application.MobileApp.DTOs
{
    public class RoleDTO : BaseDTO
    {
        public string Name { get; set; }
    }
}
