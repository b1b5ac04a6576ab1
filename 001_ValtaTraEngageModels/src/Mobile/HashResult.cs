/*
 * Carries an input string next to a hash, as public fields.
 */
namespace ValtaTra.Engage.Models.Mobile
{
    public class HashResult : BaseModel
    {
        public string Input;
        public string Hash;
        public HashResult() { }
    }
}
