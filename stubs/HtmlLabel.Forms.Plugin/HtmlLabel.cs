// Stand-in for the Xam.Plugin.HtmlLabel package: a label whose Text is HTML. A phone renders the markup; here it is
// a plain Xamarin.Forms label showing the text as given.
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label
    {
    }
}
