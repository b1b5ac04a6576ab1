/*
 * Asks for a year of work time for an employee named by user name or nullable id, with an optional
 * context employee id.
 */
using System;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class WorkTimeListByYearRequest : RequestBase
    {
        [DataMember]
        public string EmployeeUser { get; set; }

        [DataMember]
        public int? EmployeeId { get; set; }

        [DataMember]
        public int? ContextEmployeeId { get; set; }

        [DataMember]
        public Int32 Year { get; set; }
    }
}
