using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
	/// <summary>
	/// One project as listed for time entries and in the planification (list and map).
	/// </summary>
	[DataContract]
	public class ProjectContainer
	{
		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string Label { get; set; }

		/// <summary>
		/// Extra text searched together with the label
		/// </summary>
		[DataMember]
		public string Search { get; set; }

		[DataMember]
		public bool IsPlanned { get; set; }

		[DataMember]
		public double? Latitude { get; set; }

		[DataMember]
		public double? Longitude { get; set; }

		/// <summary>
		/// Travel time proposed for a work time entry on this project
		/// </summary>
		[DataMember]
		public System.TimeSpan DefaultTravelTime { get; set; }
	}
}
