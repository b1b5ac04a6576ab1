/*
 * Flow choices held in IRegistrationManager.SelectedFlow; Itsme is 0, the default value.
 */
namespace MobileApp.Shared.Models.Register
{
    public enum FlowSelectionType
    {
        Itsme,
        Online,
        Scan,
        Numbers,
        Pro
    }
}
