/*
 * Plain, non-notifying record of a folder offered for project selection: its Id, name, whether it
 * is a portfolio, and how many projects it holds.
 */
namespace Application.MobileApp.DTOs
{
    public class FolderForProjectDTO : BaseDTO
    {
        #region Constructors

        public FolderForProjectDTO(string id, bool isPortfolio, string name, int projectCount) : base(id)
        {
            IsPortfolio = isPortfolio;
            Name = name;
            ProjectCount = projectCount;
        }

        #endregion

        #region Properties

        public bool IsPortfolio { get; set; }

        public string Name { get; set; }

        public int ProjectCount { get; set; }

        #endregion
    }
}
