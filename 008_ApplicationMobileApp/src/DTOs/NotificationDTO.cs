/*
 * Change-notifying model for one notification history entry. It copies the response's fields and
 * derives a local creation time, the action button's visibility and a background colour from the
 * reviewed state. Each setter raises PropertyChanged only on an actual change. The colour comes
 * from CalculateBackground using two shared static values. Nothing recomputes the colour or
 * IsActionButtonVisible when IsReviwed changes later, so a caller that updates the reviewed state
 * must set those too.
 */
using Application.Shared.NotificationHistoryResponses;
using System;
using System.Drawing;

namespace Application.MobileApp.DTOs
{
    public class NotificationDTO : BaseDTO
    {
        private Color _backgroundColorNotificaion;
        private string _content;
        private string _contentType;
        private DateTime _created;
        private bool _isActionButtonVisible;
        private bool _isReviwed;
        private string _parentId;
        private string _resourceId;
        private string _userId;
        private string _typeId;

        /// <summary>
        /// Shared System.Drawing colours with full alpha: reviewed entries use RGB 40,40,40 and
        /// unreviewed ones 25,65,92. They are public mutable fields, so reassigning them changes
        /// the colour for notifications created or recalculated afterwards.
        /// </summary>
        public static Color IsReviwedNotification = Color.FromArgb(40, 40, 40);
        public static Color IsNotReviwedNotification = Color.FromArgb(25, 65, 92);

        public NotificationDTO()
        {
        }

        /// <summary>
        /// The base constructor receives the Id. The other fields are copied, and IsReviewed is
        /// used twice: directly, and negated for IsActionButtonVisible.
        /// </summary>
        public NotificationDTO(NotificationHistoriesResponse notificationResult) : base(notificationResult.Id)
        {
            Content = notificationResult.Content;
            ContentType = notificationResult.ContentType;
            // ToLocalTime converts from UTC. A DateTime of Unspecified kind is treated as UTC, and
            // one already Local is returned unchanged.
            Created = notificationResult.Created.ToLocalTime();
            IsActionButtonVisible = !notificationResult.IsReviewed;
            IsReviwed = notificationResult.IsReviewed;
            ParentId = notificationResult.ParentId;
            ResourceId = notificationResult.ResourceId;
            UserId = notificationResult.UserId;
            TypeId = notificationResult.NotificationTypeId;

            // This must come after the IsReviwed assignment because it reads the value just set;
            // an unreviewed entry gets 25,65,92.
            BackgroundColorNotificaion = CalculateBackground(IsReviwed);
        }

        public Color BackgroundColorNotificaion
        {
            get => _backgroundColorNotificaion;
            set
            {
                if (_backgroundColorNotificaion != value)
                {
                    _backgroundColorNotificaion = value;
                    RaisePropertyChanged(nameof(BackgroundColorNotificaion));
                }
            }
        }

        public string Content
        {
            get => _content;
            set
            {
                if (_content != value)
                {
                    _content = value;
                    RaisePropertyChanged(nameof(Content));
                }
            }
        }

        public string ContentType
        {
            get => _contentType;
            set
            {
                if (_contentType != value)
                {
                    _contentType = value;
                    RaisePropertyChanged(nameof(ContentType));
                }
            }
        }

        public DateTime Created
        {
            get => _created;
            set
            {
                if (_created != value)
                {
                    _created = value;
                    RaisePropertyChanged(nameof(Created));
                }
            }
        }

        /// <summary>
        /// This is set apart from IsReviwed after construction; the two stay inverse only if
        /// callers keep them so.
        /// </summary>
        public bool IsActionButtonVisible
        {
            get => _isActionButtonVisible;
            set
            {
                if (_isActionButtonVisible != value)
                {
                    _isActionButtonVisible = value;
                    RaisePropertyChanged(nameof(IsActionButtonVisible));
                }
            }
        }

        public bool IsReviwed
        {
            get => _isReviwed;
            set
            {
                if (_isReviwed != value)
                {
                    _isReviwed = value;
                    RaisePropertyChanged(nameof(IsReviwed));
                }
            }
        }

        public string ParentId
        {
            get => _parentId;
            set
            {
                if (_parentId != value)
                {
                    _parentId = value;
                    RaisePropertyChanged(nameof(ParentId));
                }
            }
        }

        public string ResourceId
        {
            get => _resourceId;
            set
            {
                if (_resourceId != value)
                {
                    _resourceId = value;
                    RaisePropertyChanged(nameof(ResourceId));
                }
            }
        }

        public string UserId
        {
            get => _userId;
            set
            {
                if (_userId != value)
                {
                    _userId = value;
                    RaisePropertyChanged(nameof(UserId));
                }
            }
        }

        public string TypeId
        {
            get => _typeId;
            set
            {
                if (_typeId != value)
                {
                    _typeId = value;
                    RaisePropertyChanged(nameof(TypeId));
                }
            }
        }

        /// <summary>
        /// An instance method that reads only the static colours: false yields
        /// IsNotReviwedNotification, true yields IsReviwedNotification.
        /// </summary>
        public Color CalculateBackground(bool isReviwed)
        {
            if (isReviwed == false)
            {
                return IsNotReviwedNotification;
            }
            return IsReviwedNotification;
        }
    }
}
