/*
 * Returns the project list with a zoom level, a project creation permission and label, and a
 * search field switch.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WelvaVan.DataObjects.Business.Containers;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ProjectListResponse : ResponseBase
    {
        public ProjectListResponse()
        {
            // A new response starts with an empty project list rather than null.
            ProjectItems = new List<ProjectContainer>();
        }

        [DataMember]
        public IList<ProjectContainer> ProjectItems { get; set; }

        [DataMember]
        public int ZoomLevel { get; set; }

        [DataMember]
        public bool CanUserCreateProject { get; set; }
        [DataMember]
        public string CreateProjectLabel { get; set; }
        [DataMember]
        public bool UseSearchField { get; set; }
    }
}
