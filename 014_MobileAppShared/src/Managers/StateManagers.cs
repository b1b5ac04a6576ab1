/*
 * Holds what one page picks, such as a card, a message, an announcement, an error, a direct debit
 * or an office, so the later pages of its flow can read it back. Nothing is fetched here: callers
 * set the observable properties, and their generated setters raise change notifications. Some
 * classes fill display or accessibility texts in change hooks as soon as the pick is set. Reset
 * returns each class to empty; where a hook exists, clearing the source property also runs the
 * hook, which clears the derived values with it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Accounts.Details.Actions.DirectDebit;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Enums;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;

namespace MobileApp.Shared.Managers;

// Managers that carry what one page picked to the next pages of its flow.

public partial class AuthenticationManager : ObservableObject, IAuthenticationManager
{
    [ObservableProperty]
    public partial CardInfoModel SelectedCard { get; set; }

    public void Reset()
    {
        SelectedCard = null;
    }
}

public partial class MessageManager : ObservableObject, IMessageManager
{
    [ObservableProperty]
    public partial CommunicationMessageModel SelectedMessage { get; set; }

    public void Reset()
    {
        SelectedMessage = null;
    }
}

public partial class OverviewManager : ObservableObject, IOverviewManager
{
    [ObservableProperty]
    public partial AnnouncementModel SelectedAnnouncement { get; set; }

    [ObservableProperty]
    public partial bool AnnouncementsInitialized { get; set; }

    [ObservableProperty]
    public partial bool FavoritesInitialized { get; set; }

    /// <summary>
    /// The two flags are cleared as well, so both read as not loaded again after a reset.
    /// </summary>
    public void Reset()
    {
        SelectedAnnouncement = null;
        AnnouncementsInitialized = false;
        FavoritesInitialized = false;
    }
}

/// <summary>
/// What the error page shows and what its buttons do.
/// </summary>
public partial class ErrorManager : ObservableObject, IErrorManager
{
    [ObservableProperty]
    public partial string Title { get; set; }

    [ObservableProperty]
    public partial string Message { get; set; }

    [ObservableProperty]
    public partial MessageModel MessageModel { get; set; }

    [ObservableProperty]
    public partial Action RetryCallback { get; set; }

    [ObservableProperty]
    public partial Action CancelCallback { get; set; }

    /// <summary>
    /// A server message gives the title and text.
    /// </summary>
    partial void OnMessageModelChanged(MessageModel value)
    {
        // A null model leaves Title and Message as they are. The hook runs only when the new model
        // differs from the current one, so assigning the same instance again does not copy its
        // texts over a Title changed since.
        if (value != null)
        {
            Title = value.Title;
            Message = value.Text;
        }
    }

    public void Reset()
    {
        Title = null;
        Message = null;
        MessageModel = null;
        RetryCallback = null;
        CancelCallback = null;
    }
}

/// <summary>
/// The direct debit picked and what the user does with it; the descriptions follow the pick.
/// </summary>
public partial class DirectDebitManager : ObservableObject, IDirectDebitManager
{
    [ObservableProperty]
    public partial DirectDebitActionType? Type { get; set; }

    [ObservableProperty]
    public partial DirectDebitModel SelectedDirectDebit { get; set; }

    [ObservableProperty]
    public partial DirectDebitRefusalStatus? RefuseStatus { get; set; }

    [ObservableProperty]
    public partial string FromDescription { get; set; }

    [ObservableProperty]
    public partial string DirectDebitTypeDescription { get; set; }

    partial void OnSelectedDirectDebitChanged(DirectDebitModel value)
    {
        // A null debit, or one without a creditor, gives a null FromDescription. Any type other
        // than European gets the Belgian text.
        FromDescription = value?.Creditor?.Name;
        DirectDebitTypeDescription = value == null
            ? null
            : value.Type == DirectDebitType.European
                ? AppResources.account_detail_action_direct_debit_details_direct_debit_european
                : AppResources.account_detail_action_direct_debit_details_direct_debit_belgian;
    }

    public void Reset()
    {
        Type = null;
        // FromDescription and DirectDebitTypeDescription are not cleared directly: setting
        // SelectedDirectDebit to null runs the change hook, which sets both to null when a debit
        // was selected.
        SelectedDirectDebit = null;
        RefuseStatus = null;
    }
}

/// <summary>
/// The office shown, with what screen readers say of it and whether it is open now.
/// </summary>
public partial class OfficeManager : ObservableObject, IOfficeManager
{
    [ObservableProperty]
    public partial OfficeInfoModel Office { get; set; }

    [ObservableProperty]
    public partial string AccessibilityOfficeAddress { get; set; }

    [ObservableProperty]
    public partial string AccessibilityOfficeAvailableServices { get; set; }

    [ObservableProperty]
    public partial OpeningHourType OpenStatus { get; set; }

    partial void OnOfficeChanged(OfficeInfoModel value)
    {
        // Blank address parts, such as a missing bus number, are dropped before joining, so the
        // spoken address has no double spaces. Services are joined with a comma.
        var contact = value?.ContactInfo;
        AccessibilityOfficeAddress = contact == null
            ? null
            : string.Join(" ", new[] { contact.Street, contact.StreetNumber, contact.Bus, contact.ZipCode, contact.City }.Where(part => !string.IsNullOrWhiteSpace(part)));
        AccessibilityOfficeAvailableServices = value?.AvailableServices == null ? null : string.Join(", ", value.AvailableServices);
        // DateTime.Now is read once, when the office is set. Nothing here recomputes OpenStatus
        // later, so it reflects that moment.
        OpenStatus = GetOpenStatus(value, DateTime.Now);
    }

    /// <summary>
    /// The kind of the opening hours the moment falls in (open, by appointment); closed outside them.
    /// </summary>
    public static OpeningHourType GetOpenStatus(OfficeInfoModel office, DateTime moment)
    {
        var hours = office?.OpeningDays?.OpeningDays;
        // A missing model, day table or weekday entry, or a null entry for the day, all mean
        // closed.
        if (hours == null || !hours.TryGetValue(moment.DayOfWeek, out var today) || today == null)
        {
            return OpeningHourType.Closed;
        }

        // Each period runs from OpeningHour up to but not including ClosingHour. With a single
        // period of 09:00 to 12:00, a moment at 12:00 falls outside it and gives Closed. When
        // periods overlap, the first match wins.
        var hour = today.FirstOrDefault(period => period.OpeningHour <= moment.TimeOfDay && moment.TimeOfDay < period.ClosingHour);
        return hour?.OpeningHourType ?? OpeningHourType.Closed;
    }

    public void Reset()
    {
        // Clearing Office runs the change hook, which nulls both accessibility texts and sets
        // OpenStatus to Closed through GetOpenStatus with a null office.
        Office = null;
    }
}
