/*
 * Response carries a single ResponseMessage for derived result types, while ValidationResponse,
 * which does not derive from it, carries any number of messages.
 */
using System.Collections.Generic;
using ValtaTra.Engage.Portable.Enums;

namespace ValtaTra.Engage.Models
{
    public class ResponseMessage
    {
        public ResponseMessageType MessageType { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
    }
    public class Response
    {
        public ResponseMessage ResponseMessage { get; set; }
    }

    public class ValidationResponse
    {
        public IEnumerable<ResponseMessage> ResponseMessages { get; set; }
    }

}
