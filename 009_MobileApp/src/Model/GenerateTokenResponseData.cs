/*
 * Wraps a single token string. The setter stores null as string.Empty, and the field starts empty,
 * so Token is never null; an empty Token may mean either unset or sent as null.
 */
namespace MobileApp.Model
{
    public class GenerateTokenResponseData
    {
        #region Properties

        public string Token
        {
            get { return _Token; }

            set 
            {
                if (value == null)
                {
                    _Token = string.Empty;
                    return;
                }

                _Token = value; 
            }
        }

        #endregion

        #region Local Variables

        private string _Token = string.Empty;

        #endregion
    }
}
