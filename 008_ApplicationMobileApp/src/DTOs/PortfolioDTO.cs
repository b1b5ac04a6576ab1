/*
 * Portfolio folder model that holds its projects, stored with SQLite-Net Extensions as a
 * one-to-many relation whose operations cascade to ProjectDTO rows. The response constructor
 * builds one ProjectDTO per project, then sets the display Count from the project total.
 */
using Application.Shared.PortfolioResponses;
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;
using Application.Shared.ProjectResponses;

namespace Application.MobileApp.DTOs
{
    public class PortfolioDTO : FolderDTO
    {
        private List<ProjectDTO> _projects;

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<ProjectDTO> Projects
        {
            get => _projects;
            set
            {
                if (_projects != value)
                {
                    _projects = value;
                    RaisePropertyChanged(nameof(Projects));
                }
            }
        }

        public PortfolioDTO()
        {
        }

        /// <summary>
        /// Id and Name come from the base constructor, which runs first, so GenerateProjectsDTO can
        /// pass them to each project.
        /// </summary>
        public PortfolioDTO(GetPortfolioResponse portfolio) : base(portfolio.Creator, portfolio.Id, portfolio.Name)
        {
            IsVisible = true;
            IsOptionsButtonVisible = true;
            Projects = GenerateProjectsDTO(portfolio.Projects);
            RefreshCount();
        }

        /// <summary>
        /// Requires Projects to be non-null. Counts above 99 show as "+99": 150 projects give
        /// "+99", and 99 give "99".
        /// </summary>
        public void RefreshCount()
        {
            var projectsCount = _projects.Count;
            Count = projectsCount > 99 ? "+99" : projectsCount.ToString();
        }

        private List<ProjectDTO> GenerateProjectsDTO(IReadOnlyCollection<GetProjectResponse> projects)
        {
            var projectsDTO = new List<ProjectDTO>();

            foreach (var project in projects)
            {
                var projectDTO = new ProjectDTO(project, Id, Name);
                projectsDTO.Add(projectDTO);
            }
            return projectsDTO;
        }

        private bool _isOptionsButtonVisible;
        public bool IsOptionsButtonVisible { get => _isOptionsButtonVisible; set { if (_isOptionsButtonVisible != value) { _isOptionsButtonVisible = value; RaisePropertyChanged(nameof(IsOptionsButtonVisible)); } } }
    }
}
