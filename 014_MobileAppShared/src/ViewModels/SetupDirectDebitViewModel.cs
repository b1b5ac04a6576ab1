/*
 * Backs the Direct Debit setup page. It loads the payment plans and the customer's bank accounts
 * in the background and fills the dropdown sources from them. For each complete selection it
 * fetches, caches and renders a quote as declaration text. Results arrive on task continuations,
 * which call into the page through AsyncHelper.RunAtUI after casting page to SetupADirectDebit.
 * GetAvailablePlans must have succeeded before a quote or a submit runs, because both paths call
 * GetPlan, which reads AvailablePlans. Submitting saves new bank details when no existing account
 * was picked, resolves BankId from a fresh bank-details fetch, and only then updates the payment
 * schedule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using MobileApp.Shared.Services;
using MobileApp.Shared.Views;
using CYVETO.Api.PublicInterface.Models;
using CYVETO.Api.PublicInterface.Models.Enums;
using Xamarin.Forms;

namespace MobileApp.Shared.ViewModels
{
    /// <summary>
    /// ViewModel for SetupDirectDebit.cs
    /// </summary>
    public class SetupDirectDebitViewModel : SwitchAccountModel
    {        
        #region Declarations

        /// <summary>
        /// The customer whose active schedule supplies the address, the schedule attached to each
        /// quote, and the account number that decides BankDetailsExist.
        /// </summary>
        private readonly CustomerDetails details;
        private bool frequencySelected;
        private bool frequencyDataAvailable;
        private bool isValidModel;
        /// <summary>
        /// Must be a SetupADirectDebit, because every page call casts it to that type and would
        /// throw InvalidCastException otherwise.
        /// </summary>
        private ContentPage page;

        /// <summary>
        /// Becomes true when BankDetailsFetched finds an account number on the active schedule. It
        /// is a plain field, so bindings get no change notification for it.
        /// </summary>
        public bool BankDetailsExist = false;
        private string quoteText;
        private bool newDetailsEnabled = false;
        private bool showChangeNewDetailsSection;
        private string existingAccountHolderName;
        private bool showExistingDetails;
        /// <summary>
        /// Backing field for CheckingForBankDetails, which AvailablePlansFetched reads to tell
        /// whether the bank fetch is still in progress.
        /// </summary>
        private bool checkingForBankDetails;
        public ICommand SetupDirectDebitCommand { get; private set; }
        #endregion

        /// <summary>
        /// Quote cache keyed by QuoteKey and kept for the life of this view model; QuoteFetched
        /// adds entries and nothing removes them.
        /// </summary>
        IDictionary<string, PaymentPlanQuote> quotes = new Dictionary<string, PaymentPlanQuote>();
        bool plansFetched = false;

        #region Constructor
        /// <summary>
        /// details.ReferenceNumber is read for the base call before the body runs, so a null
        /// details throws NullReferenceException here.
        /// </summary>
        public SetupDirectDebitViewModel(CustomerDetails details, ContentPage page) : base(details.ReferenceNumber, details.ActiveSchedule)
        {
            this.page = page;
            this.details = details;
            SetupDirectDebitCommand = new Command(() => SetupDirectDebit());

            // Exactly one of the two sections starts visible: existing details for a schedule
            // already on Direct Debit, the change section otherwise. The fields are set directly,
            // so no notification is raised.
            showExistingDetails = this.details.ActiveSchedule.IsDirectDebit;
            showChangeNewDetailsSection = !this.details.ActiveSchedule.IsDirectDebit;
        }
        #endregion

        #region Bindings

        public string AccountHolderName { get; set; }
        public string BankAccountNumber { get; set; }

        public string SortCode1 { get; set; }

        public string SortCode2 { get; set; }

        public string SortCode3 { get; set; }

        /// <summary>
        /// Joins the three parts with hyphens, e.g. "12", "34", "56" gives "12-34-56"; null parts
        /// interpolate as empty, so all-null parts give "--".
        /// </summary>
        public string SortCode => $"{SortCode1}-{SortCode2}-{SortCode3}";

        private bool IsSortCodeValid()
        {
            // Only checks that each part has non-whitespace text; length and digits are not
            // checked.
            if (!string.IsNullOrWhiteSpace(SortCode1) && !string.IsNullOrWhiteSpace(SortCode2) &&
                !string.IsNullOrWhiteSpace(SortCode3))
                return true;

            return false;
        }

        public string BankDetailsToUse { get; set; }
        
        /// <summary>
        /// Holds the dropdown text, so "Pay In Full" stands for the OnDemand frequency and is
        /// mapped back before Enum.Parse.
        /// </summary>
        public string Frequency { get; set; }
        /// <summary>
        /// Day of the month as text from PaymentDayItemSource; later parsed with int.Parse and
        /// Convert.ToInt32.
        /// </summary>
        public string PaymentDay { get; set; }

        #endregion

        #region "Custom Commands"
        /// <summary>
        /// Property for account name in details section of view
        /// </summary>
        public override string AccountDisplay => details?.DisplayName;
        /// <summary>
        /// Method to fetch account address to re populate details section of page
        /// </summary>
        public override string Address => details?.ActiveSchedule.GetAddress().ToDisplayAddress();
        /// <summary>
        /// Property for the length of directdebit options
        /// </summary>
        public IEnumerable<AvailablePaymentPlan> AvailablePlans { get; set; }
        /// <summary>
        /// Property for DropDown menu
        /// </summary>
        public IList<string> FrequencyItemSource { get; set; }

        public IList<string> PaymentDayItemSource { get; set; }
        
        #endregion
        #region Custom Methods    

        public void GetPaymentDays(string frequency)
        {
            // Offers days 1 to 28 whatever frequency is passed, so the list always has 28 entries
            // and no later day can be chosen.
            var paymentDayItemSource = new List<string>();
                
            for (int day = 1; day <= 28; day++)
            {
                paymentDayItemSource.Add(day.ToString());
            }

            PaymentDayItemSource = paymentDayItemSource;
            // The list is replaced rather than edited, so this notification is what makes the
            // picker reload.
            OnPropertyChanged(nameof(PaymentDayItemSource));
        }


        /// <summary>
        /// Method to call API to get data for Frequency dropdown
        /// </summary>
        public void GetAvailablePlans()
        {
                // The continuation runs on a thread-pool thread and receives the task even when it
                // faulted or was canceled, leaving AvailablePlansFetched to tell the cases apart.
                Task.Run(() => UserController.GetAvailablePaymentPlans()
                 .ContinueWith(t => AvailablePlansFetched(t)));
        }

        /// <summary>
        /// Method to call API to get data for bank details dropdown
        /// </summary>
        public void PopulateBankDetails()
        {
            // Set before the fetch starts, so that if AvailablePlansFetched finishes first it
            // leaves NewDetailsEnabled for BankDetailsFetched to decide.
            CheckingForBankDetails = true;
            Task.Run(() => UserController.GetBankDetails()
                  .ContinueWith(t => BankDetailsFetched(t)));
        }

        /// <summary>
        /// Method to change visibility status of subsections selected and available
        /// </summary>
        public bool FrequencyDataAvailable
        {
            get => frequencyDataAvailable;
            set
            {
                frequencyDataAvailable = value;
                OnPropertyChanged(nameof(FrequencyDataAvailable));
            }
        }

        /// <summary>
        /// Method to toggle view between selected and new bank details
        /// </summary>
        public bool FrequencySelected
        {
            get => frequencySelected;

            set
            {
                frequencySelected = value;
                OnPropertyChanged(nameof(FrequencySelected));
            }
        }

        public string ExistingAccountHolderName
        {
            get => existingAccountHolderName;
            set
            {
                existingAccountHolderName = value;
                OnPropertyChanged(nameof(ExistingAccountHolderName));
            }
        }

        public bool ExistingBankDetailsStatus { get; set; }
        public bool FrequencyPlanStatus { get; set; }

        public string ExistingBankAccountNumber { get; set; }
        public string ExistingSortCode { get; set; }
        public string ExistingInstalmentsText { get; set; }
        public string ExistingPaymentDayText { get; set; }

        public bool NewDetailsEnabled
        {
            get => newDetailsEnabled;
            set {
                newDetailsEnabled = value;
                OnPropertyChanged(nameof(NewDetailsEnabled));
            }             
        }

        /// <summary>
        /// Method to get available plans from server and handle errors
        /// </summary>
        private void AvailablePlansFetched(Task<IEnumerable<AvailablePaymentPlan>> plans)
        {
            // A faulted or canceled fetch hides the frequency section and leaves AvailablePlans
            // and the dropdown as they were.
            if (plans.IsFaulted || plans.IsCanceled || !plans.IsCompleted)
            {
                FrequencyPlanStatus = false;
                AsyncHelper.RunAtUI(() => ((SetupADirectDebit)page).hideFrequencyDetails());
            }
            else
            {
                FrequencyPlanStatus = true;
                AsyncHelper.RunAtUI(() => ((SetupADirectDebit)page).showFrequencyDetails());
                if (plans.IsCompleted)
                {
                    // GetResult does not block here, because the continuation only runs after the
                    // task has finished.
                    var allPlans = plans.GetAwaiter().GetResult();
                    // Only Direct Debit plans are offered; the plans were already asked for the
                    // schedule's measured or unmeasured type.
                    AvailablePlans = allPlans.Where(x =>
                        x.Payment == AvailablePlanPaymentType.DirectDebit).ToList();
                }

                // An empty list is only logged. The page is still told the plans were fetched, and
                // the frequency dropdown is built with no entries.
                if (AvailablePlans == null || AvailablePlans.Count() == 0)
                {
                    LogHelper.Logger?.Warn("No available DD plans returned", $"measured: {details.ActiveSchedule.IsMeasured}, user: {UserContext.Current.CustomerReference}");
                }

                AsyncHelper.RunAtUI(() => ((SetupADirectDebit)page).PlansFetched());

                // Frequency names become dropdown text, with OnDemand shown as "Pay In Full", and
                // duplicates are removed, e.g. two Monthly plans give one "Monthly" entry.
                FrequencyItemSource = AvailablePlans
                    .Select(x => x.Frequency.ToString().ToLower() == "ondemand" ? "Pay In Full" : x.Frequency.ToString())
                    .Distinct()
                    .ToList();
                OnPropertyChanged(nameof(FrequencyItemSource));
                FrequencyDataAvailable = true;

                // Whichever fetch completes last sets NewDetailsEnabled: this one only when the
                // bank check is already over, and BankDetailsFetched every time.
                if (!CheckingForBankDetails)
                {
                    NewDetailsEnabled = !BankDetailsExist && AvailablePlans != null && AvailablePlans.Any();
                }
            }
        }

        public bool CheckingForBankDetails
        {
            get => checkingForBankDetails;
            set
            {
                checkingForBankDetails = value;
                OnPropertyChanged(nameof(CheckingForBankDetails));
            }
        }

        private void BankDetailsFetched(Task<IEnumerable<CustomerBankDetails>> bankDetails)
        {
            // Cleared first, so a plans fetch that finishes after this point sets
            // NewDetailsEnabled itself.
            CheckingForBankDetails = false;
            // On failure the bank section is hidden, but the existing-details checks below still
            // run.
            if (bankDetails.IsFaulted || bankDetails.IsCanceled || !bankDetails.IsCompleted)
            {
                ExistingBankDetailsStatus = false;
                AsyncHelper.RunAtUI(() => ((SetupADirectDebit)page).hideBankDetails());
            }
            else
            {
                AsyncHelper.RunAtUI(() => ((SetupADirectDebit)page).displayBankDetails());
                ExistingBankDetailsStatus = true;
                var customerBankDetails = bankDetails.GetAwaiter().GetResult().ToList();
                if (customerBankDetails != null)
                {
                    // Adds one entry per account as "Account ending " plus its number, then
                    // "Provide new details" last, so two accounts give three entries.
                    // SetupDirectDebit strips the same prefix to match a selection back to an
                    // account.
                    BankAccountItemSource = new List<string>();
                    foreach (var account in customerBankDetails)
                    {
                        BankAccountItemSource.Add("Account ending " + account.AccountNumber);
                    }
                    BankAccountItemSource.Add("Provide new details");
                    OnPropertyChanged(nameof(BankAccountItemSource));
                }
            }

            // Existing details are judged from the active schedule's bank account number, not from
            // the fetched list.
            if (details != null)
                BankDetailsExist = details.ActiveSchedule.BankDetails.AccountNumber != null;
            else
                BankDetailsExist = details != null;

            if (BankDetailsExist)
            {
                ShowExistingDetails = true;
                OnPropertyChanged(nameof(ShowExistingDetails));
            }
            // New details stay disabled while an account exists or while no plans have loaded.
            NewDetailsEnabled = !BankDetailsExist && AvailablePlans != null && AvailablePlans.Any();
        }
        /// <summary>
        /// Rebuilt by each successful BankDetailsFetched call and null until the first one.
        /// </summary>
        public IList<string> BankAccountItemSource { get; set; }
        /// <summary>
        /// Method to check if form is valid and calculate quotes to enable Submit button
        /// </summary>
        public bool IsModelValid
        {
            get => isValidModel; 
            set
            {
                isValidModel = value;
                OnPropertyChanged(nameof(IsModelValid));
            }
        }

        public bool IsModelValidSubmit
        {
            // Shares the isValidModel field with IsModelValid and raises the notification under
            // the IsModelValid name, so both report the same value.
            get => isValidModel;
            set
            {
                isValidModel = value;
                OnPropertyChanged(nameof(IsModelValid));
            }
        }

        public void CheckModelIsValid()
        {
            // There are two ways to be valid: fully entered new details with all three sort code
            // parts, or a chosen account whose text contains "**". Both also need Frequency and
            // PaymentDay, and each valid check starts a quote.
            var isValid = false;
            if (!string.IsNullOrWhiteSpace(AccountHolderName) &&
                !string.IsNullOrWhiteSpace(BankAccountNumber) &&
                Frequency != null && PaymentDay != null && IsSortCodeValid())
            {
                isValid = true;
                    CalculateQuote();
            }
            else if (BankDetailsToUse != null && BankDetailsToUse.Contains("**") && Frequency != null && PaymentDay != null)
            {
                isValid = true;
                    CalculateQuote();
            }
            
            // Set after CalculateQuote has started, so IsModelValid can become true while the
            // quote is still loading.
            IsModelValid = isValid;
        }

        /// <summary>
        /// Reads the signed-in customer's active schedule from UserContext, not the details passed
        /// to the constructor.
        /// </summary>
        public bool HasDD => UserContext.Current.CustomerDetails.ActiveSchedule.IsDirectDebit;
        /// <summary>
        /// Property for Show Change Details Link section
        /// </summary>
        public bool ShowChangeNewDetailsSection
        {
            get => showChangeNewDetailsSection;
            set
            {
                showChangeNewDetailsSection = value;
                OnPropertyChanged(nameof(ShowChangeNewDetailsSection));
            }
        }

        public string NextPaymentText
        {
            get
            {
                // Computed on each read from UserContext, with no change notification of its own.
                var dueAmount = UserContext.Current.CustomerDetails.ActiveSchedule.NextDueAmount.ToDisplayCurrency();
                var text = $"Your next Direct Debit of {dueAmount}";
                return text;
            }
        }

        public string NextPaymentDate
        {
            get
            {
                var dueDate = UserContext.Current.CustomerDetails.ActiveSchedule.NextPayment.ToDisplayDate(false);
                var text = $"will leave your account by {dueDate}";
                return text;
            }
        }

        //Button Object Properties
        /// <summary>
        /// Property for Quotes section
        /// </summary>
        public string QuoteText
        {
            get => quoteText;
            set
            {
                quoteText = value;
                OnPropertyChanged(nameof(QuoteText));
            }
        }

        public bool ShowExistingDetails
        {
            get => showExistingDetails;

            set
            {
                showExistingDetails = value;
                OnPropertyChanged(nameof(ShowExistingDetails));
            }
        }

        /// <summary>
        /// Picks the heading from ShowExistingDetails at the moment it is read.
        /// </summary>
        public string SectionHeadingText => ShowExistingDetails ? "Change your details" : "Please enter your details";

        /// <summary>
        /// Method to fetch and display payment plan quote to Users and Disable/Enable submit button
        /// </summary>
        private void CalculateQuote()
        {
            // Shown until a cached quote is rendered below or the fetched quote arrives.
            QuoteText = "Calculating...";
            OnPropertyChanged(nameof(QuoteText));

            // Maps the dropdown text back to the enum name; Enum.Parse throws for null or an
            // unknown name.
            var freq = Frequency == "Pay In Full" ? "OnDemand" : Frequency;
            var frequency = (CYVETO.Api.PublicInterface.Models.Enums.Frequency)Enum.Parse(typeof(CYVETO.Api.PublicInterface.Models.Enums.Frequency), freq);
            var plan = GetPlan(freq, PaymentDay);
            string planCode = plan?.Code;
            var selectedFrequency = Frequency;
            var day = PaymentDay;
            // For example, plan code "ABC" and day "15" give "ABC|15"; with no matching plan the
            // code is null and the key becomes "|15".
            var quoteKey = QuoteKey(planCode, day);

            // Quotes are cached per plan code and payment day, so only a repeated selection reuses
            // the cached quote rather than fetching again.
            if (!quotes.ContainsKey(quoteKey))
            {
                Task.Run(() =>
                UserController.GetPaymentPlanQuote(planCode, frequency, Convert.ToInt32(day)).ContinueWith(t => {
                    // Frequency and PaymentDay are captured before the request and compared when
                    // it returns, so a response for a selection the user has since changed is
                    // dropped and not cached.
                    if (Frequency == selectedFrequency && PaymentDay == day)
                        QuoteFetched(t);
                    })
                );

            }
            else
            {
                DisplayQuote(quotes[quoteKey], plan);
            }
        }
        
        private static string QuoteKey(string planCode, string paymentDay)
        {
            return planCode + "|" + paymentDay;
        }

        private void QuoteFetched(Task<PaymentPlanQuote> quoteTask)
        {
            // A failure only tells the page. Nothing is cached, so the next check with the same
            // key fetches again.
            if (quoteTask.IsFaulted || quoteTask.IsCanceled || !quoteTask.IsCompleted)
            {
                AsyncHelper.RunAtUI(() => ((SetupADirectDebit)page).Quotefailed());
            }
            else
            {
                // The plan is looked up again from the current selection, which matches the
                // request because results for an older selection are not passed here.
                var freq = Frequency == "Pay In Full" ? "OnDemand" : Frequency;
                var plan = GetPlan(freq, PaymentDay);
                string planCode = plan?.Code;

                // Without a matching plan the quote is neither cached nor shown.
                if (plan != null)
                {
                    var quote = quoteTask.GetAwaiter().GetResult();
                    //update the cache of quotes
                    quotes[QuoteKey(planCode, PaymentDay)] = quote; 
                    //act on updated quote
                    DisplayQuote(quote, plan);

                   
                    
                }
                    
                }
            }
        
        private AvailablePaymentPlan GetPlan(string frequency, string paymentDay)
        {
            // The lookup uses the current Frequency property, mapped from "Pay In Full" to
            // OnDemand as in the callers. It returns the first available plan with that frequency,
            // or null.
            var freq = Frequency == "Pay In Full" ? "OnDemand" : Frequency;
            var frequencyVal = (CYVETO.Api.PublicInterface.Models.Enums.Frequency)Enum.Parse(typeof(CYVETO.Api.PublicInterface.Models.Enums.Frequency), freq);
            // int.Parse throws for a null or non-numeric day, although the day does not affect
            // which plan is returned.
            var day = int.Parse(paymentDay);
            // AvailablePlans must be set; until the plans fetch succeeds, Where throws
            // ArgumentNullException.
            var plan = AvailablePlans.Where(x => x.Frequency == frequencyVal).FirstOrDefault(); 
            return plan;
        }

        private void DisplayQuote(PaymentPlanQuote quote, AvailablePaymentPlan plan)
        {
            // Bundles the quote, schedule and plan so that SetupDirectDebitDeclarationLogic can
            // decide which sentences apply.
            var request = new InstalmentsRequest
            {
                Details = quote,
                Schedule = details.ActiveSchedule,
                Plan = plan,
                Instalments = quote.Instalments
            };

            // Both spellings lead here because Frequency holds dropdown text; this branch always
            // ends by showing submit.
            if (Frequency == "OnDemand" || Frequency == "Pay In Full")
            {
                QuoteText = "You are about to change your payment plan to pay On Demand by Direct Debit. ";
                QuoteText += $"Your first payment will be {request.Details.FirstAmount.ToDisplayCurrency()}";
                if (SetupDirectDebitDeclarationLogic.ShouldShowFirstTakenOn(request))
                {
                    QuoteText += $"The first payment will be taken on {request.Details.FirstDate.Value.ToDisplayDate(false)}.";
                }

                AsyncHelper.RunAtUI(() => ((SetupADirectDebit)page).displaySubmit());
            }
            else
            {
                #region Declaration Text
                // Sentences are appended in a fixed order, each gated by its own rule, so a quote
                // can produce any mix of them.
                if (SetupDirectDebitDeclarationLogic.ShouldShowChangeSummary(request))
                {
                    QuoteText = "You are about to change your payment plan to pay " +
                        SetupDirectDebitDeclarationLogic.ToDisplayValue(request.Plan.Frequency) +
                        " by " + SetupDirectDebitDeclarationLogic.ToDisplayString(request.Plan.Payment) +
                        ". ";

                    if (SetupDirectDebitDeclarationLogic.ShouldShowPlanInstalments(request))
                    {
                        QuoteText += $" in {request.Plan.Instalments} instalments";
                    }
                }

                if (SetupDirectDebitDeclarationLogic.ShouldShowInstalmentsThisYear(request))
                {
                    // This assignment replaces any change summary built above instead of appending
                    // to it.
                    if (request.Plan.InstalmentsRemaining > 0)
                    {
                        QuoteText = $"Because we are part way through the year, you will pay {request.Plan.InstalmentsRemaining} instalments. ";
                    }

                    if (SetupDirectDebitDeclarationLogic.ShouldShowInstalmentsNextYear(request))
                    {
                        QuoteText += $"From April onwards your next bill will be spread across {SetupDirectDebitDeclarationLogic.Instalments(request.Plan.Frequency, request)} instalments. ";
                    }
                }

                if (SetupDirectDebitDeclarationLogic.ShouldShowInstalmentPlanFirstAmount(request))
                {
                    QuoteText += $"Your first payment will be {request.Details.FirstAmount.ToDisplayCurrency()}";
                    if (SetupDirectDebitDeclarationLogic.ShouldShowInstalmentPlanSubsequentAmounts(request))
                    {
                        QuoteText += $" which will be followed by subsequent payments of {request.Details.NextAmount.ToDisplayCurrency()}. ";
                    }
                }

                //when the account balance is in credit the Plan.NextAmonut will be negative
                //                                          and Plan.FirstAmount will be zero
                if (SetupDirectDebitDeclarationLogic.ShouldShowCreditMessage(request))
                {
                    // The credit figure comes from the schedule's TotalAmountDue, not from a quote
                    // amount.
                    QuoteText += $"Your account is currently in credit, {request.Schedule.TotalAmountDue.ToDisplayCurrency()} will be taken off your next bill, your instalment amounts will be updated when your next bill is ready.";
                }

                // When the plan.FirstAmount and the Plan.NextAmount both 0, the customer has paid their bill, and you have to use the TotalAmountDue
                if (SetupDirectDebitDeclarationLogic.ShouldShowZeroBalanceMessage(request))
                {
                    QuoteText += $"Your account balance is currently £0.00, your instalment amounts will be updated when your next bill is ready.";
                }

                if (SetupDirectDebitDeclarationLogic.ShouldShowFirstDueBy(request))
                {
                    QuoteText += $"The first payment is due by {request.Details.FirstDate.Value.ToDisplayDate(false)}.";
                }

                if (SetupDirectDebitDeclarationLogic.ShouldShowFirstTakenOn(request))
                {
                    QuoteText += $"The first payment will be taken on {request.Details.FirstDate.Value.ToDisplayDate(false)}.";
                }

                if (SetupDirectDebitDeclarationLogic.ShouldShowAnualPaymentMessage(request))
                {
                    QuoteText += $"You're next annual payment will be in April.";
                } 
                #endregion Declaration Text

                // Submit is shown whichever sentences applied.
                AsyncHelper.RunAtUI(() => ((SetupADirectDebit)page).displaySubmit());
            }

            // Raised once more after all the appends; each += has already notified through the
            // setter.
            OnPropertyChanged(nameof(QuoteText));
        }


        public string BankId { get; set; }

        /// <summary>
        /// Method to call schedule update API which sets up Direct Debit on user's account to be billed  
        /// </summary>
        public async void SetupDirectDebit()
        {
            var scheduleUpdateResult = false;

            var bankUpdateResult = false;
            
            // An account is treated as existing when its dropdown text contains "**". Anything
            // else, including no choice or "Provide new details", saves the entered details first.
            if(BankDetailsToUse == null || !BankDetailsToUse.Contains("**"))
            {
                bankUpdateResult = await UserController.UpdateBankDetails(new UpdateBankDetailsRequest
                {
                    AccountHolderName = AccountHolderName,
                    AccountNumber = BankAccountNumber,
                    SortCode = SortCode,
                    AccountId = UserContext.Current.CustomerDetails.AccountId,
                    ContractId = UserContext.Current.CustomerDetails.ActiveSchedule.ContractId
                });

                // The list is fetched again after saving, so that the Bankid of the account just
                // added can be found.
                var bankDetails = UserController.GetBankDetails();
                var customerBankDetails = bankDetails.GetAwaiter().GetResult().ToList();
                if (customerBankDetails != null)
                {
                    foreach (var acc in customerBankDetails)
                    {
                        // For example, "12345678" and "00005678" match, because both give "5678".
                        var acno = acc.AccountNumber;
                        // Matches the new account by comparing everything from the fifth character
                        // on; account numbers shorter than four characters never match.
                        if (acno.Length >= 4 && BankAccountNumber.Length >= 4 &&
                            acno.Substring(4) == BankAccountNumber.Substring(4))
                        {
                            BankId = acc.Bankid;
                            break;
                        }
                    }
                }
            }
            else
            {

                // An existing account needs no save, so the schedule update goes ahead.
                bankUpdateResult = true;

                var bankDetails = UserController.GetBankDetails();
                var customerBankDetails = bankDetails.GetAwaiter().GetResult().ToList();
                if (customerBankDetails != null)
                {
                    foreach (var acc in customerBankDetails)
                    {
                        // Strips the prefix added in BankDetailsFetched, e.g. "Account ending
                        // 1234" becomes "1234", and compares the result with each fetched account
                        // number.
                        if (acc.AccountNumber == BankDetailsToUse.Replace("Account ending ", ""))
                        {
                            BankId = acc.Bankid;
                            break;
                        }
                    }
                }
            }

            // The schedule is only updated after the bank step succeeded, and a failed save falls
            // through to the error text. If no account matched, BankId keeps its earlier value.
            if (bankUpdateResult)
            {
                var freq = Frequency == "Pay In Full" ? "OnDemand" : Frequency;
                var plan = GetPlan(freq, PaymentDay);
                scheduleUpdateResult = await UserController.UpdatePaymentSchedule(new UpdatePaymentScheduleRequest
                {
                    PlanCode = plan.Code,
                    PaymentFrequency = plan.Frequency,
                    ScheduleId = UserContext.Current.CustomerDetails.ActiveSchedule.Id.ToString(),
                    AccountId = UserContext.Current.CustomerDetails.AccountId,
                    ContractId = UserContext.Current.CustomerDetails.ActiveSchedule.ContractId,
                    BankId = BankId,
                    Day = int.Parse(PaymentDay)
                });
            }

            // & evaluates both flags, and either one false shows the failure text.
            if (bankUpdateResult & scheduleUpdateResult)
            {
                QuoteText = "We have set up your Direct Debit, thank you";

                // The thank-you text stays for five seconds; CallbackFunction returns false, so
                // the timer fires only once.
                Device.StartTimer(TimeSpan.FromSeconds(5), CallbackFunction);
                
                AsyncHelper.RunAtUI(() => ((SetupADirectDebit)page).hideSubmit());
                    }
            else
            {
                QuoteText = "Unfortunately something went wrong, please contact us";

                AsyncHelper.RunAtUI(() => ((SetupADirectDebit)page).hideSubmit());
                    }
                OnPropertyChanged(nameof(QuoteText));   
            }

        /// <summary>
        /// Runs from Device.StartTimer; returning false stops the timer after SetupDDComplete has
        /// been called.
        /// </summary>
        bool CallbackFunction()
        {
            ((SetupADirectDebit)page).SetupDDComplete();
            return false;
        }

        #endregion
    }
}
