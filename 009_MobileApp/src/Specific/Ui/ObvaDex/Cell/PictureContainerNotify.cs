using System.ComponentModel;
using System.Runtime.CompilerServices;
using WelvaVan.DataObjects.Business.Containers;

namespace MobileApp.Specific.Ui.ObvaDex.Cell
{
    /// <summary>
    /// Picture container (For view)
    /// </summary>
    public class PictureContainerNotify : INotifyPropertyChanged
    {
        private int id;
        private string pictureLink;
        /// <summary>
        /// Public field with no change notification; bindings will not see updates to it, and
        /// nothing in this class sets it.
        /// </summary>
        public bool IsModified;

        /// <summary>
        /// On property changed event 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public PictureContainerNotify()
        {
        }

        /// <summary>
        /// Constructor using picture container
        /// </summary>
        /// <param name="pictureContainer">picture container (imported)</param>
        public PictureContainerNotify(PictureContainer pictureContainer)
        {
            // A null picture container leaves Id at 0 and PictureLink null.
            CopyFromPictureContainer(pictureContainer);
        }

        /// <summary>
        /// Copy the picture container from the selected picture container in the parameter
        /// </summary>
        /// <param name="pictureContainer">Selected picture container</param>
        public void CopyFromPictureContainer(PictureContainer pictureContainer)
        {
            // Null is ignored, so existing Id and PictureLink are kept rather than cleared.
            if (pictureContainer == null)
            {
                return;
            }

            // Both values go through the setters, so only values that differ raise
            // PropertyChanged.
            Id = pictureContainer.Id;
            PictureLink = pictureContainer.PictureLink;
        }

        /// <summary>
        /// Id of the picture
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }

            set
            {
                // Id is a non-nullable int, so it starts at 0; assigning 0 to a new item raises no
                // event.
                if (value == id)
                {
                    return;
                }

                id = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Link to access the picture
        /// </summary>
        public string PictureLink
        {
            get
            {
                return pictureLink;
            }

            set
            {
                if (value == pictureLink)
                {
                    return;
                }

                pictureLink = value;
                OnPropertyChanged();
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
