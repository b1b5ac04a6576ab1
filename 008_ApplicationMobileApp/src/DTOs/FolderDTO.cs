/*
 * Abstract base for folders stored with sqlite-net: Name and CreatorId persist, while Count and
 * the two visibility flags are marked Ignore and live only in memory for binding. The creator is
 * kept both as a CollaboratorDTO object and as its key, linked through the ManyToOne and
 * ForeignKey attributes from SQLiteNetExtensions.
 */
using Application.Shared.UserResponses;
using Prism.Mvvm;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Application.MobileApp.DTOs
{
    public abstract class FolderDTO : BaseDTO
    {
        #region Constructors

        public FolderDTO()
        {
        }

        public FolderDTO(GetUserResponse creator, string id, string name) : base(id)
        {
            // Builds the display name by joining first and last name with one space, e.g. "A" and
            // "B" give "A B"; a null creator throws NullReferenceException here.
            Creator = new CollaboratorDTO($"{creator.FirstName} {creator.LastName}", creator.Id);
            CreatorId = creator.Id;
            Name = name;
        }

        #endregion

        #region Properties

        private string _count;

        /// <summary>
        /// Count is held as text rather than a number, so any formatting it shows is decided by
        /// whoever sets it.
        /// </summary>
        [Ignore]
        public string Count
        {
            get
            {
                return _count;
            }

            set
            {
                if (_count != value)
                {
                    _count = value;
                    RaisePropertyChanged(nameof(Count));
                }
            }
        }

        [ManyToOne]
        public CollaboratorDTO Creator { get; set; }

        /// <summary>
        /// Set by the constructor to the same value as Creator.Id; SQLiteNetExtensions uses this
        /// key to resolve the Creator relation.
        /// </summary>
        [ForeignKey(typeof(CollaboratorDTO))]
        public string CreatorId { get; set; }

        private bool _isNotificationIndicatorVisible;

        [Ignore]
        public bool IsNotificationIndicatorVisible
        {
            get
            {
                return _isNotificationIndicatorVisible;
            }

            set
            {
                if (_isNotificationIndicatorVisible != value)
                {
                    _isNotificationIndicatorVisible = value;
                    RaisePropertyChanged(nameof(IsNotificationIndicatorVisible));
                }
            }
        }

        private bool _isVisible;

        [Ignore]
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }

        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        #endregion
    }
}
