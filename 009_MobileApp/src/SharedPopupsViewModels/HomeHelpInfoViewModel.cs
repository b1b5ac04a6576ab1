/*
 * Drives a help popup that shows one of three help topics, chosen by the "SelectedOption"
 * navigation parameter. OnNavigatedTo stores the option and calls DefineLoadContent, which fills
 * the title and text properties and switches between a text layout and an image layout through two
 * visibility flags. Each property setter raises a change notification only when the value actually
 * differs, so the bound view refreshes just the parts that changed.
 */
using MobileApp.ViewModels;
using Prism.Navigation;

namespace MobileApp.SharedPopupsViewModels
{
    public class HomeHelpInfoViewModel : BasePopupViewModel, INavigatedAware
    {
        #region ViewModel data blocks

        private string _helpTextToDisplay;

        private string _helpTitleToDisplay;

        /// <summary>
        /// DefineLoadContent sets this flag and IsImageHelpVisible as an opposite pair, so for a
        /// known option exactly one layout is shown.
        /// </summary>
        private bool _isContentHelpVisible;

        private bool _isImageHelpVisible;

        /// <summary>
        /// Raw string taken from navigation; only "0", "1" and "2" are acted on.
        /// </summary>
        private string _selectedOption;
        #endregion ViewModel data blocks

        #region Public properties

        public string HelpTextToDisplay
        {
            get => _helpTextToDisplay;
            set
            {
                if (_helpTextToDisplay != value)
                {
                    _helpTextToDisplay = value;
                    RaisePropertyChanged(nameof(HelpTextToDisplay));
                }
            }
        }

        public string HelpTitleToDisplay
        {
            get => _helpTitleToDisplay;
            set
            {
                if (_helpTitleToDisplay != value)
                {
                    _helpTitleToDisplay = value;
                    RaisePropertyChanged(nameof(HelpTitleToDisplay));
                }
            }
        }

        public bool IsContentHelpVisible
        {
            get => _isContentHelpVisible;
            set
            {
                if (_isContentHelpVisible != value)
                {
                    _isContentHelpVisible = value;
                    RaisePropertyChanged(nameof(IsContentHelpVisible));
                }
            }
        }

        public bool IsImageHelpVisible
        {
            get => _isImageHelpVisible;
            set
            {
                if (_isImageHelpVisible != value)
                {
                    _isImageHelpVisible = value;
                    RaisePropertyChanged(nameof(IsImageHelpVisible));
                }
            }
        }
        #endregion Public properties

        #region Private data blocks

        /// <summary>
        /// User-facing Spanish help copy: option "2" shows the folder text and option "1" the
        /// subfolder text.
        /// </summary>
        private readonly string FoldersHelpText = "Las carpetas te ayudarán a mejorar tu organización, dentro de cada carpeta podrás crear tantas subcarpetas como necesites. Presiona el botón '+' para crear nuevas carpetas";

        private readonly string SubfoldersHelpText = "Las subcarpetas te ayudarán a mejorar tu organización con las tareas, dentro de cada subcarpeta podrás crear tantas tareas como necesites. Presiona el botón '+' para crear nuevas subcarpetas";

        /// <summary>
        /// Title for option "0", which shows an image instead of body text, so it has no matching
        /// text field.
        /// </summary>
        private readonly string ColorsHelpTitle = "Semáforo  Personal";

        private readonly string FoldersHelpTitle = "Carpetas";

        private readonly string SubfoldersHelpTitle = "Subcarpetas";
        #endregion Private data blocks

        public HomeHelpInfoViewModel(INavigationService navigationService) : base(navigationService) { }

        #region Private methods

        /// <summary>
        /// Maps the option to content: "2" gives folders, "1" gives subfolders and "0" gives the
        /// image-based colour help. Any other value, null included, matches no case and leaves
        /// every property as it was.
        /// </summary>
        private void DefineLoadContent()
        {
            switch (_selectedOption)
            {
                case "2":
                    HelpTextToDisplay = FoldersHelpText;
                    HelpTitleToDisplay = FoldersHelpTitle;
                    IsImageHelpVisible = false;
                    IsContentHelpVisible = true;
                    break;

                case "1":
                    HelpTextToDisplay = SubfoldersHelpText;
                    HelpTitleToDisplay = SubfoldersHelpTitle;
                    IsImageHelpVisible = false;
                    IsContentHelpVisible = true;
                    break;

                // HelpTextToDisplay is not set here, so it keeps whatever it held before; it is
                // hidden because IsContentHelpVisible becomes false.
                case "0":
                    HelpTitleToDisplay = ColorsHelpTitle;
                    IsImageHelpVisible = true;
                    IsContentHelpVisible = false;
                    break;
            }
        }
        #endregion Private methods

        #region Prism

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Content is updated only when the parameter is present as a string; otherwise the popup
        /// keeps its defaults, which are null text and both layouts hidden.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.TryGetValue("SelectedOption", out string tempSelectedOption))
            {
                _selectedOption = tempSelectedOption;
                DefineLoadContent();
            }
        }
        #endregion Prism
    }
}
