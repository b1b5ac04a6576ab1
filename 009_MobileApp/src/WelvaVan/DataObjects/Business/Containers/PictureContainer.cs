using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
	/// <summary>
	/// One stored picture: its id and the link to fetch it.
	/// </summary>
	[DataContract]
	public class PictureContainer
	{
		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string PictureLink { get; set; }
	}
}
