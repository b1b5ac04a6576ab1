using System;
using Microsoft.Maui;

namespace MobileApp.Ui.Customs
{
    /// <summary>
    /// Cross platform nullable date picker interface
    /// </summary>
    public interface ICustomDatePickerNullable : IDatePicker
    {
        /// <summary>
        /// The underlaying message
        /// </summary>
        string PlaceHolder { get; set; }

        /// <summary>
        /// Blank allowed value
        /// </summary>
        DateTime? NullableDate { get; set; }

        /// <summary>
        /// Set value from picker
        /// </summary>
        public void AssignValue();

        /// <summary>
        /// Clean date
        /// </summary>
        public void CleanDate();
    }
}
