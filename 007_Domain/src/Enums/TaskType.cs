/*
 * Task kinds numbered by position: Assigned is 0, Personal 1 and Received 2.
 */
namespace Domain.Enums
{
    public enum TaskType
    {
        Assigned,
        Personal,
        Received
    }
}
