using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.Investments;

namespace MobileApp.Shared.Views.Phone.Investments
{
    /// <summary>
    /// Detail page showing complete information about a single investment holding.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvestmentHoldingDetailPage : BaseContentPage
    {
        /// <summary>
        /// Every label binds through this path from the page's BindingContext, so the view model
        /// must expose an InvestmentManager property whose SelectedInvestmentHolding carries the
        /// listed properties; renaming either breaks every label at runtime.
        /// </summary>
        private const string SelectedHoldingPath = "InvestmentManager.SelectedInvestmentHolding";

        /// <summary>
        /// Initializes a new instance of the <see cref="InvestmentHoldingDetailPage"/> class.
        /// </summary>
        /// <param name="viewModel">The view model for this page.</param>
        public InvestmentHoldingDetailPage(InvestmentHoldingDetailViewModel viewModel)
            : base("Investment holding detail")
        {
            InitializeComponent();
            // Replaces whatever InitializeComponent placed in Content, so any Content declared in
            // the page's XAML is discarded.
            Content = CreateHoldingDetailsView();
            // Set after the labels exist so they resolve against it; labels inherit this context
            // through the ScrollView and stack layout.
            BindingContext = viewModel;
        }

        /// <summary>
        /// Builds the section that displays the values of the selected holding.
        /// </summary>
        private static View CreateHoldingDetailsView()
        {
            var layout = new VerticalStackLayout();

            layout.Children.Add(CreateBoundLabel("Description"));
            layout.Children.Add(CreateBoundLabel("Value"));
            layout.Children.Add(CreateBoundLabel("YtdProfitLoss"));
            layout.Children.Add(CreateBoundLabel("HistoricProfitLoss"));
            layout.Children.Add(CreateBoundLabel("YtdPercentage"));
            layout.Children.Add(CreateBoundLabel("HistoricPercentage"));

            // Wrapped in a ScrollView so the six labels remain reachable on short screens.
            return new ScrollView { Content = layout };
        }

        /// <summary>
        /// Creates a label whose text is bound to a property of the selected holding.
        /// </summary>
        /// <param name="propertyName">The holding property to display.</param>
        private static Label CreateBoundLabel(string propertyName)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, $"{SelectedHoldingPath}.{propertyName}");
            return label;
        }
    }
}
