/*
 * Exposes one static method, which performs no work.
 */
using Xamarin.Forms;

namespace MobileApp.Android
{
    public static class Startup
    {
        public static void InitializeAssembly() {}
    }
}
