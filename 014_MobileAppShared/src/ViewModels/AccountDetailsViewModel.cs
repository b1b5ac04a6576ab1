/*
 * Holds the state behind an account-details editor: up to three phone contacts, each with a number
 * and a Home/Mobile type, plus the email address and a paper-billing choice. The constructor fills
 * in missing phone contacts and the pending email update by blocking on UserController calls. It
 * then snapshots the contacts and email so the Has…Changed properties can compare later edits
 * against them. Setters write straight into the CustomerDetails object passed in, so edits show up
 * wherever that object is shared. The Edit and Show flag pairs decide, per slot, whether the view
 * shows a value or an editor.
 */
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using CYVETO.Api.PublicInterface.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MobileApp.Shared.ViewModels
{
    public class AccountDetailsViewModel : SwitchAccountModel
    {
        #region Member variables

        /// <summary>
        /// The live customer record; every phone and email property reads and writes this object
        /// directly.
        /// </summary>
        CustomerDetails details;

        /// <summary>
        /// Baseline for HavePhoneNumbersChanged, filled once in the constructor.
        /// </summary>
        List<PhoneContact> originalPhoneContactDetails;
        internal string originalEmailAddress;

        bool editPhoneNum1 = false;
        bool editPhoneNum2 = false;
        bool editPhoneNum3 = false;
        bool editPhoneType1 = false;
        bool editPhoneType2 = false;
        bool editPhoneType3 = false;
        bool editEmail = false;
        bool showEmail = true;

        #endregion

        public AccountDetailsViewModel(CustomerDetails details)
            : base(details.ReferenceNumber, details.ActiveSchedule)
        {
            this.details = details;

            this.originalPhoneContactDetails = new List<PhoneContact>();

            // An empty contact list triggers a server fetch. The result is also stored on
            // UserContext.Current.CustomerDetails, so both records point at the fetched list.
            if (!(details.PhoneContacts.Count > 0))
            {
                // GetAwaiter().GetResult() blocks the constructing thread until the call
                // completes.
                details.PhoneContacts = UserController.GetPhoneContacts(details.ReferenceNumber).GetAwaiter().GetResult();
                UserContext.Current.CustomerDetails.PhoneContacts = details.PhoneContacts;
            }

            foreach (var detail in details.PhoneContacts)
            {
                // The snapshot holds Clone() results rather than the live entries, because the
                // PhoneType setters change Type on the live entries in place.
                this.originalPhoneContactDetails.Add(detail.Clone());
            }

            originalEmailAddress = details.EmailAddress;
            EmailAddress = details.EmailAddress;
            // The pending-update lookup uses the email on UserContext.Current.CustomerDetails
            // rather than the one on details.
            EmailUpdate = UserController.RetrievePendingEmail(UserContext.Current.CustomerDetails.EmailAddress).GetAwaiter().GetResult();
        }

        /// <summary>
        /// These overrides read from UserContext.Current rather than from the details passed to the
        /// constructor.
        /// </summary>
        public override string AccountDisplay => UserContext.Current.CustomerDetails.DisplayName;

        public override string Address => UserContext.Current.CustomerDetails?.ActiveSchedule?.GetAddress().ToDisplayAddress();

        ///Phone stuff

        public List<PhoneContact> NewPhoneNumbers => details.PhoneContacts;

        /// <summary>
        /// Slot 1 maps to PhoneContacts[0]. Setting it when the list is empty appends a parsed
        /// contact; otherwise it replaces the entry and carries the old Type over onto the new one.
        /// </summary>
        public string PhoneNumber
        {
            get
            {
                if (details.PhoneContacts.Count > 0)
                {
                    return this.details.PhoneContacts[0]?.NumberWithAreaCode();
                }
                return null;
            }
            set
            {
                if (this.details.PhoneContacts.Count < 1)
                {
                    this.details.PhoneContacts.Add(PhoneContact.Parse(value));
                }
                else
                {
                    // get phone type
                    var tempType = this.details.PhoneContacts[0].Type;

                    // set phone number
                    this.details.PhoneContacts[0] = PhoneContact.Parse(value);

                    // reset phone type
                    this.details.PhoneContacts[0].Type = tempType;
                }

                OnPropertyChanged(nameof(PhoneNumber));
            }
        }

        /// <summary>
        /// Same pattern as PhoneNumber for index 1. When fewer than two contacts exist, the parsed
        /// number is appended at the end of the list.
        /// </summary>
        public string PhoneNumber2
        {
            get
            {
                if (details.PhoneContacts.Count > 1)
                {
                    return this.details.PhoneContacts[1]?.NumberWithAreaCode();
                }
                return null;
            }
            set
            {
                if (this.details.PhoneContacts.Count < 2)
                {
                    this.details.PhoneContacts.Add(PhoneContact.Parse(value));
                }
                else
                {
                    // get phone type
                    var tempType = this.details.PhoneContacts[1].Type;

                    // set phone number
                    this.details.PhoneContacts[1] = PhoneContact.Parse(value);

                    // reset phone type
                    this.details.PhoneContacts[1].Type = tempType;
                }

                OnPropertyChanged(nameof(PhoneNumber2));
            }
        }

        /// <summary>
        /// Same pattern as PhoneNumber for index 2.
        /// </summary>
        public string PhoneNumber3
        {
            get
            {
                if (details.PhoneContacts.Count > 2)
                {
                    return this.details.PhoneContacts[2]?.NumberWithAreaCode();
                }
                return null;
            }
            set
            {
                if (this.details.PhoneContacts.Count < 3)
                {
                    this.details.PhoneContacts.Add(PhoneContact.Parse(value));
                }
                else
                {
                    // get phone type
                    var tempType = this.details.PhoneContacts[2].Type;

                    // set phone number
                    this.details.PhoneContacts[2] = PhoneContact.Parse(value);

                    // reset phone type
                    this.details.PhoneContacts[2].Type = tempType;
                }

                OnPropertyChanged(nameof(PhoneNumber3));
            }
        }


        public string PhoneType1
        {
            get
            {
                if (details.PhoneContacts.Count > 0)
                {
                    return this.details.PhoneContacts[0].Type;
                }
                return null;
            }
            set
            {
                // Only the exact strings "Home" and "Mobile" are accepted; anything else,
                // including null or other casing, is ignored with no change notice.
                if (value == "Home" || value == "Mobile")
                {
                    if (this.details.PhoneContacts.Count < 1)
                    {
                        // no contact in this slot yet, so there is no type to set
                        return;
                    }
                    else
                    {
                        // set phone type
                        this.details.PhoneContacts[0].Type = value;
                    }

                    OnPropertyChanged(nameof(PhoneType1));
                }
            }
        }

        public string PhoneType2
        {
            get
            {
                if (details.PhoneContacts.Count > 1)
                {
                    return this.details.PhoneContacts[1].Type;
                }
                return null;
            }
            set
            {


                if (value == "Home" || value == "Mobile")
                {
                    if (this.details.PhoneContacts.Count < 2)
                    {
                        // no contact in this slot yet, so there is no type to set
                        return;
                    }
                    else
                    {
                        // set phone type
                        this.details.PhoneContacts[1].Type = value;
                    }

                    OnPropertyChanged(nameof(PhoneType2));
                }
            }
        }

        public string PhoneType3
        {
            get
            {
                if (details.PhoneContacts.Count > 2)
                {
                    return this.details.PhoneContacts[2].Type;
                }
                return null;
            }
            set
            {


                if (value == "Home" || value == "Mobile")
                {
                    if (this.details.PhoneContacts.Count < 3)
                    {
                        // no contact in this slot yet, so there is no type to set
                        return;
                    }
                    else
                    {
                        // set phone type
                        this.details.PhoneContacts[2].Type = value;
                    }

                    OnPropertyChanged(nameof(PhoneType3));
                }
            }
        }

        /// <summary>
        /// False for schedules flagged Collections, or once three contacts exist.
        /// </summary>
        public bool CanAddPhoneNumber => !details.ActiveSchedule.Collections && this.details.PhoneContacts.Count < 3;
      
        public bool EditPhoneNum1
        {
            get => editPhoneNum1;
            set
            {
                editPhoneNum1 = value;
                OnPropertyChanged(nameof(EditPhoneNum1));
            }
        }

        public bool EditPhoneNum2
        {
            get => editPhoneNum2;
            set
            {
                editPhoneNum2 = value;
                OnPropertyChanged(nameof(EditPhoneNum2));
            }
        }

        public bool EditPhoneNum3
        {
            get => editPhoneNum3;
            set
            {
                editPhoneNum3 = value;
                OnPropertyChanged(nameof(EditPhoneNum3));
            }
        }

        public bool EditPhoneType1
        {
            get => editPhoneType1;
            set
            {
                editPhoneType1 = value;
                OnPropertyChanged(nameof(EditPhoneType1));
            }
        }

        public bool EditPhoneType2
        {
            get => editPhoneType2;
            set
            {
                editPhoneType2 = value;
                OnPropertyChanged(nameof(EditPhoneType2));
            }
        }

        public bool EditPhoneType3
        {
            get => editPhoneType3;
            set
            {
                editPhoneType3 = value;
                OnPropertyChanged(nameof(EditPhoneType3));
            }
        }

        public bool EditEmail
        {
            get => editEmail;
            set
            {
                editEmail = value;
                OnPropertyChanged(nameof(EditEmail));
            }
        }

        public bool ShowEmail
        {
            get => showEmail;
            set
            {
                showEmail = value;
                OnPropertyChanged(nameof(ShowEmail));
            }
        }

        public int PhoneNumberCount => details.PhoneContacts.Count;
        
        /// <summary>
        /// True when the slot holds a contact and is not being edited. The setter ignores its value
        /// and only raises a change notice; the EditPhoneNum setters do not notify these
        /// properties, so callers assign them to refresh the view.
        /// </summary>
        public bool ShowPhoneNum1
        {
            get => details.PhoneContacts.Any() && !EditPhoneNum1;
            set => OnPropertyChanged(nameof(ShowPhoneNum1));
        }

        public bool ShowPhoneType1
        {
            get => details.PhoneContacts.Any() && !EditPhoneType1;
            set => OnPropertyChanged(nameof(ShowPhoneType1));
        }

        public bool ShowPhoneNum2
        {
            get => details.PhoneContacts.Count > 1 && !EditPhoneNum2;
            set => OnPropertyChanged(nameof(ShowPhoneNum2));
        }

        public bool ShowPhoneType2
        {
            get => details.PhoneContacts.Count > 1 && !EditPhoneType2;
            set => OnPropertyChanged(nameof(ShowPhoneType2));
        }

        public bool ShowPhoneNum3
        {
            get => details.PhoneContacts.Count > 2 && !EditPhoneNum3;
            set => OnPropertyChanged(nameof(ShowPhoneNum3));
        }

        public bool ShowPhoneType3
        {
            get => details.PhoneContacts.Count > 2 && !EditPhoneType3;
            set => OnPropertyChanged(nameof(ShowPhoneType3));
        }


        //-----/
        //Login/
        //-----/
        public string ReferenceNumber => details.ReferenceNumber;
        /// <summary>
        /// A fixed mask; no password value is held here.
        /// </summary>
        public string Password => "****";

        //-------------/
        //Email Address/
        //-------------/
        public string EmailAddress
        {
            // Writes into details, which is what HasEmailAddressChanged compares against
            // originalEmailAddress.
            get { return details.EmailAddress; }
            set
            {
                details.EmailAddress = value;
                OnPropertyChanged(nameof(EmailAddress));
            }
        }

        public string BillingAddress => details.ActiveSchedule.BillingAddress.ToDisplayAddress(StringExtensions.AddressLayout.Line);

        /// <summary>
        /// Starts false and raises no change notice; HasBillingPreferenceChanged compares it with
        /// details.EBilling.
        /// </summary>
        public bool NoMorePaperBills { get; set; }

        public CustomerEmailUpdate EmailUpdate { get; set; }

        public bool HasPendingEmailUpdate => EmailUpdate != null;

        public bool HasBillingPreferenceChanged => NoMorePaperBills != details.EBilling;

        public bool HasEmailAddressChanged
        {
            get
            {
                // The string comparison is case-sensitive, so changing only the letter case counts
                // as a change once the address also passes IsEmailValid.
                bool ret = false;
                // Only show email updated button if a valid email address is entered
                ret = EmailAddress != originalEmailAddress && (CommonHelper.IsEmailValid(EmailAddress));
                return ret;
            }
        }

        public bool HavePhoneNumbersChanged
        {
            get
            {
                bool ret = false;
                // A differing count settles the answer without comparing entries.
                ret = details.PhoneContacts.Count != originalPhoneContactDetails.Count;
                if (!ret)
                {
                    // Entries are compared by index, so swapping two contacts counts as a change
                    // even with the same numbers and types.
                    for (var i = 0; i < details.PhoneContacts.Count; i++)
                    {
                        if (details.PhoneContacts[i].NumberWithAreaCode() != originalPhoneContactDetails[i].NumberWithAreaCode())
                        {
                            ret = true;
                        }

                        if (details.PhoneContacts[i].Type != originalPhoneContactDetails[i].Type)
                        {
                            ret = true;
                        }
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Returns true for an empty list. This getter has a side effect: it clears Type on entries
        /// whose number is blank.
        /// </summary>
        public bool validatePhoneType
        {
            get
            {
                bool ret = true;
                // Don't validte if it's empty
                for (var i = 0; i < details.PhoneContacts.Count; i++)
                {
                    if (!string.IsNullOrWhiteSpace(details.PhoneContacts[i].NumberWithAreaCode()))
                    {
                        // Home always passes; Mobile passes only when Number starts with "07".
                        // Example: a Mobile entry with Number "01612345678" makes the result
                        // false.
                        if (details.PhoneContacts[i].Type.ToLower() == "home" ||
                            (details.PhoneContacts[i].Type.ToLower() == "mobile" && details.PhoneContacts[i].Number.StartsWith("07")))
                        {
                            ret = true;
                        }
                        else
                        {
                            ret = false;
                            // Stops at the first failing entry, so blank-numbered entries after it
                            // keep their Type.
                            break;
                        }
                    }
                    else
                    {
                        details.PhoneContacts[i].Type = "";
                    }
                }
                return ret;
            }
        }
    }
}
