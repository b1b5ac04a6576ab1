/*
 * Shell page that takes the isSingleBankAccount navigation query value and hands it to its direct
 * debit list view model.
 */
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.DirectDebit;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.DirectDebit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(IsSingleBankAccount), "isSingleBankAccount")]
    public partial class AccountDetailActionDirectDebitListPage : BaseContentPage
    {
        #region Constructor, Destructor, Methods

        public AccountDetailActionDirectDebitListPage()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        public bool IsSingleBankAccount
        {
            set
            {
                // The value is forwarded only when the binding context is already this view model;
                // otherwise it is dropped, because the write-only property keeps no copy.
                if (this.BindingContext is AccountDetailActionDirectDebitListViewModel viewModel)
                {
                    viewModel.IsSingleBankAccount = value;
                }
            }
        }

        #endregion
    }
}
