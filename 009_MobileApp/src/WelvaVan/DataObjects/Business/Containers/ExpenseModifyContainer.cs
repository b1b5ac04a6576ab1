/*
 * Carries the edited values of one expense back to the server. These are the expense and catalog
 * ids, the check state, quantity and remark, plus picture changes given either as a single
 * PictureId and NewPicture pair or as entries in the Pictures list.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace WelvaVan.DataObjects.Business.Containers
{
	[DataContract]
	public class ExpenseModifyContainer
	{
		public ExpenseModifyContainer()
		{
			Pictures = new List<PictureModifyContainer>();
		}

		[DataMember]
		public int? ExpenseId { get; set; }

		[DataMember]
		public int CatalogId { get; set; }

		[DataMember]
		public bool IsChecked { get; set; }

		[DataMember]
		public decimal? Quantity { get; set; }

		[DataMember]
		public string Remark { get; set; }

		[DataMember]
		public int? PictureId { get; set; }

		[DataMember]
		public string NewPicture { get; set; }

		[DataMember]
		public IList<PictureModifyContainer> Pictures { get; set; }
	}
}
