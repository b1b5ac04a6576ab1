namespace MobileApp.Shared.Templates.Transfer;

public partial class StoredTransferTemplates : ResourceDictionary
{
}
