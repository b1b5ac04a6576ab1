/*
 * Returns personalisation images as a list of raw byte arrays, with a GeneralResultCode.
 */
using System.Collections.Generic;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.Profile
{
    public class GetPersonalisationImagesResponse : ResponseBase<GeneralResultCode>
    {
        public List<byte[]> Images { get; set; }
    }
}
