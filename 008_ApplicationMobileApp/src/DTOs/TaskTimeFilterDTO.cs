/*
 * Pairs a TimeFilterType key with a display string; the parameterless constructor leaves both at
 * defaults.
 */
using Application.Platform.Enums;


namespace Application.MobileApp.DTOs
{
    public class TaskTimeFilterDTO
    {
        public TimeFilterType Key { get; set; }
        public string Value { get; set; }


        public TaskTimeFilterDTO() { }

        public TaskTimeFilterDTO(TimeFilterType key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
