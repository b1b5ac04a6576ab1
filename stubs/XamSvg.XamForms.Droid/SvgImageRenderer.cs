// Stand-in for XamSvg.XamForms.Droid: InitializeForms, which the head calls at start.
namespace XamSvg.XamForms.Droid
{
    public class SvgImageRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static void InitializeForms() => IsInitialized = true;
    }
}
