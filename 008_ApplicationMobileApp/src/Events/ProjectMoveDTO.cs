/*
 * Pairs a portfolio id with a ProjectDTO as the payload of ProjectMoveEvent; both are set once by
 * the constructor.
 */
using Application.MobileApp.DTOs;

namespace Application.MobileApp.Events
{
    public class ProjectMoveDTO
    {
        public string PortfolioId { get; private set; }
        public ProjectDTO Project { get; private set; }


        public ProjectMoveDTO(string portfolioId, ProjectDTO project)
        {
            PortfolioId = portfolioId;
            Project = project;
        }
    }
}
