/*
 * Two simple key-and-label pairs for repetition pickers: a generic one with a checked flag, and
 * one keyed by the TaskRecurrence enum. Neither raises change notification.
 */
using Domain.Enums;

namespace Application.MobileApp.DTOs
{
    public class RepetitionOptionListsDTO<T>
    {
        #region Constructors

        public RepetitionOptionListsDTO()
        {
        }

        /// <summary>
        /// IsChecked starts false here; the three-argument overload sets it explicitly.
        /// </summary>
        public RepetitionOptionListsDTO(T key, string value)
        {
            Key = key;
            Value = value;
            IsChecked = false;
        }

        public RepetitionOptionListsDTO(T key, string value,bool isChecked)
        {
            Key = key;
            Value = value;
            IsChecked = isChecked;
        }

        #endregion

        #region Properties

        public T Key { get; set; }

        public string Value { get; set; }

        public bool IsChecked { get; set; }

        #endregion
    }

    /// <summary>
    /// Like the generic type with the key fixed to TaskRecurrence, but without the checked flag.
    /// </summary>
    public class TaskRecurrenceDTO
    {
        #region Constructors
        public TaskRecurrenceDTO()
        {

        }

        public TaskRecurrenceDTO(TaskRecurrence key, string value)
        {
            Key = key;
            Value = value;
        }
        #endregion

        #region Properties
        public TaskRecurrence Key { get; set; }

        public string Value { get; set; }
        #endregion
    }
}
