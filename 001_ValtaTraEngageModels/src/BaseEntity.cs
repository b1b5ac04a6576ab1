/*
 * Gives each derived entity a single long Id, which is 0 until set.
 */
namespace ValtaTra.Engage.Models
{
    public class BaseEntity
    {
        public long Id { get; set; }
    }
}
