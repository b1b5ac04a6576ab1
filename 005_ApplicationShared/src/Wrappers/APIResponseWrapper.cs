/*
 * Envelope for API results that carries Data or Errors, plus a code whose description becomes
 * ResponseMessage.
 */
using System.Collections.ObjectModel;
using Domain.Enums;
using Application.Shared.Extensions;

namespace Application.Shared.Wrappers
{
    public class APIResponseWrapper
    {
        public object Data { get; set; }
        public ICollection<string> Errors { get; set; }
        public APIResponseCodeType ResponseCode { get; set; }
        /// <summary>
        /// Computed on each read from ResponseCode through GetDescription, so it always matches the
        /// current code.
        /// </summary>
        public string ResponseMessage { get => ResponseCode.GetDescription(); }

        public APIResponseWrapper() : base() { }

        public APIResponseWrapper(APIResponseCodeType responseCode) => ResponseCode = responseCode;

        public APIResponseWrapper(object data, APIResponseCodeType responseCode)
        {
            Data = data;
            ResponseCode = responseCode;
        }

        /// <summary>
        /// A string argument picks this overload over the object one, so a string meant as Data
        /// ends up in Errors. Errors stays null with the other constructors.
        /// </summary>
        public APIResponseWrapper(string error, APIResponseCodeType responseCode)
        {
            Errors = new Collection<string> { error };
            ResponseCode = responseCode;
        }
    }
}
