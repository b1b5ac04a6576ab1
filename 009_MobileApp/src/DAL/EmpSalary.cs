/*
 * Plain record linking a Salaryid key to an optional EmpId and an optional double salary.
 */
namespace MobileApp.DAL
{
    using System;
    
    public partial class EmpSalary
    {
        public int Salaryid { get; set; }
        public Nullable<int> EmpId { get; set; }
        public Nullable<double> salary { get; set; }
    }
}
