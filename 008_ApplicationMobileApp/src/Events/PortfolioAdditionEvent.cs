/*
 * Prism event carrying a PortfolioDTO to its subscribers.
 */
using Application.MobileApp.DTOs;
using Prism.Events;

namespace Application.MobileApp.Events
{
    public class PortfolioAdditionEvent : PubSubEvent<PortfolioDTO>
    {

    }
}
