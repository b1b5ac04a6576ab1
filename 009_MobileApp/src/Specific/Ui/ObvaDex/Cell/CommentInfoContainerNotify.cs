/*
 * Wraps the data of an InfoCommentContainer in properties that raise PropertyChanged, so bound
 * views see changes to the ids, label, comment, pictures and validation values. A container is
 * copied in either by the two-argument constructor or by calling CopyFromInfoCommentContainer
 * after the parameterless one; both constructors first create an empty picture list for the copy
 * to fill. Each notifying setter compares the new value with its backing field and raises the
 * event only when it differs, and CallerMemberName supplies the property name. The auto-properties
 * near the top hold extra context and raise no notification.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using WelvaVan.DataObjects.Business.Containers;

namespace MobileApp.Specific.Ui.ObvaDex.Cell
{
    public class CommentInfoContainerNotify : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Plain auto-properties: assigning them never raises PropertyChanged, so bound views are
        /// not told when they change.
        /// </summary>
        public int TaskContainerIdentifier { get; set; }
        public string ParentViewInstance { get; set; }
        public IList<string> StatesBgColor { get; set; }
        public IList<int> StatesPictures { get; set; }
        public bool ByDayForValidation { get; set; }

        #region info
        
        private int? workTimeId;
        private int? projectTaskId;
        private int? departmentId;
        private string label;
        private string comment;
        private IList<PictureContainerNotify> pictureLinks;

        private bool isVerifiedAndLocked;
        /// <summary>
        /// Starts at 0, so setting ValidationState to 0 on a fresh instance raises nothing.
        /// </summary>
        private int validationState = 0;

        private bool forceRefresh = false;
        private bool refreshPictureIcon = false;
        #endregion
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;



        public CommentInfoContainerNotify()
        {
            // Created here so CopyFromInfoCommentContainer and callers can Add without a null
            // check; the PropertyChanged this raises has no subscribers yet, so nothing is sent.
            this.PictureLinks = new List<PictureContainerNotify>();
        }

        public CommentInfoContainerNotify(InfoCommentContainer infoCommentContainer, string parentViewInstance)
        {
            this.PictureLinks = new List<PictureContainerNotify>();
            this.ParentViewInstance = parentViewInstance;
            this.CopyFromInfoCommentContainer(infoCommentContainer);
        }

        public void CopyFromInfoCommentContainer(InfoCommentContainer infoCommentContainer)
        {
            // A null container leaves every value unchanged and raises no event.
            if (infoCommentContainer == null)
            {
                return;
            }

            // These two go straight to the fields, bypassing the setters, so no PropertyChanged is
            // raised for WorkTimeId or ProjectTaskId, unlike the properties assigned below.
            this.workTimeId = infoCommentContainer.WorkTimeId;
            this.projectTaskId = infoCommentContainer.ProjectTaskId;
            this.DepartmentId = infoCommentContainer.DepartmentId;
            this.Label = infoCommentContainer.Label;
            this.Comment = infoCommentContainer.Comment;
            // Pictures are appended without clearing the existing list, so calling this twice on
            // one instance leaves both sets in it. Adding goes through the list rather than the
            // PictureLinks setter, so no PictureLinks change is raised.
            if (infoCommentContainer.PictureLinks != null)
            {
                foreach (var picContainer in infoCommentContainer.PictureLinks)
                {
                    this.PictureLinks.Add(new PictureContainerNotify(picContainer));
                }
            }

            this.IsVerifiedAndLocked = infoCommentContainer.IsVerifiedAndLocked;
            this.ValidationState = infoCommentContainer.ValidationState;
        }

        #region info

        public int? WorkTimeId
        {
            get
            {
                return this.workTimeId;
            }
            set
            {
                // Nullable comparison: null against 5 counts as a change and raises; null against
                // null does not.
                if (value != this.workTimeId)
                {
                    this.workTimeId = value;
                    this.OnPropertyChanged();
                }
            }
        }

        public int? ProjectTaskId
        {
            get
            {
                return this.projectTaskId;
            }
            set
            {
                if (value != this.projectTaskId)
                {
                    this.projectTaskId = value;
                    this.OnPropertyChanged();
                }
            }
        }


        public int? DepartmentId
        {
            get
            {
                return this.departmentId;
            }
            set
            {
                if (value != this.departmentId)
                {
                    this.departmentId = value;
                    this.OnPropertyChanged();
                }
            }
        }

        public string Label
        {
            get
            {
                return this.label;
            }
            set
            {
                // String != compares contents, so assigning equal text held in a different string
                // instance raises nothing.
                if (value != this.label)
                {
                    this.label = value;
                    this.OnPropertyChanged();
                }
            }
        }

        public string Comment
        {
            get
            {
                return this.comment;
            }
            set
            {
                if (value !=  this.comment)
                {
                    this.comment = value;
                    this.OnPropertyChanged();
                }
            }
        }

        public IList<PictureContainerNotify> PictureLinks
        {
            get
            {
                return this.pictureLinks;
            }
            set
            {
                // Reference comparison: assigning the same list instance raises nothing, even if
                // its contents changed meanwhile.
                if (value != this.pictureLinks)
                {
                    this.pictureLinks = value;
                    this.OnPropertyChanged();
                }
            }
        }

        public bool IsVerifiedAndLocked
        {
            get
            {
                return this.isVerifiedAndLocked;
            }
            set
            {
                if (value != this.isVerifiedAndLocked)
                {
                    this.isVerifiedAndLocked = value;
                    this.OnPropertyChanged();
                }
            }
        }

        public int ValidationState 
        {
            get
            {
                return this.validationState;
            }
            set
            {
                if (value != this.validationState)
                {
                    this.validationState = value;
                    this.OnPropertyChanged();
                }
            }
        }

        public bool ForceRefresh {
            get
            {
                return this.forceRefresh;
            }
            set
            {
                // Raises only on an actual change: setting true while already true raises nothing,
                // so the value must go back to false before setting true can raise again.
                if (value != this.forceRefresh)
                {
                    this.forceRefresh = value;
                    this.OnPropertyChanged();
                }
            }
        }
        public bool RefreshPictureIcon
        {
            get
            {
                return this.refreshPictureIcon;
            }
            set
            {
                if (value != this.refreshPictureIcon)
                {
                    this.refreshPictureIcon = value;
                    this.OnPropertyChanged();
                }
            }
        }
        #endregion

        public void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            // The ?. skips the call when no handler is subscribed. When called from a setter with
            // no argument, propertyName is that property's name, for example "Label" from the
            // Label setter.
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
