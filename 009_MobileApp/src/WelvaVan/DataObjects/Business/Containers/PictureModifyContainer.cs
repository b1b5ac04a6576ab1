/*
 * One picture entry in a modification, pairing an optional existing picture id with a string for a
 * new picture.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
	[DataContract]
	public class PictureModifyContainer
	{
		[DataMember]
		public int? PictureId { get; set; }

		[DataMember]
		public string NewPicture { get; set; }
	}
}
