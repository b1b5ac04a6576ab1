/*
 * Id and label pair for a single-choice list; both values are fixed by the constructor and cannot
 * be changed from outside.
 */
namespace Application.MobileApp.DTOs
{
    public class SingleOptionDTO
    {
        #region Constructors

        public SingleOptionDTO(string id, string value)
        {
            Id = id;
            Value = value;
        }

        #endregion

        #region Properties

        public string Id { get; private set; }

        public string Value { get; private set; }

        #endregion
    }
}
