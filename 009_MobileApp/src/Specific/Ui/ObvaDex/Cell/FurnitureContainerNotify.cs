/*
 * Holds one furniture item's data as bindable properties and raises PropertyChanged whenever one
 * of them takes a new value. CopyFromFurnitureContainer loads every value from a
 * FurnitureContainer through the property setters, so only values that differ raise an event.
 * FurnitureDateText and QuantityText have no fields of their own; they are computed when read from
 * the nullable FurnitureDate and Quantity, whose setters also announce them. A change of Quantity
 * also overwrites QuantityTextInEdition with the formatted quantity, so editing text and stored
 * quantity start out in step.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;

namespace MobileApp.Specific.Ui.ObvaDex.Cell
{
    /// <summary>
    /// Furniture container (For view)
    /// </summary>
    public class FurnitureContainerNotify : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields are written only through the property setters below, so every change in
        /// this class passes the equality guard and the notification.
        /// </summary>
        private int? furnitureId;
        private int? furnitureCatalogId;
        private string furnitureName;
        private string searchText;
        private string furnitureDescription;
        private string scanCode;
        private string unitText;
        private string userCreated;
        private DateTime? furnitureDate;
        private string freeFurniture;
        private decimal? quantity;
        /// <summary>
        /// Editable quantity text that is never copied from the container; it is set only directly
        /// or as a side effect of the Quantity setter, and writing it does not change Quantity.
        /// </summary>
        private string quantityTextInEdition;
        private bool canEditOrDelete;
        private bool isOwn;
        private string freeInfo1;
        private string freeInfo2;

        /// <summary>
        /// On property changed event 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public FurnitureContainerNotify()
        {
        }

        /// <summary>
        /// Constructor using furniture container
        /// </summary>
        /// <param name="furnitureContainer">furniture container (imported)</param>
        public FurnitureContainerNotify(FurnitureContainer furnitureContainer)
        {
            // With a null container nothing is copied and all values stay at their defaults (null
            // or false); because no handler can be attached yet inside the constructor, the
            // setters' notifications reach no one.
            CopyFromFurnitureContainer(furnitureContainer);
        }

        /// <summary>
        /// Copy the furniture container from the selected furniture container in the parameter
        /// </summary>
        /// <param name="furnitureContainer">Selected furniture container</param>
        public void CopyFromFurnitureContainer(FurnitureContainer furnitureContainer)
        {
            // A null source leaves the current values untouched and raises no events, so an
            // already bound instance keeps showing its old data.
            if (furnitureContainer == null)
            {
                return;
            }

            // Values are assigned through the properties rather than the fields so that bound
            // views are notified of each value that actually changed; values equal to the current
            // ones are skipped by the setter guards.
            FurnitureId = furnitureContainer.FurnitureId;
            FurnitureCatalogId = furnitureContainer.FurnitureCatalogId;
            FurnitureName = furnitureContainer.FurnitureName;
            SearchText = furnitureContainer.SearchText;
            FurnitureDescription = furnitureContainer.FurnitureDescription;
            ScanCode = furnitureContainer.ScanCode;
            UnitText = furnitureContainer.UnitText;
            UserCreated = furnitureContainer.UserCreated;
            FurnitureDate = furnitureContainer.FurnitureDate;
            FreeFurniture = furnitureContainer.FreeFurniture;
            // Because the Quantity setter rewrites QuantityTextInEdition, copying a different
            // quantity discards any text the user was editing; an unchanged quantity keeps that
            // text.
            Quantity = furnitureContainer.Quantity;
            CanEditOrDelete = furnitureContainer.CanEditOrDelete;
            IsOwn = furnitureContainer.IsOwn;
            FreeInfo1 = furnitureContainer.FreeInfo1;
            FreeInfo2 = furnitureContainer.FreeInfo2;
        }

        /// <summary>
        /// Identifier of the furniture
        /// </summary>
        public int? FurnitureId
        {
            get
            {
                return furnitureId;
            }

            set
            {
                // Lifted int? equality treats two nulls as equal, so setting null over null, or 5
                // over 5, returns here without an event.
                if (value == furnitureId)
                {
                    return;
                }

                furnitureId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Identifier of the furniture catalog
        /// </summary>
        public int? FurnitureCatalogId
        {
            get
            {
                return furnitureCatalogId;
            }

            set
            {
                if (value == furnitureCatalogId)
                {
                    return;
                }

                furnitureCatalogId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Name of the furniture 
        /// </summary>
        public string FurnitureName
        {
            get
            {
                return furnitureName;
            }

            set
            {
                // String == compares contents, so assigning an equal string from another instance
                // raises no event, while null and empty string count as different.
                if (value == furnitureName)
                {
                    return;
                }

                furnitureName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// SearchText for select item  with search 
        /// </summary>
        public string SearchText
        {
            get
            {
                return searchText;
            }

            set
            {
                if (value == searchText)
                {
                    return;
                }

                searchText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Description of the furnitures  
        /// </summary>
        public string FurnitureDescription
        {
            get
            {
                return furnitureDescription;
            }

            set
            {
                if (value == furnitureDescription)
                {
                    return;
                }

                furnitureDescription = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Scancode of the furnitures
        /// </summary>
        public string ScanCode
        {
            get
            {
                return scanCode;
            }

            set
            {
                if (value == scanCode)
                {
                    return;
                }

                scanCode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unit of the furniture
        /// </summary>
        public string UnitText
        {
            get
            {
                return unitText;
            }

            set
            {
                if (value == unitText)
                {
                    return;
                }

                unitText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// User who create the furniture
        /// </summary>
        public string UserCreated
        {
            get
            {
                return userCreated;
            }

            set
            {
                if (value == userCreated)
                {
                    return;
                }

                userCreated = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Planned Date for furniture 
        /// </summary>
        public DateTime? FurnitureDate
        {
            get
            {
                return furnitureDate;
            }

            set
            {
                if (value == furnitureDate)
                {
                    return;
                }

                furnitureDate = value;
                OnPropertyChanged();
                // FurnitureDateText is derived from this value and has no setter of its own, so
                // bindings to it only refresh when this extra notification is raised.
                OnPropertyChanged(nameof(FurnitureDateText));
            }
        }

        /// <summary>
        /// Date of the furniture converted to a string
        /// </summary>
        public string FurnitureDateText 
        {
            get
            {
                // The custom format gives two-digit day and month and four-digit year separated by
                // dots, for example day 7 of month 3 becomes "07.03." followed by the year; a
                // missing date yields an empty string rather than null.
                return FurnitureDate.HasValue ? FurnitureDate.Value.ToString("dd.MM.yyyy") : string.Empty;
            }
        }

        /// <summary>
        /// Free text for furniture 
        /// </summary>
        public string FreeFurniture
        {
            get
            {
                return freeFurniture;
            }

            set
            {
                if (value == freeFurniture)
                {
                    return;
                }

                freeFurniture = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Quantity of the furniture
        /// </summary>
        public decimal? Quantity
        {
            get
            {
                return quantity;
            }

            set
            {
                if (value == quantity)
                {
                    return;
                }

                quantity = value;
                OnPropertyChanged();
                // QuantityText is recomputed on each read from Quantity, so its binding must be
                // told here that the display text changed.
                OnPropertyChanged(nameof(QuantityText));
                // The edit text is set only after the new quantity is stored, so it reads the
                // fresh formatted value; a null quantity gives an empty string, and if the edit
                // text already equals the formatted value, that setter's guard raises no further
                // event.
                QuantityTextInEdition = QuantityText;
            }
        }

        /// <summary>
        /// Quantity of the furniture for display in the info line
        /// </summary>
        public string QuantityText
        {
            get
            {
                // Formatting of the number is left to DataObjectsHelper.FormatQuantity; a null
                // quantity is shown as an empty string instead of being passed on.
                return Quantity.HasValue ? DataObjectsHelper.FormatQuantity(Quantity.Value) : string.Empty;
            }
        }

        /// <summary>
        /// Quantity of the furniture for context editing
        /// </summary>
        public string QuantityTextInEdition
        {
            get
            {
                return quantityTextInEdition;
            }

            set
            {
                if (value == quantityTextInEdition)
                {
                    return;
                }

                quantityTextInEdition = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Can edit or delete the furniture
        /// </summary>
        public bool CanEditOrDelete
        {
            get
            {
                return canEditOrDelete;
            }

            set
            {
                if (value == canEditOrDelete)
                {
                    return;
                }

                canEditOrDelete = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Is own of the furniture
        /// </summary>
        public bool IsOwn
        {
            get
            {
                return isOwn;
            }

            set
            {
                if (value == isOwn)
                {
                    return;
                }

                isOwn = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Free info 1 for furnitures
        /// </summary>
        public string FreeInfo1
        {
            get
            {
                return freeInfo1;
            }

            set
            {
                if (value == freeInfo1)
                {
                    return;
                }

                freeInfo1 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Free info 2 for furnitures
        /// </summary>
        public string FreeInfo2
        {
            get
            {
                return freeInfo2;
            }

            set
            {
                if (value == freeInfo2)
                {
                    return;
                }

                freeInfo2 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// On property changed
        /// </summary>
        /// <param name="propertyName">Name of the changed property</param>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // When called without an argument, CallerMemberName fills in the name of the calling
            // property, which is why the setters pass nothing; the null-conditional call makes
            // raising the event a no-op while nothing is subscribed. Being public, it also lets
            // outside code refresh any property by name.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
