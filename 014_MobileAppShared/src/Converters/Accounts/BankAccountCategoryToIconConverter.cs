/*
 * Maps each BankAccountCategory to the name of its icon image. A value of any other type throws
 * NotImplementedException. An enum value outside the eight listed members, such as an integer cast
 * to the enum, throws ArgumentOutOfRangeException.
 */
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;

namespace MobileApp.Shared.Converters.Accounts
{
    /// <summary>
    /// A Maui value converter to convert a <see cref="BankAccountCategory"/> to an icon.
    /// </summary>
    public class BankAccountCategoryToIconConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BankAccountCategory bankAccountCategory;
            // Null and non-enum values are not mapped to a fallback icon; they throw. A binding
            // that can be null must therefore avoid this converter or supply a fallback value.
            if (value is BankAccountCategory)
            {
                bankAccountCategory = (BankAccountCategory)value;
            }
            else
            {
                throw new NotImplementedException();
            }

            switch (bankAccountCategory)
            {
                case BankAccountCategory.CHECKEN:
                    return "icon_coin_stack";
                case BankAccountCategory.SPAARPOT:
                    return "icon_piggy";
                case BankAccountCategory.SPAREN:
                    return "icon_flower";
                case BankAccountCategory.BELEGGEN:
                    return "icon_tabbar_overview";
                case BankAccountCategory.HYPOTHEEK:
                    return "icon_shield";
                // HYPOTHEEK and HYPOTHEEK_HP are kept apart and get different icons.
                case BankAccountCategory.HYPOTHEEK_HP:
                    return "icon_sundown";
                case BankAccountCategory.INSTANT_PAYMENT:
                    return "icon_instant_payment";
                case BankAccountCategory.KANTOOR:
                    return "icon_office";
                default:
                    // A member added to BankAccountCategory without a case here throws at runtime
                    // instead of showing an icon.
                    throw new ArgumentOutOfRangeException(nameof(bankAccountCategory), bankAccountCategory, null);
            }
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
