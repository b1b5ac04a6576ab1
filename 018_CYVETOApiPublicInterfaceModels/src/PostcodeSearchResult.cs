/*
 * One postcode search hit: an address string and its key.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    public class PostcodeSearchResult
    {
        public string Address { get; set; }
        public string Key { get; set; }
    }
}
