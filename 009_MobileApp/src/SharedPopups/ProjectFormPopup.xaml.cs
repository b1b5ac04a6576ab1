/*
 * Code-behind for a XAML popup, compiled ahead of time; its constructor only builds the markup's
 * elements.
 */
using Application.MobileApp.DTOs;
using MobileApp.SharedPopupsViewModels;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.SharedPopups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectFormPopup
    {
        public ProjectFormPopup()
        {
            // Named XAML elements stay null until this call creates them.
            InitializeComponent();
        }
    }
}
