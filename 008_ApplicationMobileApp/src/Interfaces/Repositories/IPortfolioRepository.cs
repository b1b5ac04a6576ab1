using Application.MobileApp.DTOs;

namespace Application.MobileApp.Interfaces.Repositories
{
    /// <summary>
    /// Local store of PortfolioDTO rows.
    /// </summary>
    public interface IPortfolioRepository : IRepository<PortfolioDTO>
    {
    }
}
