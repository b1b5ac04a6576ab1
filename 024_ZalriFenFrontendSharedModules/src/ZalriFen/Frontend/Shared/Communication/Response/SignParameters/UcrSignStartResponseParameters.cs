using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Communication.Response.SignParameters
{
    /// <summary>
    /// Parameters for UCR sign request
    /// </summary>
    public class UcrSignStartResponseParameters : SignStartResponseParametersBase
    {
        /// <summary>
        /// Ticket, display and info messages UCR
        /// </summary>
        public MobileUcrTicketDisplayModel Display { get; set; }
    }
}
