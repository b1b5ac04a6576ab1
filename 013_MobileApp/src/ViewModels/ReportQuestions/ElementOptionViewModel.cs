/*
 * Wraps one selectable option for display and tracks whether it is selected, raising a change only
 * when the selection actually flips.
 */
using GalaSoft.MvvmLight;
using MobileApp.Contracts.Models;

namespace MobileApp.ViewModels.ReportQuestions
{
    public class ElementOptionViewModel : ViewModelBase
    {
        public ElementOptionViewModel(IElementOptionModel option)
        {
            _option = option;
        }

        #region Fields

        private IElementOptionModel _option;
        private bool _isSelected;

        #endregion

        #region Properties

        /// <summary>
        /// Always ends in a newline, so a missing option shows as a single blank line instead of
        /// throwing.
        /// </summary>
        public string Label => (Option?.Label ?? string.Empty) + "\n";

        public IElementOptionModel Option => _option;

        public bool Selected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(() => Selected);
                }
            }
        }

        #endregion
    }
}
