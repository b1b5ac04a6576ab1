/*
 * Shows a blank page in the app's default page style, with its background color taken from the
 * current content's default page design. The appear and disappear hooks only call the base page.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using Xamarin.Forms;

namespace MobileApp.Ui.Pages
{
	/// <summary>
	/// Page with an empty layout.
	/// </summary>
	public class EmptyPage : ContentPageExtended
	{
		#region Public contructors

		/// <summary>
		/// Default contructor.
		/// </summary>
		public EmptyPage() : base(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
		{
			this.BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Background.BackgroundColor);

			// An empty stack layout anchored top-left gives the page content that draws nothing
			// but the background.
			this.Content = new StackLayoutDefault
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};
		}

		#endregion

		#region Protected methods

		/// <see cref="ContentPageExtended"/>
		protected override void AppearedHook()
		{
			base.AppearedHook();
		}

		/// <see cref="ContentPageExtended"/>
		protected override void DisappearedHook()
		{
			base.DisappearedHook();
		}

		#endregion
	}
}
