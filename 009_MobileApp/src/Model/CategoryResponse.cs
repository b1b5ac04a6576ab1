/*
 * Unlike the guarded responses, these strings have no null check, so Message, StatusCode and
 * Status can be null.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class CategoryResponse
    {
        public string Message { get; set; }

        public string StatusCode { get; set; }

        public string Status { get; set; }

        public List<Category> ResponseData { get; set; }
    }
}
