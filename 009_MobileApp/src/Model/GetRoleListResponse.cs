/*
 * Envelope with a list of RoleDetail items; none of its fields have null guards, so any of them
 * may be null.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class GetRoleListResponse
    {
        public string Message { get; set; }

        public string StatusCode { get; set; }

        public string Status { get; set; }

        public List<RoleDetail> ResponseData { get; set; }
    }
}
