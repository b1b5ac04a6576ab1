using MobileApp.Common.ApiContainer;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// A page with nothing on it, in the background colour of the content's design: what PageManager opens
    /// when an entry or element has no page of its own, as the Xamarin.Forms generation's EmptyPage.
    /// </summary>
    public class EmptyPage : ContentPageExtended
    {
        public EmptyPage() : base(null, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Background.BackgroundColor);
            Content = new VerticalStackLayout();
        }
    }
}
