/*
 * Opening hour kinds; Appointment is zero, so an unset type reads as Appointment.
 */
namespace ZalriFen.Frontend.Shared.Modules.Contact.Enums
{
    public enum OpeningHourType
    {
        Appointment,
        Open,
        Closed
    }
}
