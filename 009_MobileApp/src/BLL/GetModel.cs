/*
 * Wraps a single numeric Id so that a long can be passed wherever a GetModel is expected.
 */
namespace MobileApp.BLL
{
    public class GetModel
    {
        public GetModel()
        { }

        public GetModel(long id)
        {
            Id = id;
        }

        public long Id { get; set; }

        /// <summary>
        /// Lets a plain long convert implicitly, e.g. GetModel m = 42 gives m.Id == 42.
        /// </summary>
        public static implicit operator GetModel(long val)
        {
            return new GetModel(val);
        }
    }
}
