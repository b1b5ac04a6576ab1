/*
 * One document as a list item: id, creation date, name, description, signing status with its text,
 * the signatures already recorded, and whether the user may sign or cancel it.
 */
using System;
using System.Collections.Generic;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Documents.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Models
{
    public class DocumentInfoModel : IListItem
    {
        public string HashedId { get; set; }

        public DateTime CreationDate { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public SignDocumentRequestStatus SignDocumentRequestStatus { get; set; }

        public string SignStatusDescription { get; set; }

        public List<SignDocumentModel> SignDocuments { get; set; }

        /// <summary>
        /// Both flags come from the sender; nothing here derives them from
        /// SignDocumentRequestStatus.
        /// </summary>
        public bool CanUserSign { get; set; }

        public bool CanUserCancel { get; set; }
    }
}
