/*
 * Adapts a MobilePaymentBankAccountModel into a new BankAccountModel, so views and converters
 * built for bank accounts can show a mobile payment account. Any other value is passed through
 * unchanged.
 */
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Models;

namespace MobileApp.Shared.Converters.Accounts
{
    /// <summary>
    /// A Maui value converter used to convert <see cref="MobilePaymentBankAccountModel"/> to a <see cref="BankAccountModel"/>.
    /// </summary>
    public class MobilePaymentBankAccountConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not MobilePaymentBankAccountModel mobilePaymentBankAccount)
            {
                // Passing other values through means a binding that already holds a
                // BankAccountModel still works.
                return value;
            }

            // A new model is created on every call, and only these six properties are copied. The
            // source's BankAccountNumber fills BankAccountNumberIban, and BankAccountName fills
            // NameHolder. Every other BankAccountModel property keeps its default.
            BankAccountModel bankAccount = new BankAccountModel
            {
                Category = mobilePaymentBankAccount.Category,
                BankAccountNumberIban = mobilePaymentBankAccount.BankAccountNumber,
                NameHolder = mobilePaymentBankAccount.BankAccountName,
                TypeDescription = mobilePaymentBankAccount.BankAccountTypeDescription,
                UserDescription = mobilePaymentBankAccount.BankAccountUserDescription,
                Balance = mobilePaymentBankAccount.Balance ?? 0,
            };

            return bankAccount;
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
