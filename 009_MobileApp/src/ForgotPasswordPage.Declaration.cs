using ValtaTra.Engage.Portable;
using System.CodeDom.Compiler;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Resx;

namespace MobileApp
{
    public partial class ForgotPasswordPage : ForgotPasswordPageXaml
    {
    }
}
