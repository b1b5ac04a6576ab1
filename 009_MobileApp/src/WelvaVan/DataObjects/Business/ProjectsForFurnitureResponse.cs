/*
 * Reply with a title, a subtitle and a list of FurnitureProjectContainer entries. The constructor
 * sets Projects to an empty list, so a new response never holds null there.
 */
using WelvaVan.DataObjects.Business.Containers;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ProjectsForFurnitureResponse : ResponseBase
    {
        public ProjectsForFurnitureResponse()
        {
            Projects = new List<FurnitureProjectContainer>();
        }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Subtitle { get; set; }

        [DataMember]
        public IList<FurnitureProjectContainer> Projects { get; set; }
    }
}
