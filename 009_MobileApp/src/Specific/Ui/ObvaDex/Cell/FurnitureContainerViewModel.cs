using System.ComponentModel;
using System.Runtime.CompilerServices;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;

namespace MobileApp.Specific.Ui.ObvaDex.Cell
{
    /// <summary>
    /// Furniture container (For view)
    /// </summary>
    public class FurnitureContainerViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Selection state belongs to the view item only and is not stored on the wrapped Furniture
        /// container.
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// On property changed event 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Furniture container (Imported)
        /// </summary>
        public FurnitureContainer Furniture { get; set; }

        /// <summary>
        /// Is selected
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            // Furniture is a plain auto-property and raises no event, so swapping it does not
            // refresh bound views; only IsSelected notifies.
            set
            {
                if (value == isSelected)
                {
                    return;
                }

                isSelected = value;
                // The name is passed explicitly here, which gives the same result as relying on
                // CallerMemberName inside the setter.
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// On property changed
        /// </summary>
        /// <param name="propertyName">Name of the changed property</param>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
