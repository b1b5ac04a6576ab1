using ZalriFen.Frontend.Shared.Modules.XS2A.Models;

namespace MobileApp.Shared.Models.PSD2;

/// <summary>
/// The accounts a third party asks one kind of access to (balances, transactions …).
/// </summary>
public record PermissionGroup(string Title, List<XS2AAccountModel> Accounts);
