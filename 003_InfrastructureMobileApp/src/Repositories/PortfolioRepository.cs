/*
 * Stores PortfolioDTO records in their own SQLite table through the generic repository, taking the
 * database from the Xamarin.Forms dependency service instead of the container.
 */
using Application.MobileApp.DTOs;
using Application.MobileApp.Interfaces.Repositories;
using Infrastructure.MobileApp.Repositories;
using Xamarin.Forms;

namespace Infrastructure.MobileApp.Repositories
{
    public class PortfolioRepository : Repository<PortfolioDTO>, IPortfolioRepository
    {
        public PortfolioRepository() : base(DependencyService.Get<Application.MobileApp.Interfaces.Services.ISQLiteDB>())
        {

        }

        public void Get()
        {

        }
    }
}
