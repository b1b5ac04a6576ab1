/*
 * Wraps a role-permission reply: a Language string, Status, StatusCode and Message, and a list of
 * RolePermisionResponse entries. Only Status, StatusCode and Message are guarded; their setters
 * turn null into string.Empty over empty-initialised fields. Language and ResponseData are plain
 * auto-properties, so both may be null.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class GetRolePermisionResponse
    {
        #region Properties

        /// <summary>
        /// No null guard here, unlike the three status strings below.
        /// </summary>
        public string Language { get; set; }

        public string Status
        {
            get { return _Status; }

            set
            {
                // Null is stored as string.Empty; any other value, including "", is kept as given.
                if (value == null)
                {
                    _Status = string.Empty;
                    return;
                }

                _Status = value;
            }
        }

        public string StatusCode
        {
            get { return _StatusCode; }

            set
            {
                if (value == null)
                {
                    _StatusCode = string.Empty;
                    return;
                }

                _StatusCode = value;
            }
        }

        public string Message
        {
            get { return _Message; }

            set
            {
                if (value == null)
                {
                    _Message = string.Empty;
                    return;
                }

                _Message = value;
            }
        }

        /// <summary>
        /// Null until assigned; check before iterating.
        /// </summary>
        public List<RolePermisionResponse> ResponseData { get; set; }

        #endregion

        #region Local Variables

        private string _Status = string.Empty;

        private string _StatusCode = string.Empty;

        private string _Message = string.Empty;

        #endregion
    }
}
