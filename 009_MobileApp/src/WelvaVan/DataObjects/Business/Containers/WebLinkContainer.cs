/*
 * A labelled web link: display text paired with its link string.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
	[DataContract]
	public class WebLinkContainer
	{
		[DataMember]
		public string Label { get; set; }
		
		[DataMember]
		public string WebLink { get; set; }
	}
}
