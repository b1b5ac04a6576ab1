/*
 * Holds one expense entry. Its serialized fields say what the entry needs, such as quantity,
 * remark or pictures, and hold the values entered for it. QuantityText and ExpensePriceText turn
 * the nullable numbers into display strings through DataObjectsHelper, and Clone makes a
 * field-by-field copy.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace WelvaVan.DataObjects.Business.Containers
{
	[DataContract]
	public class ExpenseContainer
	{
		/// <summary>
		/// Starts with an empty picture list, so code that adds links to a container it built need
		/// not create the list first.
		/// </summary>
		public ExpenseContainer()
		{
			PictureLinks = new List<PictureContainer>();
		}

		[DataMember]
		public int? ExpenseId { get; set; }

		[DataMember]
		public int CatalogId { get; set; }

		[DataMember]
		public int? DepartmentId { get; set; }

		[DataMember]
		public string Label { get; set; }

		[DataMember]
		public bool IsChecked { get; set; }

		[DataMember]
		public bool NeedsQuantity { get; set; }

		[DataMember]
		public decimal? Quantity { get; set; }

		/// <summary>
		/// Empty string when no quantity is set; otherwise DataObjectsHelper.FormatQuantity
		/// produces the text. It has no DataMember, so it is computed locally and never serialized.
		/// </summary>
		public string QuantityText
		{
			get
			{
				if (Quantity.HasValue)
					return DataObjectsHelper.FormatQuantity(Quantity.Value);

				return string.Empty;
			}
		}

		[DataMember]
		public string UnitText { get; set; }

		[DataMember]
		public bool WithRemark { get; set; }

		[DataMember]
		public string Remark { get; set; }

		[DataMember]
		public bool WithPicture { get; set; }

		[DataMember]
		public bool MultiplePictures { get; set; }

		[DataMember]
		public bool SpeechToText { get; set; }

		[DataMember]
		public bool LinkedToWorkTime { get; set; }

		[DataMember]
		public IList<PictureContainer> PictureLinks { get; set; }

		[DataMember]
		public decimal? ExpensePrice { get; set; }

		/// <summary>
		/// Has no DataMember, so it is set locally and lost when the container is serialized.
		/// </summary>
		public int Position { get; set; }

		/// <summary>
		/// Mirrors QuantityText: empty when no price is set, otherwise the text from
		/// DataObjectsHelper.FormatAmount.
		/// </summary>
		public string ExpensePriceText
		{
			get
			{
				if (ExpensePrice.HasValue)
					return DataObjectsHelper.FormatAmount(ExpensePrice.Value);

				return string.Empty;
			}
		}
			
		[DataMember]
		public bool IsVerifiedAndLocked { get; set; }

		[DataMember]
		public int ValidationState { get; set; }

		/// <summary>
		/// PictureLinks is not copied, so the clone starts with the empty list from the
		/// constructor. Position is copied even though it is not serialized. PictureLinks is the
		/// only property set in the class that is left out.
		/// </summary>
		public ExpenseContainer Clone()
		{
			var result = new ExpenseContainer()
			{
				ExpenseId = this.ExpenseId,
				CatalogId = this.CatalogId,
				DepartmentId = this.DepartmentId,
				Label = this.Label,
				IsChecked = this.IsChecked,
				NeedsQuantity = this.NeedsQuantity,
				Quantity = this.Quantity,
				UnitText = this.UnitText,
				WithRemark = this.WithRemark,
				Remark = this.Remark,
				WithPicture = this.WithPicture,
				MultiplePictures = this.MultiplePictures,
				LinkedToWorkTime = this.LinkedToWorkTime,
				ExpensePrice = this.ExpensePrice,
				Position = this.Position,
				IsVerifiedAndLocked = this.IsVerifiedAndLocked,
				ValidationState = this.ValidationState,
				SpeechToText = this.SpeechToText
			};

			return result;
		}
	}
}
