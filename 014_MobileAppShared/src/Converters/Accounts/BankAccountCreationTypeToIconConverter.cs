/*
 * Maps a BankAccountCreationType to the name of its icon image, grouping the creation types that
 * share an icon. Any value that is not this enum throws NotImplementedException. Enum values
 * without their own case fall back to the coin stack icon.
 */
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums;

namespace MobileApp.Shared.Converters.Accounts
{
    /// <summary>
    /// A Maui value converter to convert a <see cref="BankAccountCreationType"/> to an icon.
    /// </summary>
    public class BankAccountCreationTypeToIconConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BankAccountCreationType type;
            // Null does not match the type test, so it throws here like any other non-enum value.
            if (value is BankAccountCreationType)
            {
                type = (BankAccountCreationType)value;
            }
            else
            {
                throw new NotImplementedException();
            }

            switch (type)
            {
                // checkenrekening
                case BankAccountCreationType.Account:
                case BankAccountCreationType.AccountOnline:
                case BankAccountCreationType.InstantPayment:
                case BankAccountCreationType.Index:
                    // The default branch returns the same icon, so these four cases only make the
                    // grouping visible and do not change the result.
                    return "icon_coin_stack";

                // spaarrekening
                case BankAccountCreationType.Savings:
                case BankAccountCreationType.SavingsBunq:
                case BankAccountCreationType.SavingsFixed:
                case BankAccountCreationType.SavingsKeuzesparen:
                case BankAccountCreationType.SavingsPrimaOnline:
                case BankAccountCreationType.SavingsSDG:
                case BankAccountCreationType.SpaarreservePretTop:
                case BankAccountCreationType.SpaarreservePretMaxi:
                case BankAccountCreationType.SpaarrekeningPret4Jong:
                    // Nine creation types share the piggy icon.
                    return "icon_piggy";

                // spaarrekening met spaarrente
                case BankAccountCreationType.SpaarrekeningJeugdtoekomst:
                case BankAccountCreationType.SpaarrekeningGroeiJeugdtoekomst:
                    return "icon_flower";

                // hypothecaire lening
                case BankAccountCreationType.HypothecaireLening:
                    return "icon_sundown";

                // unknown iban maar beleggen
                case BankAccountCreationType.VermogensSpreiding:
                    // VermogensSpreiding gets the same icon name that the account category
                    // converter uses for KANTOOR.
                    return "icon_office";

                // default {alle producten in segment credits en overige}
                default:
                    // Unlike the category converter, an unlisted value never throws here; it
                    // always gets the coin stack icon.
                    return "icon_coin_stack";
            }
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
