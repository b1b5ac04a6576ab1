/*
 * Single-method contract that changes the theme, chosen by an integer.
 */
namespace MobileApp {
    public interface IChangeTheme {
        void changeTheme(int theme);
    }
}
