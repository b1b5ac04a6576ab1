/*
 * Four uppercase values select the view mode: CREATE, CHANGE, LOGIN or CLEAR.
 */
namespace MobileApp
{
    public enum PinViewType
    {
        CREATE,
        CHANGE,
        LOGIN,
        CLEAR
    }
}
