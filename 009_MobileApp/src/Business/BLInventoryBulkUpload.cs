/*
 * Reads an inventory workbook and bulk-inserts its modifier groups, modifiers, categories, taxes
 * and items into the database for the current user. The workbook is either downloaded from S3 for
 * a merchant's location or posted directly. Each sheet method turns rows into new entities, skips
 * names already in its in-memory cache, inserts them with BulkInsertAll inside its own
 * transaction, then reloads that cache so later steps can turn names into IDs. Calls must run in
 * order: modifier groups before modifiers, and groups, categories and taxes before items, because
 * items look up IDs and tax names in those caches. Download-path failures also raise a support
 * ticket through BLZendesk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MobileApp.Model;
using ClosedXML.Excel;
using System.Data.Entity;
using Tanneryd.BulkOperations.EF6;

namespace MobileApp.Business
{
    /// <summary>
    /// Keeps per-user state in fields, so one instance serves one user's upload, and the cache
    /// lists change as each sheet is inserted.
    /// </summary>
    public class BLInventoryBulkUpload
    {
        /// <summary>
        /// Stamped as CreatedBy and ModifiedBy on every inserted row, and used to filter each cache
        /// reload to this user's active rows.
        /// </summary>
        private int UserID;
        /// <summary>
        /// Used only to fill the username on support tickets.
        /// </summary>
        private string Username;
        /// <summary>
        /// Used only to fill the email on support tickets.
        /// </summary>
        private string EmailId;
        /// <summary>
        /// Copied onto every inserted inventory item as IsSubuser.
        /// </summary>
        private bool IsSubUser;

        /// <summary>
        /// Cache of existing modifier groups: it is checked to skip duplicate names, and modifiers
        /// and items look up group IDs in it. MobileModifierGroup reloads it after each insert.
        /// </summary>
        private List<DAL.MobileModifierGroup> dbModifierGroups;
        /// <summary>
        /// Cache of existing modifiers, used only to skip names already stored; MobileModifier
        /// reloads it after its insert.
        /// </summary>
        private List<DAL.MobileModifier> dbModifier;
        /// <summary>
        /// Cache of categories, used to skip existing names and by GetCategoryIDFromItemName to
        /// turn a header name into an ID; reloaded by MobileCategory.
        /// </summary>
        private List<DAL.MobileCategory> dbCategories;
        /// <summary>
        /// Cache of taxes, used to skip existing names, to validate tax names on item rows and to
        /// build item-tax links; reloaded by MobileTax.
        /// </summary>
        private List<DAL.MobileTax> dbTaxes;
        /// <summary>
        /// Existing items, used only to skip item names already stored; nothing here reloads it
        /// after the item insert.
        /// </summary>
        private List<DAL.MobileInventoryDetails> dbInventoryItems;
        /// <summary>
        /// Price types looked up by name to set each item's PriceTypeID; this class only reads it.
        /// </summary>
        private List<DAL.MobilePriceType> dbPriceTypes;


        #region Upload Inventory


        /// <summary>
        /// Finds the merchant's uploaded document for the given location, downloads it from S3 to a
        /// local path, and hands that path to BulkUploadInventoryItem. Download failures and
        /// exceptions raise an urgent support ticket. A processing result is returned as is, so
        /// errors caught inside BulkUploadInventoryItem raise no ticket.
        /// </summary>
        public Notification UploadExcelFile(BulkItemUploadRequest bulkItemUploadRequest)
        {

            Notification notification = new Notification();

            try
            {

                string awsPath = string.Empty;
                string ExcelFilePath = string.Empty;


                // The context is disposed before the download, so it is used only for the document
                // lookup.
                using (var context = new DAL.MobileApp_Entities())
                {
                    // Only the first document matching both merchant and location is used; others
                    // for the same pair are ignored.
                    var fileData = context.MerchantDocument.Where(x => x.MerchantId == bulkItemUploadRequest.MerchantID && x.LocationNumber == bulkItemUploadRequest.LocationNumber).FirstOrDefault();

                    if (fileData != null)
                    {
                        // The local file name is the stored document name under a fixed folder, so
                        // two uploads with the same document name share one local path.
                        ExcelFilePath = "D:\\InventorySheets\\" + fileData.DocumentsName;
                        // Removes the bucket URL prefix from the stored file URL to leave the
                        // object key that DownloadObject expects.
                        awsPath = fileData.FilePath.Replace("https://inventory-files.s3.example/", "");

                    }
                    else
                    {
                        notification.Message = "File has not uploaded yet";
                        notification.Type = Model.Types.Warning;
                        BLZendesk.CreateZendeskTicket(new ZendeskApp.Model.RequestTicket
                        {
                            Subject = "Zendesk Ticket for BulkUploadInventory",
                            IsHTMLMessageBody = false,
                            Message = "File has not uploaded yet",
                            username = Username,
                            emailid = EmailId,
                            Priority = "urgent",
                            IsPublic = true
                        });
                    }
                }


                // On success the whole result comes from BulkUploadInventoryItem, which also
                // deletes the downloaded file once processing succeeds.
                if (WCFParadigmGateway.Utility.S3Bucket.DownloadObject(awsPath, ExcelFilePath))
                {
                    return BulkUploadInventoryItem(ExcelFilePath);
                }
                else
                {
                    notification.Message = "Object not found on S3 bucket";
                    notification.Type = Model.Types.Warning;
                    BLZendesk.CreateZendeskTicket(new ZendeskApp.Model.RequestTicket
                    {
                        Subject = "Zendesk Ticket for BulkUploadInventory",
                        IsHTMLMessageBody = false,
                        Message = "Object not found on S3 bucket",
                        username = Username,
                        emailid = EmailId,
                        Priority = "urgent",
                        IsPublic = true
                    });
                }

            }
            catch (Exception ex)
            {
                // Any exception from the lookup, the download or the ticket call ends here; the
                // raw exception message is shown to the caller and sent in the ticket.
                notification.Message = ex.Message;
                notification.Type = Model.Types.Error;
                BLZendesk.CreateZendeskTicket(new ZendeskApp.Model.RequestTicket
                {
                    Subject = "Zendesk Ticket for BulkUploadInventory",
                    IsHTMLMessageBody = false,
                    Message = ex.Message,
                    username = Username,
                    emailid = EmailId,
                    Priority = "urgent",
                    IsPublic = true
                });
            }


            return notification;
        }

        /// <summary>
        /// Opens the workbook at the given path and inserts its sheets in a fixed order: sheet 2 as
        /// modifier groups, then sheet 2 again as modifiers, then sheet 3 as categories, sheet 4 as
        /// taxes and sheet 1 as items. Each step commits on its own, so a failure in a later step
        /// leaves the earlier sheets already inserted, and the error text comes back as an Error
        /// notification.
        /// </summary>
        public Notification BulkUploadInventoryItem(string ExcelFilePath)
        {

            Notification notification = new Notification();
            try
            {
                // Only null is checked here; an empty or missing path fails when XLWorkbook opens
                // it and is reported through the catch.
                if (ExcelFilePath == null)
                {
                    notification.Message = "Select Inventory Details Excel File.!";
                    notification.Type = Model.Types.Warning;
                }
                else
                {
                    // The modifier-group step must run before the modifier step, because modifiers
                    // resolve group names through the cache that the group step reloads;
                    // categories and taxes must likewise be inserted before items.
                    using (var workbook = new XLWorkbook(ExcelFilePath))
                    {
                        //Insert Modifier Groups
                        MobileModifierGroup(workbook.Worksheet(2).RowsUsed());
                        //Insert Modifier
                        MobileModifier(workbook.Worksheet(2).RowsUsed());
                        //Insert Category
                        MobileCategory(workbook.Worksheet(3).RowsUsed());
                        //Insert Tax
                        MobileTax(workbook.Worksheet(4).RowsUsed());
                        //Insert Inventory
                        MobileInventoryDetails(workbook);
                        //All Done
                        notification.Message = "Inventory Details Excel File Inserted Successfully..!";
                        // The success message is set only after every step has returned without
                        // throwing.
                        notification.Type = Model.Types.Success;
                    }
                    // The delete runs after the workbook is disposed, so the file is no longer
                    // held open; if a step throws, control jumps to the catch and the file stays
                    // on disk.
                    if (System.IO.File.Exists(ExcelFilePath))
                    { System.IO.File.Delete(ExcelFilePath); }
                }
            }
            catch (Exception ex)
            {
                // Exceptions rethrown by the sheet methods surface here as their message only.
                notification.Message = ex.Message;
                notification.Type = Model.Types.Error;
            }


            return notification;
        }




        /// <summary>
        /// Saves the posted file under the application root with a random name, inserts only the
        /// categories from sheet 3, and deletes the file. The result is a message string rather
        /// than a Notification.
        /// </summary>
        public string BulkUploadCategory(System.Web.HttpPostedFile ExcelFile)
        {
            string strMessage = "";
            try
            {
                if (ExcelFile == null)
                {
                    strMessage = "Select Inventory Details Excel File.!";
                }

                else
                {
                    // The random name from GetUploadFileName keeps concurrent uploads from
                    // overwriting each other's file.
                    string path = System.Web.HttpContext.Current.Server.MapPath("~") + GetUploadFileName();
                    ExcelFile.SaveAs(path);

                    using (var workbook = new XLWorkbook(path))
                    {
                        //Insert Category
                        MobileCategory(workbook.Worksheet(3).RowsUsed());
                        // The message is set inside the using block, so it is already present if
                        // disposing the workbook throws and the catch then replaces it.
                        strMessage = "Category Excel File Inserted Successfully..!";
                    }
                    if (System.IO.File.Exists(path))
                    { System.IO.File.Delete(path); }
                }
            }
            catch (Exception ex)
            {
                // The temporary file is not deleted when an exception reaches this catch.
                strMessage = ex.Message;
            }


            return strMessage;
        }

        /// <summary>
        /// Same save-process-delete sequence as BulkUploadCategory, but inserts only the modifier
        /// groups from sheet 2.
        /// </summary>
        public string BulkUploadModifierGroup(System.Web.HttpPostedFile ExcelFile)
        {
            string strMessage = "";
            try
            {
                if (ExcelFile == null)
                {
                    strMessage = "Select Inventory Details Excel File.!";
                }

                else
                {
                    string path = System.Web.HttpContext.Current.Server.MapPath("~") + GetUploadFileName();
                    ExcelFile.SaveAs(path);

                    using (var workbook = new XLWorkbook(path))
                    {
                        //Insert Modifier Groups
                        MobileModifierGroup(workbook.Worksheet(2).RowsUsed());

                        strMessage = "Modifier Group Excel File Inserted Successfully..!";
                    }
                    if (System.IO.File.Exists(path))
                    { System.IO.File.Delete(path); }
                }
            }
            catch (Exception ex)
            {
                strMessage = ex.Message;
            }


            return strMessage;
        }

        /// <summary>
        /// Same save-process-delete sequence, inserting only the modifiers from sheet 2. Group
        /// names resolve only against the groups already held in the dbModifierGroups cache,
        /// because this path does not insert groups first.
        /// </summary>
        public string BulkUploadModifier(System.Web.HttpPostedFile ExcelFile)
        {
            string strMessage = "";
            try
            {
                if (ExcelFile == null)
                {
                    strMessage = "Select Inventory Details Excel File.!";
                }

                else
                {
                    string path = System.Web.HttpContext.Current.Server.MapPath("~") + GetUploadFileName();
                    ExcelFile.SaveAs(path);

                    using (var workbook = new XLWorkbook(path))
                    {
                        //Insert Modifier
                        MobileModifier(workbook.Worksheet(2).RowsUsed());
                        strMessage = "Modifier Excel File Inserted Successfully..!";
                    }
                    if (System.IO.File.Exists(path))
                    { System.IO.File.Delete(path); }
                }
            }
            catch (Exception ex)
            {
                strMessage = ex.Message;
            }


            return strMessage;
        }


        /// <summary>
        /// A GUID in "N" format gives 32 hex digits with no dashes, for example "3f2a...9c1d.xlsx",
        /// unique enough for temporary files.
        /// </summary>
        private static string GetUploadFileName()
        {
            return Guid.NewGuid().ToString("N") + ".xlsx";
        }

        /// <summary>
        /// Builds new modifier groups from column 1 of each data row, skipping blank names and
        /// names already in the dbModifierGroups cache. It inserts them in one transaction, then
        /// reloads the cache with this user's active groups so their new IDs can be looked up.
        /// </summary>
        public void MobileModifierGroup(IXLRows xLRows)
        {
            try
            {
                List<DAL.MobileModifierGroup> lstModifierGroups = new List<DAL.MobileModifierGroup>();

                foreach (var row in xLRows)
                {
                    // Rows are skipped by their sheet row number, so only sheet row 1 is treated
                    // as the header, even if it is empty and missing from RowsUsed.
                    if (row.RowNumber() > 1)
                    {

                        //Get values from Cell
                        string ModifierGroupName = row.Cell(1).GetString().Trim();

                        // The name is compared exactly after trimming, so names differing only in
                        // case are treated as new.
                        if (!string.IsNullOrEmpty(ModifierGroupName) && !dbModifierGroups.Any(x => x.ModifierGroup == ModifierGroupName))
                        {
                            DAL.MobileModifierGroup data = new DAL.MobileModifierGroup();
                            data.ModifierGroup = ModifierGroupName;
                            data.CreatedBy = UserID;
                            data.CreatedDate = DateTime.Now;
                            data.IsActive = true;
                            data.ModifiedDate = DateTime.Now;
                            data.ModifiedBy = UserID;
                            // New groups always start with a minimum and maximum of zero.
                            data.Minimum = 0;
                            data.Maximum = 0;
                            lstModifierGroups.Add(data);
                        }
                    }
                }
                using (var context = new DAL.MobileApp_Entities())
                {
                    using (var transaction = context.Database.BeginTransaction())
                    {
                        try
                        {
                            // BulkInsertAll needs the raw SqlTransaction so its insert joins the
                            // Entity Framework transaction; the cast throws if the provider is not
                            // SQL Server.
                            System.Data.SqlClient.SqlTransaction sqlTranaction = (System.Data.SqlClient.SqlTransaction)transaction.UnderlyingTransaction;

                            context.BulkInsertAll(lstModifierGroups, sqlTranaction, false);

                            transaction.Commit();

                            // The reload runs after the commit so it sees the new rows with their
                            // database IDs; MobileModifier and MobileInventoryDetails depend on
                            // this refreshed list.
                            dbModifierGroups = context.MobileModifierGroup.Where(x => x.CreatedBy == UserID && x.IsActive == true).ToList();
                        }
                        catch
                        {
                            transaction.Rollback();
                            // Rethrows after rollback, so callers see the original exception and
                            // nothing from this sheet is kept.
                            throw;
                        }
                    }
                }

            }
            catch { throw; }

        }



        /// <summary>
        /// Builds modifiers from sheet 2: column 1 names the group, column 3 the modifier and
        /// column 4 its price. A blank group cell inherits the group of the last modifier added in
        /// this call. After the insert commits, the dbModifier cache is reloaded for this user.
        /// </summary>
        public void MobileModifier(IXLRows xLRows)
        {
            try
            {
                List<DAL.MobileModifier> lstMobileModifiers = new List<DAL.MobileModifier>();

                foreach (var row in xLRows)
                {
                    if (row.RowNumber() > 1)
                    {
                        //Get values from Cell
                        string ModifierGroupName = row.Cell(1).GetString().Trim();
                        string ModifierName = row.Cell(3).GetString().Trim();
                        // A blank price cell becomes 0; content that cannot convert to decimal
                        // throws and aborts the whole sheet.
                        decimal Amount = Convert.ToDecimal(row.Cell(4).IsEmpty() ? 0 : row.Cell(4).Value);

                        if (!string.IsNullOrEmpty(ModifierName))
                        {
                            int ModifierGroupID = 0;
                            if (!string.IsNullOrEmpty(ModifierGroupName))
                            {
                                // Cached group names are trimmed before comparing; an unknown
                                // group name yields 0 from FirstOrDefault.
                                ModifierGroupID = (int)dbModifierGroups.Where(x => x.ModifierGroup.Trim() == ModifierGroupName).Select(x => x.ID).FirstOrDefault();
                            }
                            else
                            {
                                // Inheritance follows the last modifier added to the list, not the
                                // previous sheet row. For example: row A is "Sauces" / "Mayo"
                                // (group 7), row B has a blank group and the existing modifier
                                // "Ketchup", and row C has a blank group and "Mustard". Row B is
                                // skipped as a duplicate, and row C still inherits 7 from Mayo.
                                if (lstMobileModifiers != null && lstMobileModifiers.Count > 0)
                                {
                                    // A group ID left null on the earlier modifier becomes 0 here.
                                    ModifierGroupID = lstMobileModifiers[lstMobileModifiers.Count - 1].ModifierGroupID ?? 0;
                                }
                            }
                            // Duplicates are checked only against the cache loaded before this
                            // call, using an exact match on the trimmed name.
                            if (!dbModifier.Any(x => x.Modifier == ModifierName))
                            {
                                DAL.MobileModifier data = new DAL.MobileModifier();
                                data.Modifier = ModifierName;
                                data.CreatedBy = UserID;
                                data.CreatedDate = DateTime.Now;
                                data.IsActive = true;
                                data.ModifierGroupID = ModifierGroupID;
                                data.Price = Amount;
                                data.ModifiedBy = UserID;
                                data.ModifiedDate = DateTime.Now;
                                lstMobileModifiers.Add(data);
                            }
                        }
                    }
                }
                using (var context = new DAL.MobileApp_Entities())
                {
                    using (var transaction = context.Database.BeginTransaction())
                    {
                        try
                        {
                            System.Data.SqlClient.SqlTransaction sqlTranaction = (System.Data.SqlClient.SqlTransaction)transaction.UnderlyingTransaction;

                            context.BulkInsertAll(lstMobileModifiers, sqlTranaction, false);

                            transaction.Commit();

                            // Refreshes the cache with this user's active modifiers after the
                            // commit, so a later call sees the names just inserted.
                            dbModifier = context.MobileModifier.Where(x => x.CreatedBy == UserID && x.IsActive == true).ToList();
                        }
                        catch (Exception)
                        {
                            transaction.Rollback();
                            throw;
                        }
                    }
                }

            }
            catch { throw; }
        }


        /// <summary>
        /// Reads category names from the header row of sheet 3 and inserts those not already
        /// cached. The first used header cell is skipped, and each later non-empty cell becomes a
        /// category. The dbCategories cache is reloaded afterwards, which GetCategoryIDFromItemName
        /// relies on for item categories.
        /// </summary>
        public void MobileCategory(IXLRows xLRows)
        {

            try
            {
                List<DAL.MobileCategory> lstmobileCategories = new List<DAL.MobileCategory>();

                foreach (var row in xLRows)
                {
                    // Only the header row matters here; rows below it hold item names, which
                    // GetCategoryIDFromItemName reads later.
                    if (row.RowNumber() == 1)
                    {
                        int Count = 0;
                        // CellsUsed returns only non-empty cells, so the count skips the first
                        // used cell wherever it sits, not necessarily column 1.
                        foreach (var cell in row.CellsUsed())
                        {
                            Count++;
                            if (Count > 1)
                            {
                                //Get values from Cell

                                string CategoryName = cell.GetString().Trim();

                                //Add to List
                                // Take if Category name not exist in db
                                if (!string.IsNullOrEmpty(CategoryName) && !dbCategories.Any(x => x.CategoryName == CategoryName))
                                {
                                    DAL.MobileCategory objMobileCategory = new DAL.MobileCategory();
                                    objMobileCategory.CategoryName = CategoryName;
                                    objMobileCategory.CreatedBy = UserID;
                                    objMobileCategory.CreatedDate = DateTime.Now;
                                    objMobileCategory.IsActive = true;
                                    objMobileCategory.ModifiedDate = DateTime.Now;
                                    objMobileCategory.ModifiedBy = UserID;
                                    lstmobileCategories.Add(objMobileCategory);
                                }
                            }
                        }
                    }
                }
                using (var context = new DAL.MobileApp_Entities())
                {
                    using (var transaction = context.Database.BeginTransaction())
                    {
                        try
                        {
                            System.Data.SqlClient.SqlTransaction sqlTranaction = (System.Data.SqlClient.SqlTransaction)transaction.UnderlyingTransaction;

                            context.BulkInsertAll(lstmobileCategories, sqlTranaction, false);

                            transaction.Commit();

                            // The reload gives new categories their IDs before items are built
                            // from sheet 1.
                            dbCategories = context.MobileCategory.Where(x => x.CreatedBy == UserID && x.IsActive == true).ToList();
                        }
                        catch
                        {
                            transaction.Rollback();
                            throw;
                        }
                    }
                }

            }
            catch { throw; }
        }



        /// <summary>
        /// Builds taxes from sheet 4: column 1 is the name, column 2 the rate and column 3 the
        /// default flag. Names already cached are skipped, and the rest are inserted in one
        /// transaction before dbTaxes is reloaded.
        /// </summary>
        public void MobileTax(IXLRows xLRows)
        {
            try
            {
                List<DAL.MobileTax> lstMobileTax = new List<DAL.MobileTax>();

                foreach (var row in xLRows)
                {
                    if (row.RowNumber() > 1)
                    {
                        //Get values from Cell
                        string TaxName = row.Cell(1).GetString().Trim();
                        // A blank rate cell becomes 0; a non-numeric rate throws and aborts the
                        // sheet.
                        decimal Rate = Convert.ToDecimal(row.Cell(2).IsEmpty() ? 0 : row.Cell(2).Value);
                        // Only the exact text "Yes" after trimming marks a tax as default; "yes"
                        // or "Y" do not.
                        bool IsDefault = row.Cell(3).GetString().Trim() == "Yes";

                        if (!string.IsNullOrEmpty(TaxName) && !dbTaxes.Any(x => x.TaxName == TaxName))
                        {
                            DAL.MobileTax mobileTax = new DAL.MobileTax();
                            mobileTax.TaxName = TaxName;
                            mobileTax.Percentage = Rate;
                            mobileTax.IsDefault = IsDefault;
                            mobileTax.CreatedBy = UserID;
                            mobileTax.CreatedDate = DateTime.Now;
                            mobileTax.IsActive = true;
                            mobileTax.ModifiedDate = DateTime.Now;
                            mobileTax.ModifiedBy = UserID;
                            mobileTax.IsDeleted = false;
                            lstMobileTax.Add(mobileTax);
                        }
                    }
                }

                using (var context = new DAL.MobileApp_Entities())
                {
                    using (var transaction = context.Database.BeginTransaction())
                    {
                        try
                        {
                            System.Data.SqlClient.SqlTransaction sqlTranaction = (System.Data.SqlClient.SqlTransaction)transaction.UnderlyingTransaction;

                            context.BulkInsertAll(lstMobileTax, sqlTranaction, false);

                            transaction.Commit();
                            // The reload keeps only rows whose IsActive is set and true; a tax
                            // with a null CreatedBy makes .Value fail when the query is built.
                            dbTaxes = context.MobileTax.Where(x => x.CreatedBy.Value == UserID && x.IsActive.HasValue && x.IsActive.Value).ToList();
                        }
                        catch
                        {
                            transaction.Rollback();
                            throw;
                        }
                    }
                }

            }
            catch { throw; }
        }


        /// <summary>
        /// Reads items from sheet 1, where a row with an item name starts a new item. Following
        /// rows with a blank name add modifier groups (column 11) and taxes (column 7) to that
        /// item. Items are inserted first, then item-tax links built from each item's comma-joined
        /// TaxRates text, both in one transaction.
        /// </summary>
        public void MobileInventoryDetails(XLWorkbook xLWorkbook)
        {
            try
            {
                IXLRows rowWorksheet = xLWorkbook.Worksheet(1).RowsUsed();

                List<DAL.MobileInventoryDetails> lstmobileInventoryDetails = new List<DAL.MobileInventoryDetails>();

                // Comma-joined modifier group IDs collected for the current item, for example
                // "7,9".
                string modGroupID = "";
                // Comma-joined tax names, or the literal "DEFAULT", collected for the current
                // item, for example "GST,PST".
                string txRatesID = "";
                // Carries over from one row to the next, so blank-name rows after an item that
                // already exists stay skipped.
                bool ItemExists = false;
                string CloverID = string.Empty;
                decimal amount = 0;
                string PriceType = "";
                string PriceUnit = "";
                string TaxRate = "";
                bool IsTaxable = false;
                decimal Cost = 0;
                string UPCCode = "";

                string ModifierGroup = "";


                foreach (var row in rowWorksheet)
                {
                    if (row.RowNumber() > 1)
                    {
                        //Get values from Cell

                        string ItemName = row.Cell(2).GetString().Trim();
                        // A blank row after an existing item keeps ItemExists true, so its extra
                        // groups and taxes are not attached to the previous new item. Otherwise
                        // the name is checked again, and a blank name normally matches no cached
                        // item, so it is handled as a continuation row.
                        if (!(String.IsNullOrWhiteSpace(ItemName) && ItemExists))
                        {
                            ItemExists = dbInventoryItems.Any(x => x.ItemName == ItemName);
                        }

                        //Add Item to List if Not eixsts
                        if (ItemExists == false)
                        {
                            DAL.MobileInventoryDetails MobileItem = new DAL.MobileInventoryDetails();
                            if (!String.IsNullOrWhiteSpace(ItemName))
                            {
                                //Assign Modifier Group and Txes for Previous Item
                                if (!String.IsNullOrWhiteSpace(modGroupID))
                                {
                                    lstmobileInventoryDetails[lstmobileInventoryDetails.Count - 1].ModifierGroupID = modGroupID;
                                    modGroupID = "";
                                }
                                if (!String.IsNullOrWhiteSpace(txRatesID))
                                {
                                    lstmobileInventoryDetails[lstmobileInventoryDetails.Count - 1].TaxRates = txRatesID;
                                    txRatesID = "";
                                }

                                //Initialization
                                CloverID = row.Cell(1).GetString().Trim();
                                // Blank amount and cost cells become 0; non-numeric content throws
                                // and aborts the item sheet.
                                amount = Convert.ToDecimal(row.Cell(4).IsEmpty() ? 0 : row.Cell(4).Value);
                                PriceType = row.Cell(5).GetString().Trim();
                                PriceUnit = row.Cell(6).GetString().Trim();
                                TaxRate = row.Cell(7).GetString().Trim();
                                // An item is marked taxable whenever column 7 has content, even if
                                // the tax name is not found in dbTaxes.
                                IsTaxable = !row.Cell(7).IsEmpty();
                                Cost = Convert.ToDecimal(row.Cell(8).IsEmpty() ? 0 : row.Cell(8).Value);
                                UPCCode = row.Cell(9).GetString().Trim();
                                ModifierGroup = row.Cell(11).GetString().Trim();


                                //Get Modifier Group ID
                                if (!String.IsNullOrWhiteSpace(ModifierGroup))
                                {
                                    // ID is 0 when the name is not cached, and the check below
                                    // then leaves the item with no group.
                                    long ModifierGroupID = dbModifierGroups.Where(x => x.ModifierGroup == ModifierGroup).Select(x => x.ID).FirstOrDefault();
                                    if (ModifierGroupID > 0)
                                    { modGroupID = modGroupID + ModifierGroupID; }
                                }
                                //Add Tax Rates
                                if (!String.IsNullOrWhiteSpace(TaxRate))
                                {
                                    // "DEFAULT" in any case is kept only if at least one cached
                                    // tax is marked default, and it is stored as written; it is
                                    // expanded into those default taxes when the links are built.
                                    if (TaxRate.ToUpper().Equals("DEFAULT"))
                                    {
                                        if (dbTaxes.Where(x => x.IsDefault == true).Count() > 0)
                                        {
                                            txRatesID += TaxRate;
                                        }
                                    }
                                    else
                                    {
                                        if (dbTaxes.Where(x => x.TaxName == TaxRate).Count() > 0)
                                        {
                                            txRatesID += TaxRate;
                                        }
                                    }
                                }
                                //Fill List Of MobileInventoryDetail
                                DAL.MobileInventoryDetails objinventory = new DAL.MobileInventoryDetails
                                {
                                    CloverID = CloverID,
                                    ItemName = ItemName,
                                    Amount = amount
                                };
                                // An unknown price type name gives the default value of
                                // PriceTypeID from FirstOrDefault.
                                objinventory.PriceTypeID = dbPriceTypes.Where(x => x.PriceType == PriceType).Select(x => x.PriceTypeID).FirstOrDefault();
                                objinventory.PriceUnit = PriceUnit;
                                objinventory.TaxRates = txRatesID;
                                objinventory.Cost = Cost;
                                objinventory.UPCCode = UPCCode;
                                objinventory.ItemDesc = "";
                                objinventory.IsTaxable = IsTaxable;
                                objinventory.CreatedBy = UserID.ToString();
                                objinventory.ModifiedBy = UserID.ToString();
                                objinventory.Active = true;
                                objinventory.CreatedDate = DateTime.Now;
                                objinventory.ModifiedDate = DateTime.Now;
                                decimal Discount = 0;
                                objinventory.Discount = Discount;
                                objinventory.AmountAfterDiscount = amount;
                                objinventory.UserId = UserID;
                                objinventory.IsSubuser = IsSubUser;
                                objinventory.ImagePath = "";
                                // Categories come from the category sheet's columns, not from a
                                // cell on this row.
                                objinventory.Category = GetCategoryIDFromItemName(ItemName, xLWorkbook.Worksheet(3));
                                // Set now, but a later continuation row may replace it with a
                                // longer list.
                                objinventory.ModifierGroupID = modGroupID;

                                MobileItem = objinventory;

                                lstmobileInventoryDetails.Add(MobileItem);
                            }
                            else
                            {
                                // Continuation row: the buffers restart from the last item's
                                // stored values, so new entries are appended to what that item
                                // already has.
                                if (lstmobileInventoryDetails.Count > 0)
                                {
                                    modGroupID = lstmobileInventoryDetails[lstmobileInventoryDetails.Count - 1].ModifierGroupID;
                                    txRatesID = lstmobileInventoryDetails[lstmobileInventoryDetails.Count - 1].TaxRates;
                                }
                                ModifierGroup = row.Cell(11).GetString().Trim();
                                if (!String.IsNullOrWhiteSpace(ModifierGroup))
                                {
                                    long ModifierGroupID = dbModifierGroups.Where(x => x.ModifierGroup == ModifierGroup).Select(x => x.ID).FirstOrDefault();
                                    if (ModifierGroupID > 0)
                                    {
                                        if (!String.IsNullOrWhiteSpace(modGroupID))
                                        {
                                            // Example: the item row stored "7" for "Sauces", and
                                            // this row names "Sides" with ID 9, giving "7,9".
                                            modGroupID += "," + ModifierGroupID;
                                        }
                                        else
                                        {
                                            modGroupID = ModifierGroupID.ToString();
                                        }
                                    }
                                }
                                TaxRate = row.Cell(7).GetString().Trim();
                                //Add Tax Rates
                                if (!String.IsNullOrWhiteSpace(TaxRate))
                                {
                                    if (TaxRate.ToUpper().Equals("DEFAULT"))
                                    {
                                        if (dbTaxes.Where(x => x.IsDefault == true).Count() > 0)
                                        {
                                            // Unlike the first item row, later tax names are
                                            // comma-separated, for example "GST" then "GST,PST".
                                            txRatesID += (String.IsNullOrWhiteSpace(txRatesID) ? "" : ",") + TaxRate;
                                        }
                                    }
                                    else
                                    {
                                        if (dbTaxes.Where(x => x.TaxName == TaxRate).Count() > 0)
                                        {
                                            txRatesID += (String.IsNullOrWhiteSpace(txRatesID) ? "" : ",") + TaxRate;
                                        }
                                    }
                                }
                                // The merged lists are written straight back to the last item and
                                // the buffers cleared, so each continuation row builds on the
                                // stored values.
                                if (!String.IsNullOrWhiteSpace(modGroupID))
                                {
                                    // If no item has been added yet, for example because the first
                                    // data row has a blank name, this index is -1 and the access
                                    // throws.
                                    lstmobileInventoryDetails[lstmobileInventoryDetails.Count - 1].ModifierGroupID = modGroupID;
                                    modGroupID = "";
                                }
                                if (!String.IsNullOrWhiteSpace(txRatesID))
                                {
                                    lstmobileInventoryDetails[lstmobileInventoryDetails.Count - 1].TaxRates = txRatesID;
                                    txRatesID = "";
                                }
                            }
                        }
                    }
                }
                using (var context = new DAL.MobileApp_Entities())
                {
                    using (var transaction = context.Database.BeginTransaction())
                    {
                        // Built inside the transaction so item rows and their tax links commit or
                        // roll back together.
                        List<DAL.MobileItemTax> mobileItemTaxes = new List<DAL.MobileItemTax>();

                        try
                        {
                            // Holds the same entity objects as the inserted list, so each ItemId
                            // below is read as it stands after BulkInsertAll has run on them.
                            var lstInventories = lstmobileInventoryDetails.ToList();

                            System.Data.SqlClient.SqlTransaction sqlTranaction = (System.Data.SqlClient.SqlTransaction)transaction.UnderlyingTransaction;

                            context.BulkInsertAll(lstmobileInventoryDetails, sqlTranaction, false);


                            if (lstInventories != null && lstInventories.Count > 0)
                            {
                                foreach (var item in lstInventories)
                                {

                                    if (!string.IsNullOrWhiteSpace(item.TaxRates))
                                    {
                                        // When the whole text is "DEFAULT", the item is linked to
                                        // every cached default tax, each copied with its name and
                                        // percentage.
                                        if (item.TaxRates.ToUpper().Equals("DEFAULT"))
                                        {
                                            var defualtTaxes = dbTaxes.Where(x => x.IsDefault == true).ToList();
                                            if (defualtTaxes != null && defualtTaxes.Count > 0)
                                            {
                                                foreach (var newtax in defualtTaxes)
                                                {
                                                    DAL.MobileItemTax mobileItemTax = new DAL.MobileItemTax
                                                    {
                                                        TaxId = newtax.TaxId,
                                                        TaxName = newtax.TaxName,
                                                        TaxValue = newtax.Percentage,
                                                        ItemId = item.ItemId,
                                                        IsActive = true
                                                    };

                                                    mobileItemTaxes.Add(mobileItemTax);

                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(item.TaxRates))
                                            {
                                                // Each comma-separated token is resolved on its own;
                                                // for example "Default,City" with default tax State
                                                // and non-default tax City links both State and
                                                // City.
                                                var splitedtaxes = item.TaxRates.Split(',');
                                                string taxName = string.Empty;
                                                if (splitedtaxes.Length > 0)
                                                {
                                                    for (int i = 0; i < splitedtaxes.Length; i++)
                                                    {
                                                        taxName = splitedtaxes[i];
                                                        if (!string.IsNullOrEmpty(taxName))
                                                        {
                                                            if (taxName.ToUpper().Equals("DEFAULT"))
                                                            {
                                                                // A "DEFAULT" token adds every default tax, and the
                                                                // lookup below still runs for that token.
                                                                mobileItemTaxes.AddRange(dbTaxes.Where(x => x.IsDefault == true).Select(x => new DAL.MobileItemTax { TaxId = x.TaxId, TaxName = x.TaxName, TaxValue = x.Percentage, ItemId = item.ItemId, IsActive = true }).ToList());
                                                            }
                                                            // Named taxes match only non-default rows, so a
                                                            // default tax is linked only through the DEFAULT
                                                            // token; unknown names add nothing.
                                                            var tax = dbTaxes.Where(x => x.TaxName == taxName && x.IsDefault == false).FirstOrDefault();
                                                            if (tax != null)
                                                            {
                                                                DAL.MobileItemTax mobileItemTax = new DAL.MobileItemTax()
                                                                {
                                                                    TaxId = tax.TaxId,
                                                                    TaxName = tax.TaxName,
                                                                    TaxValue = tax.Percentage,
                                                                    ItemId = item.ItemId,
                                                                    IsActive = true
                                                                };

                                                                mobileItemTaxes.Add(mobileItemTax);

                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }


                                    }
                                }
                            }

                            System.Data.SqlClient.SqlTransaction sqlTranaction2 = (System.Data.SqlClient.SqlTransaction)transaction.UnderlyingTransaction;
                            // Runs on the same transaction as the item insert; an empty list still
                            // makes the call.
                            context.BulkInsertAll(mobileItemTaxes, sqlTranaction2, false);

                            // One commit covers both items and item taxes, and any failure rolls
                            // back both before rethrowing.
                            transaction.Commit();
                        }
                        catch (System.Exception)
                        {
                            transaction.Rollback();
                            throw;
                        }
                    }
                }

            }
            catch { throw; }
        }

        /// <summary>
        /// Finds every used cell on the category sheet whose text exactly equals the item name and
        /// takes the row-1 header of that cell's column as a category. It returns the category IDs
        /// joined with commas; for example an item listed under "Mains" (ID 3) and "Lunch" (ID 5)
        /// gives "3,5".
        /// </summary>
        public string GetCategoryIDFromItemName(string ItemName, IXLWorksheet xLWorksheet)
        {
            string ans = "";
            try
            {
                // The match is exact and untrimmed, and the header row is searched too, so an item
                // named like a category matches that header cell and gets that category.
                foreach (var cell in xLWorksheet.CellsUsed(cell => cell.GetString() == ItemName))
                {
                    var CategoryName = cell.WorksheetColumn().Cell(1).GetString();
                    // A header name not in dbCategories contributes 0, for example "3,0".
                    ans = ans + dbCategories.Where(x => x.CategoryName == CategoryName).Select(x => x.ID).FirstOrDefault() + ",";
                }
                if (!String.IsNullOrWhiteSpace(ans))
                {
                    // Removes the trailing comma left by the loop; an item found in no column
                    // returns an empty string.
                    ans = ans.TrimEnd(',');
                }
            }
            catch { throw; }

            return ans;

        }
        #endregion
    }
}
