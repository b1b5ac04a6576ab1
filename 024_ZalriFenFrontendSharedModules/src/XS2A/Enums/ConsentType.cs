/*
 * Lists the consent kinds as named; an unset value defaults to Ais.
 */
namespace ZalriFen.Frontend.Shared.Modules.XS2A.Enums
{
    public enum ConsentType
    {
        Ais,
        Pis,
        PisCancel,
        Piis
    }
}
