/*
 * Plain record describing a folder chosen for a task, with its collaborators and the Id and name
 * of the portfolio it belongs to.
 */
using System.Collections.Generic;

namespace Application.MobileApp.DTOs
{
    public class FolderForTaskDTO : BaseDTO
    {
        #region Constructors

        public FolderForTaskDTO(string id, ICollection<CollaboratorDTO> collaborators, string name, string portfolioId, string portfolioName) : base(id)
        {
            // Keeps the caller's collection reference rather than a copy, so later changes to that
            // collection show through here.
            Collaborators = collaborators;
            Name = name;
            PortfolioId = portfolioId;
            PortfolioName = portfolioName;
        }

        #endregion

        #region Properties

        public ICollection<CollaboratorDTO> Collaborators { get; set; }

        public string Name { get; set; }

        public string PortfolioName { get; set; }

        public string PortfolioId { get; set; }

        #endregion
    }
}
