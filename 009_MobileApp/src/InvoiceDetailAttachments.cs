/*
 * Holds one invoice attachment record: file name, size, path URL, creator, creation time and a
 * delete flag. It carries data only and has no logic.
 */
using System;
using System.Web;


namespace MobileApp
{
    public class InvoiceDetailAttachments
    {
        public int Id { get; set; }
        public Nullable<int> InvoiceId { get; set; }
        public string ReferenceId { get; set; }
        public string FileName { get; set; }
        public bool IsDelete { get; set; }
        public string FileSize { get; set; }
        public string CreatedBy { get; set; }
        public string FilePathUrl { get; set; }
        public Nullable<DateTime> CreatedDate { get; set; }
    }
}
