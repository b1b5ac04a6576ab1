/*
 * Request identifying a card by Pan and PanSequenceNumber and carrying a new
 * ActivationMaestroRegion with global start and end dates. Both dates are non-nullable, so when
 * unset they default to DateTime.MinValue.
 */
using System;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class ModifyActivationMaestroRegionRequest : RequestBase
    {
        public string Pan { get; set; }
        public int PanSequenceNumber { get; set; }
        public ActivationMaestroRegion ActivationMaestroRegion { get; set; }
        public DateTime ActivationMaestroGlobalStart { get; set; }
        public DateTime ActivationMaestroGlobalEnd { get; set; }
    }
}
