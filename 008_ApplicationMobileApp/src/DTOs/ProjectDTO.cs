/*
 * Project folder model that turns a project response into bindable state: portfolio identity,
 * creator name, collaborators with roles, and a task list whose size feeds the display Count.
 * Properties marked Ignore stay out of the SQLite table, while PortfolioId is the foreign key
 * behind the ManyToOne link to PortfolioDTO. GenerateTasksDTO rebuilds Tasks; the assigned and
 * received variants append to it and differ only in the name and icon each task gets. RefreshCount
 * must be called after changes to update Count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Application.Shared.ProjectCollaboratorResponses;
using Application.Shared.ProjectResponses;
using Application.Shared.TaskResponses;
using SQLite;
using SQLiteNetExtensions.Attributes;
using Application.MobileApp.Icons;

namespace Application.MobileApp.DTOs
{
    public class ProjectDTO : FolderDTO
    {
        private int _collaboratorsCount;
        private bool _isAcceptOrRejectVisible;
        private bool _isCollaboratorIconVisible;
        private string _portfolioName;
        private ObservableCollection<TaskDTO> _tasks;
        private ObservableCollection<ProjectCollaboratorDTO> _projectCollaborators;
        private string _creatorName;

        public ProjectDTO()
        {
        }

        /// <summary>
        /// Order matters here: PortfolioId and PortfolioName are set before the tasks are built
        /// because each TaskDTO copies them, and Tasks must exist before RefreshCount reads its
        /// size.
        /// </summary>
        public ProjectDTO(GetProjectResponse project, string portfolioId, string portfolioName) : base(project.Creator, project.Id, project.Name)
        {
            IsOptionsButtonVisible = true;
            IsVisible = true;
            PortfolioId = portfolioId;
            PortfolioName = portfolioName;

            // First and last name are joined directly, with no separator.
            CreatorName = project.Creator.FirstName + project.Creator.LastName;

            // CollaboratorsCount and the icon flag are taken once here and do not follow later
            // changes to ProjectCollaborators.
            ProjectCollaborators = GenerateProjectCollaboratorsDTO(project.ProjectCollaborators);
            CollaboratorsCount = ProjectCollaborators.Count;
            IsCollaboratorIconVisible = CollaboratorsCount > 0;
            GenerateTasksDTO(project.Tasks);
            RefreshCount();
        }

        /// <summary>
        /// Ignore keeps this out of the SQLite table; it is filled only from the collaborator list
        /// built in the constructor.
        /// </summary>
        [Ignore]
        public int CollaboratorsCount
        {
            get => _collaboratorsCount;
            set
            {
                if (_collaboratorsCount != value)
                {
                    _collaboratorsCount = value;
                    RaisePropertyChanged(nameof(CollaboratorsCount));
                }
            }
        }

        [Ignore]
        public string PortfolioName { get => _portfolioName; set { if (_portfolioName != value) { _portfolioName = value; RaisePropertyChanged(nameof(PortfolioName)); } } }

        [Ignore]
        public ObservableCollection<TaskDTO> Tasks
        {
            get => _tasks;
            
            set
            {
                if (_tasks != value)
                {
                    _tasks = value;
                    RaisePropertyChanged(nameof(Tasks));
                }
            }
        }

        [Ignore]
        public bool IsAcceptOrRejectVisible
        {
            get => _isAcceptOrRejectVisible;
            set
            {
                if (_isAcceptOrRejectVisible != value)
                {
                    _isAcceptOrRejectVisible = value;
                    RaisePropertyChanged(nameof(IsAcceptOrRejectVisible));
                }
            }
        }

        [Ignore]
        public bool IsCollaboratorIconVisible
        {
            get => _isCollaboratorIconVisible;
            set
            {
                if (_isCollaboratorIconVisible != value)
                {
                    _isCollaboratorIconVisible = value;
                    RaisePropertyChanged(nameof(IsCollaboratorIconVisible));
                }
            }
        }

        /// <summary>
        /// A plain auto-property: unlike its neighbours, changing it raises no PropertyChanged.
        /// </summary>
        [Ignore]
        public bool IsOptionsButtonVisible { get; set; }

        /// <summary>
        /// SQLite-Net Extensions resolves this navigation through PortfolioId.
        /// </summary>
        [ManyToOne]
        public PortfolioDTO Portfolio { get; set; }

        [ForeignKey(typeof(PortfolioDTO))]
        public string PortfolioId { get; set; }

        [Ignore]
        public ObservableCollection<ProjectCollaboratorDTO> ProjectCollaborators
        {
            get => _projectCollaborators;
            set
            {
                if (_projectCollaborators != value)
                {
                    _projectCollaborators = value;
                    RaisePropertyChanged(nameof(ProjectCollaborators));
                }
            }
        }

        public string CreatorName { get => _creatorName; set { if (_creatorName != value) { _creatorName = value; RaisePropertyChanged(nameof(CreatorName)); } } }

        /// <summary>
        /// Appends to the existing Tasks, so Tasks must already be non-null. Each task is labelled
        /// with the responsible user's name and the collaborator icon. Each Add raises
        /// CollectionChanged, but Count changes only through RefreshCount.
        /// </summary>
        public void GenerateAssignedTasksDTO(IReadOnlyCollection<GetTaskResponse> tasks)
        {
            foreach (var task in tasks)
            {
                var taskDTO = new TaskDTO(task, PortfolioId, Id, PortfolioName, Name)
                {
                    ProjectIdAfterAccepting = task.ProjectId,
                    UserFullName = task.ResponsableFullName,
                    UserIcon = MainIcons.CollaboratorIcon
                };
                Tasks.Add(taskDTO);
            }
        }

        public ObservableCollection<ProjectCollaboratorDTO> GenerateProjectCollaboratorsDTO(IReadOnlyCollection<GetProjectCollaboratorResponse> projectCollaborators)
        {
            var projectCollaboratorsDTO = new ObservableCollection<ProjectCollaboratorDTO>();

            // A fixed lookup of the two known roles keyed by Id, rebuilt on every call.
            var roles = new Collection<RoleDTO>()
            {
                new RoleDTO(){ Id = "{63f4d781-df2d-42c6-b15d-661cef3997bc}", Name = "Colaborador"},
                new RoleDTO(){ Id = "{e085eb95-acc6-46a9-802f-e073cfb9153f}", Name = "Administrador"}
            };

            foreach (var projectCollaborator in projectCollaborators)
            {
                var fullName = string.IsNullOrEmpty(projectCollaborator.FirstName) ? null : $"{projectCollaborator.FirstName} {projectCollaborator.LastName}";
                // First throws InvalidOperationException when a RoleId matches neither entry,
                // which stops building the whole list.
                var role = roles.First(e => e.Id.Equals(projectCollaborator.RoleId));

                var projectCollaboratorDTO = new ProjectCollaboratorDTO(fullName, projectCollaborator.Id, role, projectCollaborator.ContactId, projectCollaborator.UserId, projectCollaborator.Email);
                projectCollaboratorsDTO.Add(projectCollaboratorDTO);
            }
            return projectCollaboratorsDTO;
        }

        /// <summary>
        /// Same as GenerateAssignedTasksDTO, except each task shows its creator's name with the
        /// leader icon.
        /// </summary>
        public void GenerateReceivedTasksDTO(IReadOnlyCollection<GetTaskResponse> tasks)
        {
            foreach (var task in tasks)
            {
                var taskDTO = new TaskDTO(task, PortfolioId, Id, PortfolioName, Name)
                {
                    ProjectIdAfterAccepting = task.ProjectId,
                    UserFullName = task.CreatorFullName,
                    UserIcon = MainIcons.LeaderIcon
                };
                Tasks.Add(taskDTO);
            }
        }

        /// <summary>
        /// Replaces Tasks with a new collection, raising one PropertyChanged for the swap, then
        /// fills it; items from the previous collection are dropped.
        /// </summary>
        public void GenerateTasksDTO(IReadOnlyCollection<GetTaskResponse> tasks)
        {
            Tasks = new ObservableCollection<TaskDTO>();
            foreach (var task in tasks)
            {
                var taskDTO = new TaskDTO(task, PortfolioId, Id, PortfolioName, Name)
                {
                    ProjectIdAfterAccepting = task.ProjectId,
                    UserFullName = task.ResponsableFullName,
                    UserIcon = MainIcons.CollaboratorIcon
                };
                Tasks.Add(taskDTO);
            }
        }

        /// <summary>
        /// Caps the display text: 150 or 100 tasks give "+99", 99 give "99", and an empty list
        /// gives "0".
        /// </summary>
        public void RefreshCount()
        {
            if (Tasks.Count > 99)
            {
                Count = "+99";
                return;
            }
            Count = Tasks.Count.ToString();
        }
    }
}
