/*
 * Creates, updates, lists, fetches and soft-deletes a merchant's categories, and creates, updates
 * and lists labels, through the MobileApp_Entities Entity Framework context. Every method first
 * resolves the caller with usp_MultipleMobileMerchantIdByEmailId from LoggedInUserName and
 * ParentUserId. It then works only on rows whose CreatedBy is the owning user id: the parent's id
 * for a sub-user, the caller's own id otherwise. The caller's own UserId chooses the language in
 * which GenericHandler.GetResourceValue localizes Status and Message. Each method opens and
 * disposes its own context, so calls share no state. Exceptions raised inside a method's try block
 * are logged through ErrorLogging and returned as a failed StatusCode instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MobileApp.Model;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.Entity.Validation;
using MobileApp.Utility;
using System.Web.Script.Serialization;
using MobileApp.Model.MobileMoneyTransfer;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {

        /// <summary>
        /// Date Created :27/5/2020
        /// Description: Method will be used to CREATE and  UPDATE categories
        /// </summary>
        /// <param name="categoryRequest"></param>
        /// <returns></returns>
        public CategoryResponse AddUpdateCategory(CategoryRequest categoryRequest)
        {
            // The response starts empty and each branch below sets Status, Message and StatusCode.
            // ResponseData is filled only after the caller has been resolved.
            CategoryResponse categoryResponse = new CategoryResponse();
            List<Category> categoryList = new List<Category>();
            // On the create path this holds the new entity; on the update path it is replaced by
            // the loaded row. In both cases it is the source of the single Category echoed back in
            // ResponseData.
            MobileCategory objMobilecategory = new MobileCategory();
            // Stays empty until the caller is resolved, so the invalid-user message further down
            // is looked up with an empty language code.
            string languagecode = string.Empty;
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    // Resolves the caller from the login name and parent id. FirstOrDefault keeps
                    // only the first row the procedure returns, and a null result means the caller
                    // is unknown.
                    var category = entities.usp_MultipleMobileMerchantIdByEmailId(categoryRequest.LoggedInUserName, categoryRequest.ParentUserId).FirstOrDefault();
                    if (!Object.Equals(category, null))
                    {
                        int userId;
                        // The language comes from the caller's own UserId, even for a sub-user
                        // whose categories belong to the parent account.
                        languagecode = GetUserLanguage(Convert.ToInt32(category.UserId), Convert.ToBoolean(category.IsSubUser));

                        // Categories belong to the account, not to the sub-user. A sub-user with
                        // UserId 12 and Parent_UserId 5 reads and writes rows whose CreatedBy is
                        // 5, the same rows user 5 sees.
                        if (category.IsSubUser == true)
                        {
                            userId = Convert.ToInt32(category.Parent_UserId);
                        }
                        else
                        {
                            userId = Convert.ToInt32(category.UserId);
                        }
                        // A CategoryID of zero or less selects the create path, and any positive
                        // id selects an update of that row. For example, 0 inserts a new category,
                        // while 15 edits category 15 if its owner matches.
                        if (categoryRequest.CategoryID <= 0)
                        {

                            //* Here we are checking wheter category exist or not *//
                            if (entities.MobileCategory.Where(x => x.CategoryName == categoryRequest.CategoryName.Trim() && x.CreatedBy == userId && x.IsActive == true).Any())
                            {
                                // Reached when an active category of the same owner already has
                                // the trimmed request name, and nothing is saved. Deactivated
                                // categories are not counted, so their names can be reused by a
                                // new category.
                                categoryResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                                categoryResponse.Message = GenericHandler.GetResourceValue("Categoryexist", languagecode);
                                categoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                            else
                            {
                                // The name is stored as sent, untrimmed, although the duplicate
                                // check above compared the trimmed text.
                                objMobilecategory.CategoryName = categoryRequest.CategoryName;
                                objMobilecategory.CreatedBy = userId;
                                objMobilecategory.CreatedDate = DateTime.Now;
                                // A new category is always created active, whatever IsActive the
                                // request carries, and starts with the owner as both creator and
                                // modifier.
                                objMobilecategory.IsActive = true;
                                objMobilecategory.ModifiedDate = DateTime.Now;
                                objMobilecategory.ModifiedBy = userId;
                                objMobilecategory.ColorCode = categoryRequest.ColorCode;
                                objMobilecategory.OrderId = categoryRequest.OrderId;

                                // The response is built only after SaveChanges. Entity Framework
                                // writes store-generated keys back onto the entity when it saves,
                                // so the ID read below is the new row's key when the database
                                // generates it.
                                entities.MobileCategory.Add(objMobilecategory);
                                entities.SaveChanges();

                                categoryResponse.Message = GenericHandler.GetResourceValue("CategoryAdded", languagecode);
                                categoryResponse.Status = GenericHandler.GetResourceValue("Success", languagecode);
                                categoryResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }

                        }
                        else
                        {
                            //* Here we are checking wheter category exist or not *//
                            if (entities.MobileCategory.Where(x => x.CategoryName == categoryRequest.CategoryName.Trim() && x.IsActive == true && x.CreatedBy == userId && x.ID != categoryRequest.CategoryID).Any())
                            {
                                // On update the duplicate search leaves out the row being edited,
                                // so saving a category under its current name succeeds. Only
                                // another active category of the same owner blocks the change.
                                categoryResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                                categoryResponse.Message = GenericHandler.GetResourceValue("Categoryexist", languagecode);
                                categoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                            else
                            {
                                // Matching on CreatedBy as well as ID limits updates to the
                                // owner's own categories.
                                var result = entities.MobileCategory.Where(x => x.ID == categoryRequest.CategoryID && x.CreatedBy == userId).FirstOrDefault();
                                result.CategoryName = categoryRequest.CategoryName;
                                result.ModifiedBy = userId;
                                result.ModifiedDate = DateTime.Now;
                                // Unlike create, update takes IsActive from the request, so this
                                // path can also reactivate or deactivate a category.
                                result.IsActive = categoryRequest.IsActive;
                                result.ColorCode = categoryRequest.ColorCode;
                                result.OrderId = categoryRequest.OrderId;
                                entities.SaveChanges();

                                // Pointing objMobilecategory at the saved row lets the shared code
                                // below echo the updated values.
                                objMobilecategory = result;
                                categoryResponse.Message = GenericHandler.GetResourceValue("CategoryUpdated", languagecode);
                                categoryResponse.Status = GenericHandler.GetResourceValue("Success", languagecode);
                                categoryResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }

                        }
                        if (objMobilecategory != null)
                        {
                            // Dates become strings through Convert.ToString, which formats them in
                            // the server's current culture.
                            categoryList.Add(new Category
                            {
                                ID = Convert.ToInt32(objMobilecategory.ID),
                                CategoryName = objMobilecategory.CategoryName,
                                CreatedDate = Convert.ToString(objMobilecategory.CreatedDate),
                                CreatedBy = objMobilecategory.CreatedBy,
                                IsActive = objMobilecategory.IsActive,
                                ModifiedDate = Convert.ToString(objMobilecategory.ModifiedDate),
                                ModifiedBy = objMobilecategory.ModifiedBy,
                                ColorCode = objMobilecategory.ColorCode,
                                OrderId = objMobilecategory.OrderId

                            });
                        }
                        categoryResponse.ResponseData = categoryList;
                    }
                    else
                    {
                        // An unresolved caller gets a failed response with no ResponseData, and
                        // nothing in the database changes.
                        categoryResponse.Message = GenericHandler.GetResourceValue("invalidUser", languagecode);
                        categoryResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                        categoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try block, such as a database error, ends here. Status
                // becomes the MessageLog.Failed name rather than a localized text, and Message is
                // not set here.
                categoryResponse.Status = MessageLog.Failed.ToString();
                categoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return categoryResponse;
        }

        /// <summary>
        /// Date Created :10/06/2020
        /// Description: Method will be used to CREATE and  UPDATE labels
        /// </summary>
        /// <param name="labelRequest"></param>
        /// <returns></returns>
        public LabelResponse AddUpdateLabels(LabelRequest labelRequest)
        {
            LabelResponse labelResponse = new LabelResponse();
            List<Model.Label> labelList = new List<Model.Label>();
            // Plays the same role as in AddUpdateCategory: the new label on create, the loaded row
            // on update, and the source of the echoed Label.
            MobileLabel mobileLabel = new MobileLabel();
            string languagecode = string.Empty;
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    // The caller is resolved exactly as for categories, so labels follow the same
                    // owner rule: the parent id for sub-users and the caller's own id otherwise.
                    var Label = entities.usp_MultipleMobileMerchantIdByEmailId(labelRequest.LoggedInUserName, labelRequest.ParentUserId).FirstOrDefault();
                    if (!Object.Equals(Label, null))
                    {
                        int userId;
                        languagecode = GetUserLanguage(Convert.ToInt32(Label.UserId), Convert.ToBoolean(Label.IsSubUser));

                        if (Label.IsSubUser == true)
                        {
                            userId = Convert.ToInt32(Label.Parent_UserId);
                        }
                        else
                        {
                            userId = Convert.ToInt32(Label.UserId);
                        }
                        // A LabelID of zero or less creates a label, and a positive LabelID
                        // updates that label.
                        if (labelRequest.LabelID <= 0)
                        {

                            //* Here we are checking wheter label exist or not *//
                            if (entities.MobileLabel.Where(x => x.LabelName == labelRequest.LabelName.Trim() && x.CreatedBy == userId && x.IsActive == true && x.IsDelete == false).Any())
                            {
                                // Labels carry an IsDelete flag as well as IsActive. A duplicate
                                // is an existing label of the same owner that is active and not
                                // deleted and whose name equals the trimmed request name.
                                labelResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                                labelResponse.Message = GenericHandler.GetResourceValue("Labelexist", languagecode);
                                labelResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                            else
                            {
                                // The name is stored untrimmed, as sent.
                                mobileLabel.LabelName = labelRequest.LabelName;
                                mobileLabel.CreatedBy = userId;
                                mobileLabel.CreatedDate = DateTime.Now;
                                mobileLabel.IsActive = true;
                                // A new label always starts active and not deleted.
                                mobileLabel.IsDelete = false;
                                mobileLabel.ModifiedDate = DateTime.Now;
                                mobileLabel.ModifiedBy = userId;
                                mobileLabel.ColorCode = labelRequest.ColorCode;
                                mobileLabel.OrderId = labelRequest.OrderId;

                                entities.MobileLabel.Add(mobileLabel);
                                // As with categories, the ID echoed below is read after
                                // SaveChanges, once any store-generated key has been written back.
                                entities.SaveChanges();

                                labelResponse.Message = GenericHandler.GetResourceValue("LabelAdded", languagecode);
                                labelResponse.Status = GenericHandler.GetResourceValue("Success", languagecode);
                                labelResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                        }
                        else
                        {
                            //* Here we are checking wheter label exist or not *//
                            if (entities.MobileLabel.Where(x => x.LabelName == labelRequest.LabelName.Trim() && x.CreatedBy == userId && x.IsActive == true && x.IsDelete == false && x.ID != labelRequest.LabelID).Any())
                            {
                                // The label being edited is left out of the duplicate search, so
                                // keeping its own name passes.
                                labelResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                                labelResponse.Message = GenericHandler.GetResourceValue("Labelexist", languagecode);
                                labelResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                            else
                            {
                                // Matching on CreatedBy as well as ID limits updates to the
                                // owner's own labels.
                                var result = entities.MobileLabel.Where(x => x.ID == labelRequest.LabelID && x.CreatedBy == userId).FirstOrDefault();
                                result.LabelName = labelRequest.LabelName;
                                result.ModifiedBy = userId;
                                result.ModifiedDate = DateTime.Now;
                                // IsActive is assigned from the request and then set to true on
                                // the next line, and IsDelete is cleared. After an update the
                                // label is therefore always active and not deleted.
                                result.IsActive = labelRequest.IsActive;
                                result.IsActive = true;
                                result.IsDelete = false;
                                result.ColorCode = labelRequest.ColorCode;
                                result.OrderId = labelRequest.OrderId;
                                entities.SaveChanges();

                                // The shared code below echoes this saved row.
                                mobileLabel = result;
                                labelResponse.Message = GenericHandler.GetResourceValue("LabelUpdated", languagecode);
                                labelResponse.Status = GenericHandler.GetResourceValue("Success", languagecode);
                                labelResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;

                            }
                        }

                        if (mobileLabel != null)
                        {
                            labelList.Add(new Model.Label
                            {
                                ID = Convert.ToInt32(mobileLabel.ID),
                                LabelName = mobileLabel.LabelName,
                                CreatedDate = Convert.ToString(mobileLabel.CreatedDate),
                                CreatedBy = mobileLabel.CreatedBy,
                                IsActive = mobileLabel.IsActive,
                                ModifiedDate = Convert.ToString(mobileLabel.ModifiedDate),
                                ModifiedBy = mobileLabel.ModifiedBy,
                                ColorCode = mobileLabel.ColorCode,
                                OrderId = mobileLabel.OrderId

                            });
                        }
                        labelResponse.ResponseData = labelList;
                    }
                    else
                    {
                        // An unknown caller gets a failed response, with the message looked up
                        // under an empty language code.
                        labelResponse.Message = GenericHandler.GetResourceValue("invalidUser", languagecode);
                        labelResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                        labelResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // As in AddUpdateCategory, the catch reports the MessageLog.Failed name without a
                // localized message and logs the exception.
                labelResponse.Status = MessageLog.Failed.ToString();
                labelResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return labelResponse;
        }

        /// <summary>
        /// Date Created :27/5/2020
        /// Description: Method will be used to  GET all categories
        /// </summary>
        /// <param name="categoryRequest"></param>
        /// <returns></returns>
        public CategoryResponse GetCategoryList(CategoryRequest categoryRequest)
        {
            var languagecode = string.Empty;
            CategoryResponse categoryResponse = new CategoryResponse();
            try
            {
                using (MobileApp_Entities dbEntities = new MobileApp_Entities())
                {

                    // The caller is resolved and the owner id chosen in the same way as in
                    // AddUpdateCategory.
                    var category = dbEntities.usp_MultipleMobileMerchantIdByEmailId(categoryRequest.LoggedInUserName, categoryRequest.ParentUserId).FirstOrDefault();
                    if (!Object.Equals(category, null))
                    {
                        int userId;
                        languagecode = GetUserLanguage(Convert.ToInt32(category.UserId), Convert.ToBoolean(category.IsSubUser));

                        if (category.IsSubUser == true)
                        {
                            userId = Convert.ToInt32(category.Parent_UserId);
                        }
                        else
                        {
                            userId = Convert.ToInt32(category.UserId);
                        }
                        // dateStart keeps the default DateTime value when StartDateTime is null or
                        // empty. Any other text is parsed with Convert.ToDateTime, and text that
                        // cannot be parsed throws and ends in the catch below.
                        DateTime dateStart = new DateTime();
                        if (!string.IsNullOrEmpty(categoryRequest.StartDateTime))
                            dateStart = Convert.ToDateTime(categoryRequest.StartDateTime);

                        // Comparing with the parsed earliest date detects the unset default and
                        // chooses the listing without a date filter. A StartDateTime that parses
                        // to that same earliest moment also lands here.
                        if (dateStart == Convert.ToDateTime("1/1/0001 12:00:00 AM"))
                        {
                            // Lists every category of the owner whose name contains CategoryName,
                            // ordered by OrderId. No IsActive filter is applied, so deactivated
                            // categories come back as well.
                            var categoryresult = dbEntities.MobileCategory.Where(x => x.CreatedBy == userId && x.CategoryName.Contains(categoryRequest.CategoryName)).OrderBy(y => y.OrderId).ToList();
                            if (categoryresult != null && categoryresult.Count > 0)
                            {
                                // categoryresult is already an in-memory list, so both projections
                                // run in memory. The second projection turns the dates into
                                // strings with ToString, which formats them in the server's
                                // current culture.
                                var categorylist = categoryresult.Select(s => new
                                {
                                    s.ID,
                                    s.CategoryName,
                                    s.CreatedDate,
                                    s.ModifiedDate,
                                    s.IsActive,
                                    s.CreatedBy,
                                    s.ModifiedBy,
                                    s.ColorCode,
                                    s.OrderId

                                }).AsEnumerable()
                                  .Select(s => new Model.Category
                                  {
                                      ID = s.ID,
                                      CategoryName = s.CategoryName,
                                      CreatedDate = s.CreatedDate.ToString(),
                                      ModifiedDate = s.ModifiedDate.ToString(),
                                      IsActive = s.IsActive,
                                      CreatedBy = s.CreatedBy,
                                      ModifiedBy = s.ModifiedBy,
                                      ColorCode = s.ColorCode,
                                      OrderId = s.OrderId
                                  });

                                // ToList runs the deferred projection and stores the resulting
                                // list in ResponseData.
                                categoryResponse.ResponseData = categorylist.ToList();
                                categoryResponse.Message = GenericHandler.GetResourceValue("Success", languagecode);
                                categoryResponse.Status = GenericHandler.GetResourceValue("Success", languagecode);
                                categoryResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                // An owner with no matching categories gets a failed status with
                                // the ModuleNotFound message rather than an empty successful list.
                                categoryResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", languagecode);
                                categoryResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                                categoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }
                        else
                        {
                            // With a start time, only categories whose ModifiedDate is at or after
                            // it are returned, under the same owner, name and ordering rules.
                            // Updates and DeleteCategory both stamp ModifiedDate, so a category
                            // changed or deactivated after StartDateTime is included. A
                            // deactivated one carries IsActive false.
                            var categoryresult = dbEntities.MobileCategory.Where(x => x.ModifiedDate >= dateStart).Where(x => x.CreatedBy == userId && x.CategoryName.Contains(categoryRequest.CategoryName)).OrderBy(y => y.OrderId).ToList();
                            if (categoryresult != null && categoryresult.Count > 0)
                            {
                                // This projection carries OrderId, so in the dated branch each
                                // returned Category keeps the OrderId the rows are sorted by.
                                var categorylist = categoryresult.Select(s => new
                                {
                                    s.ID,
                                    s.CategoryName,
                                    s.CreatedDate,
                                    s.ModifiedDate,
                                    s.IsActive,
                                    s.CreatedBy,
                                    s.ModifiedBy,
                                    s.ColorCode,
                                    s.OrderId
                                }).AsEnumerable()
                                  .Select(s => new Model.Category
                                  {
                                      ID = s.ID,
                                      CategoryName = s.CategoryName,
                                      CreatedDate = s.CreatedDate.ToString(),
                                      ModifiedDate = s.ModifiedDate.ToString(),
                                      IsActive = s.IsActive,
                                      CreatedBy = s.CreatedBy,
                                      ModifiedBy = s.ModifiedBy,
                                      ColorCode = s.ColorCode,
                                      OrderId = s.OrderId
                                  });

                                categoryResponse.ResponseData = categorylist.ToList();
                                categoryResponse.Message = GenericHandler.GetResourceValue("Success", languagecode);
                                categoryResponse.Status = GenericHandler.GetResourceValue("Success", languagecode);
                                categoryResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                // An empty result after the date filter is reported the same way
                                // as an empty full listing: a failed status with ModuleNotFound.
                                categoryResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", languagecode);
                                categoryResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                                categoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }
                    }
                    else
                    {
                        categoryResponse.Message = GenericHandler.GetResourceValue("invalidUser", languagecode);
                        categoryResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                        categoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including a StartDateTime that cannot be parsed, end here with the
                // MessageLog.Failed name as Status and the error logged.
                categoryResponse.Status = MessageLog.Failed.ToString();
                categoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return categoryResponse;
        }

        /// <summary>
        /// Date Created :28/5/2020
        /// Description: Method will be used to  GET  category
        /// </summary>
        /// <param name="categoryRequest"></param>
        /// <returns></returns>
        public CategoryResponse GetCategory(CategoryRequest categoryRequest)
        {
            CategoryResponse categoryResponse = new CategoryResponse();
            var languagecode = string.Empty;
            try
            {
                using (MobileApp_Entities dbEntities = new MobileApp_Entities())
                {
                    // The caller is resolved and the owner id chosen as in the other methods.
                    var category = dbEntities.usp_MultipleMobileMerchantIdByEmailId(categoryRequest.LoggedInUserName, categoryRequest.ParentUserId).FirstOrDefault();
                    if (!Object.Equals(category, null))
                    {
                        languagecode = GetUserLanguage(Convert.ToInt32(category.UserId), Convert.ToBoolean(category.IsSubUser));

                        int userId;
                        if (category.IsSubUser == true)
                        {
                            userId = Convert.ToInt32(category.Parent_UserId);
                        }
                        else
                        {
                            userId = Convert.ToInt32(category.UserId);
                        }

                        // Looks up the category by ID and owner with no IsActive filter, so a
                        // deactivated category can still be fetched. Another owner's category is
                        // treated the same as a missing one and gets CategoryNotFound.
                        var result = dbEntities.MobileCategory.Where(x => x.ID == categoryRequest.CategoryID && x.CreatedBy == userId).ToList();
                        if (result != null)
                        {
                            if (result.Count > 0)
                            {
                                // The matching rows are mapped to Category objects, with the dates
                                // turned into culture-formatted strings by Convert.ToString.
                                IEnumerable<Category> category1 = result.Select(obj => new Category
                                {
                                    ID = Convert.ToInt32(obj.ID),
                                    CategoryName = obj.CategoryName,
                                    IsActive = obj.IsActive,
                                    CreatedBy = obj.CreatedBy,
                                    CreatedDate = Convert.ToString(obj.CreatedDate),
                                    ModifiedBy = obj.ModifiedBy,
                                    ModifiedDate = Convert.ToString(obj.ModifiedDate),
                                    ColorCode = obj.ColorCode,
                                    OrderId = obj.OrderId
                                });
                                categoryResponse.ResponseData = category1.ToList();
                                categoryResponse.Message = GenericHandler.GetResourceValue("Success", languagecode);
                                categoryResponse.Status = GenericHandler.GetResourceValue("Success", languagecode);
                                categoryResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                // No row for this ID and owner gives a failed status with
                                // CategoryNotFound.
                                categoryResponse.Message = GenericHandler.GetResourceValue("CategoryNotFound", languagecode);
                                categoryResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                                categoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }
                    }
                    else
                    {
                        // An unknown caller gets a failed response, with the message looked up
                        // under an empty language code.
                        categoryResponse.Message = GenericHandler.GetResourceValue("invalidUser", languagecode);
                        categoryResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                        categoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported with the MessageLog.Failed name as Status.
                categoryResponse.Status = MessageLog.Failed.ToString();
                categoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return categoryResponse;
        }

        /// <summary>
        /// Date Created :10/06/2020
        /// Description: Method will be used to  GET all labels
        /// </summary>
        /// <param name="labelRequest"></param>
        /// <returns></returns>
        public LabelResponse GetLabelList(LabelRequest labelRequest)
        {
            LabelResponse labelResponse = new LabelResponse();
            var languagecode = string.Empty;
            // userId is declared outside the try block and starts at 0, but it is only read after
            // being set from the resolved caller.
            int userId = 0;
             try
            {
                using (MobileApp_Entities dbEntities = new MobileApp_Entities())
                {
                    var Label = dbEntities.usp_MultipleMobileMerchantIdByEmailId(labelRequest.LoggedInUserName, labelRequest.ParentUserId).FirstOrDefault();
                    if (!Object.Equals(Label, null))
                    {

                        // Labels follow the same owner rule as categories: the parent's id for a
                        // sub-user, the caller's own id otherwise.
                        if (Label.IsSubUser == true)
                        {
                            userId = Convert.ToInt32(Label.Parent_UserId);
                        }
                        else
                        {
                            userId = Convert.ToInt32(Label.UserId);
                        }
                        // The language comes from the caller's own UserId, not from the owner id
                        // chosen above.
                        languagecode = GetUserLanguage(Convert.ToInt32(Label.UserId), Convert.ToBoolean(Label.IsSubUser));

                        // Returns only active, undeleted labels of the owner. Unlike
                        // GetCategoryList there is no name or date filter and no OrderBy, so rows
                        // come in the order the database returns them.
                        var labelresult = dbEntities.MobileLabel.Where(x => x.CreatedBy == userId && x.IsActive == true && x.IsDelete == false).ToList();
                        if (labelresult != null)
                        {
                            if (labelresult.Count > 0)
                            {
                                IEnumerable<Model.Label> labelResponse1 = labelresult.Select(obj => new Model.Label
                                {
                                    ID = Convert.ToInt32(obj.ID),
                                    LabelName = obj.LabelName,
                                    IsActive = obj.IsActive,
                                    CreatedBy = obj.CreatedBy,
                                    CreatedDate = Convert.ToString(obj.CreatedDate),
                                    ModifiedDate = Convert.ToString(obj.ModifiedDate),
                                    ModifiedBy = obj.ModifiedBy,
                                    ColorCode = obj.ColorCode,
                                    OrderId = obj.OrderId
                                });
                                labelResponse.ResponseData = labelResponse1.ToList();
                                labelResponse.Message = GenericHandler.GetResourceValue("Success", languagecode);
                                labelResponse.Status = GenericHandler.GetResourceValue("Success", languagecode);
                                labelResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                // An owner with no active, undeleted labels gets a failed status
                                // with LabelNotFound.
                                labelResponse.Message = GenericHandler.GetResourceValue("LabelNotFound", languagecode);
                                labelResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                                labelResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }
                    }
                    else
                    {
                        // An unknown caller gets a failed response, with the message looked up
                        // under an empty language code.
                        labelResponse.Message = GenericHandler.GetResourceValue("invalidUser", languagecode);
                        labelResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                        labelResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported with the MessageLog.Failed name as Status.
                labelResponse.Status = MessageLog.Failed.ToString();
                labelResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }

            return labelResponse;
        }

        /// <summary>
        /// Date Created :28/5/2020
        /// Description: Method will be used to DELETE  category( IsActive set from active to deactive)
        /// </summary>
        /// <param name="categoryRequest"></param>
        /// <returns></returns>
        public CategoryResponse DeleteCategory(CategoryRequest categoryRequest)
        {

            CategoryResponse categoryResponse = new CategoryResponse();
            List<Category> categoryList = new List<Category>();
            var languagecode = string.Empty;
            // The request is logged before the try block, so it is written even when the lookup
            // later fails.
            ErrorLogging.LogInfo("Entered Detect Category Method Request: CategoryID=" + categoryRequest.CategoryID + ", LoggedInUserName=" + categoryRequest.LoggedInUserName);
            try
            {
                using (MobileApp_Entities dbEntities = new MobileApp_Entities())
                {
                    var category = dbEntities.usp_MultipleMobileMerchantIdByEmailId(categoryRequest.LoggedInUserName, categoryRequest.ParentUserId).FirstOrDefault();
                    if (!Object.Equals(category, null))
                    {
                        int userId;

                        // The owner id is chosen in the same way as in the other methods, so a
                        // sub-user deletes categories owned by its parent account.
                        if (category.IsSubUser == true)
                        {
                            userId = Convert.ToInt32(category.Parent_UserId);
                        }
                        else
                        {
                            userId = Convert.ToInt32(category.UserId);
                        }

                        // The language code is resolved before the category lookup, so the
                        // not-found message and the catch below can both use it.
                        languagecode = GetUserLanguage(Convert.ToInt32(category.UserId), Convert.ToBoolean(category.IsSubUser));

                        // Looks up the category by ID and owner. A missing id and another owner's
                        // id both produce CategoryNotFound.
                        var result = dbEntities.MobileCategory.Where(x => x.ID == categoryRequest.CategoryID && x.CreatedBy == userId).FirstOrDefault();
                        if (result == null)
                        {
                            categoryResponse.Message = GenericHandler.GetResourceValue("CategoryNotFound", languagecode);
                            categoryResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                            categoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                        else
                        {
                            // The delete is a soft delete: the row stays, IsActive becomes false
                            // and ModifiedDate is stamped. GetCategoryList's dated query therefore
                            // returns it, and AddUpdateCategory can reuse its name because its
                            // duplicate check counts only active categories.
                            result.IsActive = false;
                            result.ModifiedBy = userId;
                            result.ModifiedDate = DateTime.Now;

                            dbEntities.SaveChanges();

                            // The deactivated category is echoed back with IsActive false and the
                            // new modifier and date.
                            categoryList.Add(new Category
                            {
                                ID = Convert.ToInt32(result.ID),
                                CategoryName = result.CategoryName,
                                IsActive = result.IsActive,
                                CreatedBy = result.CreatedBy,
                                CreatedDate = Convert.ToString(result.CreatedDate),
                                ModifiedDate = Convert.ToString(result.ModifiedDate),
                                ModifiedBy = result.ModifiedBy,
                                ColorCode = result.ColorCode,
                                OrderId = result.OrderId
                            });
                            categoryResponse.ResponseData = categoryList;
                            categoryResponse.Message = GenericHandler.GetResourceValue("CategoryDeleted", languagecode);
                            categoryResponse.Status = GenericHandler.GetResourceValue("Success", languagecode);
                            categoryResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                    }
                    else
                    {
                        categoryResponse.Message = GenericHandler.GetResourceValue("invalidUser", languagecode);
                        categoryResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                        categoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this catch also sets a localized CategoryNotDeleted
                // message. It uses whatever language code was resolved before the failure, or an
                // empty one if none was.
                categoryResponse.Message = GenericHandler.GetResourceValue("CategoryNotDeleted", languagecode);
                categoryResponse.Status = GenericHandler.GetResourceValue("Failed", languagecode);
                categoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            // After the try/catch, the whole response, including any ResponseData, is serialized
            // to JSON with JavaScriptSerializer and logged, so every outcome of the try block is
            // recorded.
            ErrorLogging.LogInfo("Entered Category Method Response:" + new JavaScriptSerializer().Serialize(categoryResponse));
            return categoryResponse;
        }


    }
}
