/*
 * Holds a collaborator's display name alongside the inherited Id.
 */
namespace Application.MobileApp.DTOs
{
    public class CollaboratorDTO : BaseDTO
    {
        #region Constructors

        public CollaboratorDTO(string fullName, string id) : base(id)
        {
            FullName = fullName;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shallow copy via MemberwiseClone; the copy starts with the original's field values and
        /// also its PropertyChanged handler list.
        /// </summary>
        public CollaboratorDTO Clone() =>
            (CollaboratorDTO) MemberwiseClone();

        #endregion

        #region Properties

        public string FullName { get; set; }

        #endregion
    }
}
