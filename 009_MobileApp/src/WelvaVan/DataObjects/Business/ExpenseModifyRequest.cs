/*
 * Request to change one expense on a given day, naming the employee by user name or nullable ids,
 * optionally a context employee and a department, with the change itself held in Expense.
 */
using System;
using System.Runtime.Serialization;
using WelvaVan.DataObjects.Business.Containers;

namespace WelvaVan.DataObjects.Business
{
    public class ExpenseModifyRequest : RequestBase
    {
        public ExpenseModifyRequest()
        {
            // A new request starts with an empty ExpenseModifyContainer, so Expense is not null
            // until replaced.
            this.Expense = new ExpenseModifyContainer();
        }

        [DataMember]
        public string EmployeeUser { get; set; }

        [DataMember]
        public int? EmployeeId { get; set; }

        [DataMember]
        public int? ContextEmployeeId { get; set; }

        [DataMember]
        public Int32 Year { get; set; }

        [DataMember]
        public Int32 Month { get; set; }

        [DataMember]
        public Int32 Day { get; set; }

        [DataMember]
        public ExpenseModifyContainer Expense { get; set; }
        
        [DataMember]
        public int? SelectedDepartmentId { get; set; }

        public int PictureModifyVirtualId { get; set; }

        [DataMember]
        public bool? IsToday { get; set; }
    }
}
