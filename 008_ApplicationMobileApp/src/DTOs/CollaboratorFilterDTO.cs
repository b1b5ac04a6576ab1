/*
 * Extends a collaborator with a border width that views can bind to, raising change notification
 * whenever the width actually changes.
 */
using Prism.Mvvm;

namespace Application.MobileApp.DTOs
{
    public class CollaboratorFilterDTO:CollaboratorDTO
    {
        #region Constructors

        public CollaboratorFilterDTO(int borderWidth, string email , string fullName, string id) : base(fullName, id)
        {
            BorderWidth = borderWidth;
        }

        #endregion

        #region Properties

        private int borderWidth;

        public int BorderWidth
        {
            get
            {
                return borderWidth;
            }

            set
            {
                // Skipping equal values keeps bound views from receiving redundant PropertyChanged
                // events.
                if (borderWidth != value)
                {
                    borderWidth = value;
                    RaisePropertyChanged(nameof(BorderWidth));
                }
            }
        }


        #endregion
    }
}
