/*
 * Shows a master/detail page whose master pane pops over the detail, and records the screen's
 * dimensions once.
 */
#region Using Directives

using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace MobileApp.Views
{
	public partial class RootPage : MasterDetailPage
    {
        #region Constructors

        public RootPage()
        {
            InitializeComponent();

            MasterBehavior = MasterBehavior.Popover;
        }

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);

			// Determine Device Boundaries
			if (!App.DeviceWidth.HasValue || !App.DeviceHeight.HasValue)
			{
				// Min/max ignores orientation: 800x400 or 400x800 both store width 400, height
				// 800; once both are set, later sizes are ignored.
				App.DeviceWidth = Math.Min(width, height);
				App.DeviceHeight = Math.Max(width, height);
			}
		}

		#endregion
	}
}
