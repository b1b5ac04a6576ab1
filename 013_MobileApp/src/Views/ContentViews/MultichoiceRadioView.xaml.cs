using MobileApp.ViewModels.ReportQuestions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views.ContentViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MultichoiceRadioView : ContentView
	{
		private bool _minimisedStyles = false;

		public MultichoiceRadioView ()
		{
			InitializeComponent ();
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();

			// If we're setting the bindingcontext to this view & the ReportQuestionViewModel has set this flag to be in small mode view
			if (BindingContext != null && BindingContext is ReportQuestionViewModel && (BindingContext as ReportQuestionViewModel).DisplayModeSmall)
			{
				// If we haven't already set the styles to minimised - theses aren't in the Resources further up the tree so need to set manually
				if (!_minimisedStyles) {
					// The XAML reads these three keys as DynamicResource, so replacing them
					// restyles elements already built; StaticResource would keep full-size styles.
					Resources ["RadioInputLabel"] = Resources ["RadioInputLabelMin"];
					Resources ["RadioInputElement"] = Resources ["RadioInputElementMin"];
					Resources ["InputElementBackStack"] = Resources ["InputElementBackStackMin"];

					// Never cleared, so the swap runs at most once per view.
					_minimisedStyles = true;
				}
			}
		}
	}
}
