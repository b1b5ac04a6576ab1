using MobileApp.Shared.Models.Transfer.To;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace MobileApp.Shared.Templates.Profile
{
    /// <summary>
    ///     Template selector for displaying different types of items in the beneficiaries list.
    /// </summary>
    public class ProfileBeneficiariesListTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        ///     Gets or sets the data template for beneficiary headers.
        /// </summary>
        public DataTemplate BeneficiaryHeaderDataTemplate { get; set; }

        /// <summary>
        ///     Gets or sets the data template for beneficiaries.
        /// </summary>
        public DataTemplate BeneficiaryDataTemplate { get; set; }

        /// <summary>
        ///     Gets or sets the data template for search results.
        /// </summary>
        public DataTemplate SearchResultsDataTemplate { get; set; }

        /// <summary>
        ///     Selects the appropriate data template based on the item type.
        /// </summary>
        /// <param name="item">The item to be displayed.</param>
        /// <param name="container">The container view.</param>
        /// <returns>The selected data template.</returns>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Matching is by runtime type and the first matching case wins, so a row type deriving
            // from more than one of these types gets the template of the earliest case.
            switch (item)
            {
                case BeneficiaryHeader:
                    return this.BeneficiaryHeaderDataTemplate;
                case BeneficiaryModel:
                    return this.BeneficiaryDataTemplate;
                case SearchResultsHeader:
                    return this.SearchResultsDataTemplate;
                // Unknown row types fail loudly rather than falling back to a default template. A
                // new row type added to the list must get its own case here, or rendering throws.
                // A null item also lands here.
                default:
                    throw new ArgumentOutOfRangeException(nameof(item), item, null);
            }
        }
    }
}
