/*
 * Three registration next steps, numbered Restart 0, ConfirmationNeeded 1 and Finished 2.
 */
namespace ZalriFen.Frontend.Shared.Modules.Registration.Enums
{
    public enum RegistrationAction
    {
        Restart,
        ConfirmationNeeded,
        Finished
    }
}
