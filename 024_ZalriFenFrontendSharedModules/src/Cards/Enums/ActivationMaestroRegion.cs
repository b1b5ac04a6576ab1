/*
 * Regions a card can be activated for; None is zero and so the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.Cards.Enums
{
    public enum ActivationMaestroRegion
    {
        None,
        Europe,
        Global
    }
}
