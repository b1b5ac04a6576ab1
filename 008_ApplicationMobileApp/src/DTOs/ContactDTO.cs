/*
 * Change-notifying model for one user search result. It turns the response's invitation state into
 * visibility flags for the add, cancel and reject buttons and the status text. Each setter raises
 * PropertyChanged only when the value differs, and the parameterless constructor leaves all fields
 * at their defaults.
 */
using Application.Shared.UserResponses;
using Xamarin.Essentials;

namespace Application.MobileApp.DTOs
{
    public class ContactDTO : BaseDTO
    {
        private string _contactId;
        private string _email;
        private string _fullName;
        private bool? _isAddButtonVisible;
        private bool? _isCancelButtonVisible;
        private bool? _isRejectButtonVisible;
        private bool? _isTextStatusVisible;

        public ContactDTO()
        {
        }

        /// <summary>
        /// The Id goes to the base constructor. The flags follow a table on IsAcepted and
        /// IsSentInvitation: a null IsAcepted shows Add; false with a sent invitation shows Cancel;
        /// false with an unsent one shows Reject; true shows the status text. At most one flag ends
        /// up true.
        /// </summary>
        public ContactDTO(GetSearchUserResponse userResult) : base(userResult.Id)
        {
            ContactId = userResult.ContactId;
            Email = userResult.Email;
            IsAddButtonVisible = userResult.IsAcepted is null;
            IsCancelButtonVisible = userResult.IsSentInvitation == true && userResult.IsAcepted == false;
            IsRejectButtonVisible = userResult.IsSentInvitation == false && userResult.IsAcepted == false;
            IsTextStatusVisible = userResult.IsAcepted == true;
            // FullName stays null when FirstName is null or empty, even if LastName is present;
            // otherwise the two names are joined with one space.
            FullName = string.IsNullOrEmpty(userResult.FirstName) ? null : $"{userResult.FirstName} {userResult.LastName}";
        }

        public string ContactId { get => _contactId; set { if (_contactId != value) { _contactId = value; RaisePropertyChanged(nameof(ContactId)); } } }
        public string Email { get => _email; set { if (_email != value) { _email = value; RaisePropertyChanged(nameof(Email)); } } }
        /// <summary>
        /// Nullable, but this constructor always assigns true or false.
        /// </summary>
        public bool? IsAddButtonVisible
        {
            get => _isAddButtonVisible;
            set
            {
                if (_isAddButtonVisible != value)
                {
                    _isAddButtonVisible = value;
                    RaisePropertyChanged(nameof(IsAddButtonVisible));
                }
            }
        }

        public bool? IsCancelButtonVisible
        {
            get => _isCancelButtonVisible;
            set
            {
                if (_isCancelButtonVisible != value)
                {
                    _isCancelButtonVisible = value;
                    RaisePropertyChanged(nameof(IsCancelButtonVisible));
                }
            }
        }

        public bool? IsTextStatusVisible
        {
            get => _isTextStatusVisible;
            set
            {
                if (_isTextStatusVisible != value)
                {
                    _isTextStatusVisible = value;
                    RaisePropertyChanged(nameof(IsTextStatusVisible));
                }
            }
        }

        public bool? IsRejectButtonVisible
        {
            get => _isRejectButtonVisible;
            set
            {
                if (_isRejectButtonVisible != value)
                {
                    _isRejectButtonVisible = value;
                    RaisePropertyChanged(nameof(IsRejectButtonVisible));
                }
            }
        }

        public string FullName { get => _fullName; set { if (_fullName != value) { _fullName = value; RaisePropertyChanged(nameof(FullName)); } } }
    }
}
