// Stands in for Prism.Forms' Prism.Common.IPageAware (package Prism.Forms, not served here).
using Xamarin.Forms;

namespace Prism.Common
{
    /// <summary>Knows the page it acts for (a navigation service knows the page whose view model holds it).</summary>
    public interface IPageAware
    {
        Page Page { get; set; }
    }
}
