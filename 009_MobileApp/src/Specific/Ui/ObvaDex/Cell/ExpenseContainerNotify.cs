/*
 * Wraps an ExpenseContainer in a bindable object whose property setters raise PropertyChanged, so
 * a list cell can follow changes to one expense. The second constructor, or a later call to
 * CopyFromExpenseContainer, copies the container's fields through those setters. Each copied value
 * that differs from the current one therefore raises its own event. Quantity and ExpensePrice also
 * announce their formatted text properties, and Quantity overwrites the in-edit text. Some fields,
 * such as the parent view instance and the state lists, are plain properties that raise nothing.
 */
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business.Containers;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace MobileApp.Specific.Ui.ObvaDex.Cell
{
public class ExpenseContainerNotify : INotifyPropertyChanged
{
		#region Constructors
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Starts with an empty picture list, so PictureLinks is not null before any copy.
		/// </summary>
		public ExpenseContainerNotify()
		{
			this.PictureLinks = new List<PictureContainerNotify>();
		}

		/// <summary>
		/// The picture list must exist before CopyFromExpenseContainer runs, because the copy adds
		/// to it. ParentViewInstance is not part of the copy.
		/// </summary>
		public ExpenseContainerNotify(ExpenseContainer expenseContainer, string parentViewInstance)
		{
			this.PictureLinks = new List<PictureContainerNotify>();
			this.ParentViewInstance = parentViewInstance;
			CopyFromExpenseContainer(expenseContainer);
		}
		#endregion

		public void CopyFromExpenseContainer(ExpenseContainer expenseContainer)
		{
			// A null container leaves every property at its current value and raises no events.
			if(expenseContainer == null)
				return;
			
			this.ExpenseId = expenseContainer.ExpenseId;
			this.CatalogId = expenseContainer.CatalogId;
			this.DepartmentId = expenseContainer.DepartmentId;
			this.Label = expenseContainer.Label;
			this.IsChecked = expenseContainer.IsChecked;
			this.NeedsQuantity = expenseContainer.NeedsQuantity;
			this.Quantity = expenseContainer.Quantity;
			this.UnitText = expenseContainer.UnitText;
			this.WithRemark = expenseContainer.WithRemark;
			this.Remark = expenseContainer.Remark;
			this.WithPicture = expenseContainer.WithPicture;
			this.MultiplePictures = expenseContainer.MultiplePictures;
			this.LinkedToWorkTime = expenseContainer.LinkedToWorkTime;
			this.SpeechToText = expenseContainer.SpeechToText;
			// Each picture is wrapped in a PictureContainerNotify and appended to the existing
			// list. A second copy adds to the pictures already held rather than replacing them.
			// The PictureLinks setter is not called, so no PictureLinks event is raised.
			if(expenseContainer.PictureLinks != null)
			{
				foreach(PictureContainer pictureLink in expenseContainer.PictureLinks)
				{
					this.PictureLinks.Add(new PictureContainerNotify(pictureLink));
				}
			}
			this.ExpensePrice = expenseContainer.ExpensePrice;
			this.Position = expenseContainer.Position;
			this.MultiplePictures = expenseContainer.MultiplePictures;
			this.SpeechToText = expenseContainer.SpeechToText;
			this.IsVerifiedAndLocked = expenseContainer.IsVerifiedAndLocked;
			this.ValidationState = expenseContainer.ValidationState;
		}

		#region Properties
		/// <summary>
		/// These auto-properties, down to ListGenerationDate, raise no PropertyChanged, so a bound
		/// view sees new values only when it reads them again.
		/// </summary>
		public string ParentViewInstance { get; set;}

		public IList<string> StatesBgColor { get; set; }
		public IList<int> StatesPictures { get; set; }
		public bool ByDayForValidation { get; set; }
		public string ListGenerationDate { get; set; }

		int? expenseId;
		public int? ExpenseId
		{
			get { return expenseId; }
			set
			{
				// Every setter below follows this pattern: assigning the value already held
				// returns early, so unchanged values raise no event. For nullable types, two nulls
				// compare equal.
				if (value == expenseId)
				{
					return;
				}
				expenseId = value;
				OnPropertyChanged();
			}
		}

		int catalogId;
		public int CatalogId
		{
			get { return catalogId; }
			set
			{
				if (value == catalogId)
				{
					return;
				}
				catalogId = value;
				OnPropertyChanged();
			}
		}

		int? departmentId;
		public int? DepartmentId
		{
			get { return departmentId; }
			set
			{
				if (value == departmentId)
				{
					return;
				}
				departmentId = value;
				OnPropertyChanged();
			}
		}

		string label;
		public string Label
		{
			get { return label; }
			set
			{
				if (value == label)
				{
					return;
				}
				label = value;
				OnPropertyChanged();
			}
		}

		bool isChecked;
		public bool IsChecked
		{
			get { return isChecked; }
			set
			{
				if (value == isChecked)
				{
					return;
				}
				isChecked = value;
				OnPropertyChanged();
			}
		}

		bool needsQuantity;
		public bool NeedsQuantity
		{
			get { return needsQuantity; }
			set
			{
				if (value == needsQuantity)
				{
					return;
				}
				needsQuantity = value;
				OnPropertyChanged();
			}
		}

		decimal? quantity;
		public decimal? Quantity
		{
			get { return quantity; }
			set
			{
				if (value == quantity)
				{
					return;
				}
				quantity = value;
				OnPropertyChanged();
				// QuantityText has no setter and is derived from Quantity, so its change is raised
				// here by name. Without this, bound labels would keep the old text.
				OnPropertyChanged("QuantityText");
                // Any text being typed is replaced by the newly formatted value. For example,
                // setting Quantity to null sets the in-edit text to an empty string.
                QuantityTextInEdition = QuantityText;
			}
		}

		public string QuantityText
		{
			get 
			{ 
				if(Quantity != null)
				{
					return DataObjectsHelper.FormatQuantity(Quantity.Value);
				}
				return string.Empty;
			}
		}

		string quantityTextInEdition;
		/// <summary>
		/// This is kept apart from QuantityText so that edited text can differ from Quantity. In
		/// this class only the Quantity setter writes it.
		/// </summary>
		public string QuantityTextInEdition
		{
			get { return quantityTextInEdition; }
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

		string unitText;
		public string UnitText
		{
			get { return unitText; }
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

		bool withRemark;
		public bool WithRemark
		{
			get { return withRemark; }
			set
			{
				if (value == withRemark)
				{
					return;
				}
				withRemark = value;
				OnPropertyChanged();
			}
		}

		string remark;
		public string Remark
		{
			get { return remark; }
			set
			{
				if (value == remark)
				{
					return;
				}
				remark = value;
				OnPropertyChanged();
			}
		}

		bool withPicture;
		public bool WithPicture
		{
			get { return withPicture; }
			set
			{
				if (value == withPicture)
				{
					return;
				}
				withPicture = value;
				OnPropertyChanged();
			}
		}

		bool multiplePictures;
		public bool MultiplePictures
		{
			get { return multiplePictures; }
			set
			{
				if (value == multiplePictures)
				{
					return;
				}
				multiplePictures = value;
				OnPropertyChanged();
			}
		}

		bool speechToText;
		public bool SpeechToText
		{
			get { return speechToText; }
			set
			{
				if (value == speechToText)
				{
					return;
				}
				speechToText = value;
				OnPropertyChanged();
			}
		}

		bool speechToTextActive;
		public bool SpeechToTextActive
		{
			get { return speechToTextActive; }
			set
			{
				if (value == speechToTextActive)
				{
					return;
				}
				speechToTextActive = value;
				OnPropertyChanged();
			}
		}

		bool linkedToWorkTime;
		public bool LinkedToWorkTime
		{
			get { return linkedToWorkTime; }
			set
			{
				if (value == linkedToWorkTime)
				{
					return;
				}
				linkedToWorkTime = value;
				OnPropertyChanged();
			}
		}

		IList<PictureContainerNotify> pictureLinks;
		public IList<PictureContainerNotify> PictureLinks
		{
			get { return pictureLinks; }
			set
			{
				// This compares list references only, so adding or removing items in the same list
				// raises nothing. Only assigning a different list instance raises an event.
				if (value == pictureLinks)
				{
					return;
				}
				pictureLinks = value;
				OnPropertyChanged();
			}
		}

		decimal? expensePrice;
		public decimal? ExpensePrice
		{
			get { 
				return expensePrice; 
			}
			set
			{
				if (value == expensePrice)
				{
					return;
				}
				expensePrice = value;
				OnPropertyChanged();
				// ExpensePriceText is derived like QuantityText, so its change is raised by name
				// together with ExpensePrice.
				OnPropertyChanged("ExpensePriceText");
			}
		}

		public string ExpensePriceText
		{
			get 
			{ 
				if(ExpensePrice != null)
				{
					return DataObjectsHelper.FormatAmount(ExpensePrice.Value);
				}
				return string.Empty;
			}
		}
        
		int position;
		public int Position
		{
			get { return position; }
			set
			{
				if (value == position)
				{
					return;
				}
				position = value;
				OnPropertyChanged();
			}
		}

        bool isVerifiedAndLocked;
        public bool IsVerifiedAndLocked
        {
            get { return isVerifiedAndLocked; }
            set
            {
                if (value == isVerifiedAndLocked)
                {
                    return;
                }
                isVerifiedAndLocked = value;
                OnPropertyChanged();
            }
        }

        int validationState;
        public int ValidationState
        {
            get { return validationState; }
            set
            {
                if (value == validationState)
                {
                    return;
                }
                validationState = value;
                OnPropertyChanged();
            }
        }

		bool forceRefresh;
		/// <summary>
		/// Setting this to true when it is already true raises no event, so each new signal needs a
		/// value that differs from the current one.
		/// </summary>
		public bool ForceRefresh
		{
			get { return forceRefresh; }
			set
			{
				if (value == forceRefresh)
				{
					return;
				}
				forceRefresh = value;
				OnPropertyChanged();
			}
		}

		bool refreshPictureIcon;
		public bool RefreshPictureIcon
		{
			get { return refreshPictureIcon; }
			set
			{
				if (value == refreshPictureIcon)
				{
					return;
				}
				refreshPictureIcon = value;
				OnPropertyChanged();
			}
		}

		#endregion

		/// <summary>
		/// CallerMemberName supplies the calling property's name when none is passed, as in the
		/// setters. The null-conditional invoke does nothing when no handler is attached. The
		/// method is public, so outside code can raise a change for any name.
		/// </summary>
		public void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{	
			PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
		}
}
}
