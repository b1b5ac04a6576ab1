/*
 * Partial class whose constructor only builds its XAML-declared content.
 */
namespace MobileApp.Shared.Templates.Card.Details
{
    public partial class CardLimitTemplates 
    {
        public CardLimitTemplates()
        {
            InitializeComponent();
        }
    }
}
