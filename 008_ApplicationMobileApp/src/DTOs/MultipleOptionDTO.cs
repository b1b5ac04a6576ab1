/*
 * Represents one entry in a multi-select list; only IsSelected raises change notification, so
 * later changes to Id, Email or Value are not pushed to bound views.
 */
using Prism.Mvvm;

namespace Application.MobileApp.DTOs
{
    public class MultipleOptionDTO : BindableBase
    {
        #region Constructors

        /// <summary>
        /// Email defaults to null for options that carry no address.
        /// </summary>
        public MultipleOptionDTO(string id, bool isSelected, string value,string email = null)
        {
            Id = id;
            IsSelected = isSelected;
            Value = value;
            Email = email;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shallow MemberwiseClone: the copy starts with the same values and PropertyChanged
        /// handlers, but later toggling its IsSelected leaves the original unchanged.
        /// </summary>
        public MultipleOptionDTO Clone() =>
            (MultipleOptionDTO) MemberwiseClone();

        #endregion

        #region Properties

        public string Id { get; set; }
        public string Email { get; set; }

        private bool _isSelected;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        public string Value { get; set; }

        #endregion
    }
}
