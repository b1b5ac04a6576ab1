/*
 * An employee entry with an id, an integer state and two name strings, each serialized under its
 * property name.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
	[DataContract]
	public class ValidationEmployeeContainer
	{
		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public int State { get; set; }

		[DataMember]
		public string Name1 { get; set; }

		[DataMember]
		public string Name2 { get; set; }
	}
}
