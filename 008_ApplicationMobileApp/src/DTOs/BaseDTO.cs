/*
 * Gives derived DTOs a string Id, marked as the SQLite primary key, and Prism property-change
 * notification through BindableBase.
 */
using Prism.Mvvm;
using SQLite;

namespace Application.MobileApp.DTOs
{
    public class BaseDTO : BindableBase
    {
        #region Constructors

        public BaseDTO()
        {
        }

        public BaseDTO(string id)
        {
            Id = id;
        }

        #endregion

        #region Properties

        [PrimaryKey]
        public string Id { get; set; }

        #endregion
    }
}
