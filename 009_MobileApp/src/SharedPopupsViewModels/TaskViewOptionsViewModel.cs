/*
 * Backs a popup with two Syncfusion segmented item lists, one for the task view type and one for
 * sorting, and announces a view change to the rest of the app. The constructor fills TypeViewIcons
 * and TypeSortingIcons with icon-font items and sets both selected indexes to 0.
 * ChangeTaskViewTypeCommand wraps the current SelectededView in a TaskChangeViewApplicationDTO and
 * publishes it on TaskChangeViewEvent through the event aggregator. SelectedShortBy is not read by
 * the command.
 */
using Application.MobileApp.Events;
using MobileApp.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using System.Collections.ObjectModel;
using Syncfusion.XForms.Buttons;
using System.Drawing;

namespace MobileApp.SharedPopupsViewModels
{
    public class TaskViewOptionsViewModel : BasePopupViewModel, INavigatedAware
    {
        #region Attributes

        /// <summary>
        /// Index of the chosen sorting item, starting at 0.
        /// </summary>
        private int _selectedShortBy;
        /// <summary>
        /// Index of the chosen view item; ChangeTaskViewType reads this field when it publishes.
        /// </summary>
        private int _selectededView;

        #endregion Attributes

        #region PublicProperties

        public int SelectedShortBy
        {
            get { return _selectedShortBy; }
            set
            {
                if (_selectedShortBy != value)
                {
                    _selectedShortBy = value;
                    RaisePropertyChanged("SelectedShortBy");
                }
            }
        }

        public int SelectededView
        {
            get { return _selectededView; }
            set
            {
                if (_selectededView != value)
                {
                    _selectededView = value;
                    RaisePropertyChanged("SelectededView");
                }
            }
        }

        private ObservableCollection<SfSegmentItem> _typeSortingIcons;

        public ObservableCollection<SfSegmentItem> TypeSortingIcons
        {
            get { return _typeSortingIcons; }
            set
            {
                if (_typeSortingIcons != value)
                {
                    _typeSortingIcons = value;
                    RaisePropertyChanged("TypeSortingIcons");
                }
            }
        }

        private ObservableCollection<SfSegmentItem> _typeViewIcons;

        public ObservableCollection<SfSegmentItem> TypeViewIcons
        {
            get { return _typeViewIcons; }
            set
            {
                if (_typeViewIcons != value)
                {
                    _typeViewIcons = value;
                    RaisePropertyChanged("TypeViewIcons");
                }
            }
        }

        public DelegateCommand ChangeTaskViewTypeCommand { get; private set; }

        #endregion PublicProperties

        //Constructor
        #region Constructor

        public TaskViewOptionsViewModel(INavigationService navigationService) : base(navigationService)
        {
            InitializeProperties();
            InitializeCommands();
        }

        #endregion Constructor

        #region Commands

        public void InitializeCommands()
        {
            ChangeTaskViewTypeCommand = new DelegateCommand(ChangeTaskViewType);
        }

        private void ChangeTaskViewType()
        {
            // The DTO carries only the view index, so subscribers get the value last set, for
            // example 1 after the second view item is chosen. The method does not navigate back.
            var applicationDTO = new TaskChangeViewApplicationDTO(_selectededView);
            EventAggregator.GetEvent<TaskChangeViewEvent>().Publish(applicationDTO);
        }

        public void InitializeProperties()
        {
            // Both fields already default to 0, so these assignments raise no change notification;
            // they only make the starting index explicit.
            SelectededView = 0;
            SelectedShortBy = 0;
            // Every item below uses this font family for its icon, and IconFont holds the
            // character drawn from that font.
            var fontFamily = "icons.ttf";
            // Two view items, each with a white icon at size 25 and a black caption at size 10.
            // Color.FromArgb with three arguments builds an opaque RGB color.
            TypeViewIcons = new ObservableCollection<SfSegmentItem>
            {
                new SfSegmentItem
                {
                    IconFont = "\uE827",
                    FontIconFontColor = Color.FromArgb(255,255,255),
                    FontColor = Color.FromArgb(0,0,0),
                    FontIconFontSize = 25,
                    FontIconFontFamily = fontFamily,
                    Text = "Lista",
                    FontSize = 10
                },
                new SfSegmentItem
                {
                    IconFont = "\uE825",
                    FontIconFontColor = Color.FromArgb(255,255,255),
                    FontColor = Color.FromArgb(0,0,0),
                    FontIconFontSize = 25,
                    FontIconFontFamily = fontFamily,
                    Text = "Tarjetas",
                    FontSize = 10
                },
            };

            // Four sorting items that show icons only: none sets Text, and both the icon and font
            // colors are white.
            TypeSortingIcons = new ObservableCollection<SfSegmentItem>
            {
                new SfSegmentItem
                {
                    IconFont = "\uE832",
                    FontIconFontColor = Color.FromArgb(255,255,255),
                    FontColor = Color.FromArgb(255,255,255),
                    FontIconFontSize = 25,
                    FontIconFontFamily = fontFamily,
                },
                new SfSegmentItem
                {
                    IconFont = "\uE833",
                    FontIconFontColor = Color.FromArgb(255,255,255),
                    FontColor = Color.FromArgb(255,255,255),
                    FontIconFontSize = 25,
                    FontIconFontFamily = fontFamily

                },
                new SfSegmentItem
                {
                    IconFont = "\uE809",
                    FontIconFontColor = Color.FromArgb(255,255,255),
                    FontColor = Color.FromArgb(255,255,255),
                    FontIconFontSize = 25,
                    FontIconFontFamily = fontFamily
                },
                new SfSegmentItem
                {
                    IconFont = "\uE80A",
                    FontIconFontColor = Color.FromArgb(255,255,255),
                    FontColor = Color.FromArgb(255,255,255),
                    FontIconFontSize = 25,
                    FontIconFontFamily = fontFamily
                }
            };
        }

        #endregion Commands

        #region INavigatedAware

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Nothing is read on arrival, so each popup instance keeps the indexes it was constructed
        /// with until they are changed.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        #endregion INavigatedAware
    }
}
