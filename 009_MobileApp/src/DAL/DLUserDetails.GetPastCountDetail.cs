/*
 * Builds the detail view of one saved cash count for the mobile app. GetPastCountDetail resolves
 * the caller through a stored procedure and picks the owning account id and the message language.
 * It then validates the register and count ids and loads the FinalCashRegister row. Within one
 * database context it adds that row's checks, its register and its cash in/out records. Every
 * outcome is a response object with a localized Status and Message and a status code; exceptions
 * are logged and given the same failure shape instead of being thrown. The shared objDLDetails
 * helper supplies the language lookup and the employee names.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MobileApp.DAL
{
    public partial class DLUserDetails
    {
        /// <summary>
        /// Helper instance shared by this class's methods; here it supplies the user's language and
        /// the employee name shown on each cash record.
        /// </summary>
        private DLDetails objDLDetails = new DLDetails();

        #region Employee Get, Add or Update

        /// <summary>
        /// Returns a success response carrying the count only when the register id is positive, the
        /// count id is positive, and a matching active, undeleted count owned by the caller exists.
        /// Every other path returns a Failed response with no ResponseData. Checks and cash records
        /// are attached only when at least one exists, so those lists may be left unset rather than
        /// empty.
        /// </summary>
        public Model.CashTrackingModel.GetPastCountDetailResponse GetPastCountDetail(Model.CashTrackingModel.GetPastCountListRequest request)
        {
            Model.CashTrackingModel.GetPastCountDetailResponse response = new Model.CashTrackingModel.GetPastCountDetailResponse();
            Model.CashTrackingModel.GetPastCountDetail getPastCountDetail = new Model.CashTrackingModel.GetPastCountDetail();
            List<Model.CashTrackingModel.FinalCashCountRequest> objCashCountRequest = new List<Model.CashTrackingModel.FinalCashCountRequest>();
            List<Model.CashTrackingModel.CheckDetails> objCheckDetailsRequestData = new List<Model.CashTrackingModel.CheckDetails>();
            List<Model.CashTrackingModel.CashRecordRequest> objCashRecordRequestData = new List<Model.CashTrackingModel.CashRecordRequest>();
            // Fallback language for messages. It stays "US" when no merchant row is found or when
            // an exception occurs before the lookup, so those failures are reported in that
            // language.
            string languageCode = "US";

            try
            {
                using (var dbContext = new MobileApp_Entities())
                {
                    #region Multiple Mobile MerchantId

                    // Only the first row returned by the procedure is used, even if the login name
                    // maps to several merchants.
                    var objMultipleMobileMerchant = dbContext.usp_MultipleMobileMerchantIdByEmailId(request.LoggedInUserName, request.ParentUserId).FirstOrDefault();

                    if (!object.Equals(objMultipleMobileMerchant, null))
                    {
                        languageCode = objDLDetails.GetUserLanguage(Convert.ToInt32(objMultipleMobileMerchant.UserId), Convert.ToBoolean(objMultipleMobileMerchant.IsSubUser));
                    }
                    // Counts are matched at the parent account level: a sub-user resolves to
                    // Parent_UserId, anyone else to their own UserId. Example: a sub-user with
                    // UserId 12 and Parent_UserId 5 gets userId 5.
                    int userId = objMultipleMobileMerchant.IsSubUser == true ? Convert.ToInt32(objMultipleMobileMerchant.Parent_UserId) : Convert.ToInt32(objMultipleMobileMerchant.UserId);
                    #endregion

                    // Checked after the language is known so the failure text is localized; zero
                    // and negative ids are both rejected.
                    if (request.RegisterId <= 0)
                    {
                        response.Message = GenericHandler.GetResourceValue("RegisterNotFound", languageCode);
                        response.Status = GenericHandler.GetResourceValue("Failed", languageCode);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return response;
                    }

                    // A non-positive count id falls to the else branch and gets the same
                    // RecordNotFound message as a count that does not exist.
                    if (request.CashCountId > 0)
                    {
                        #region  Get Cash Tracking
                        // Ownership filter: a row matches if it is the caller's own non-sub-user
                        // count, or if its ParentUserId is the caller, which takes in counts saved
                        // by sub-users. Example with userId 5: a row with IsSubUser false and
                        // UserId 5 matches; a row with IsSubUser true, UserId 9 and ParentUserId 5
                        // matches; a row with IsSubUser true, UserId 5 and ParentUserId 7 does
                        // not. The request's RegisterId plays no part here.
                        var objCashCountdataRequest = dbContext.FinalCashRegister.Where(fc => fc.ID == request.CashCountId && fc.IsActive == true && fc.IsDeleted == false
                            && ((fc.IsSubUser == false && fc.UserId == userId) || fc.ParentUserId == userId)).FirstOrDefault();

                        if (objCashCountdataRequest != null)
                        {
                            getPastCountDetail.UserId = objCashCountdataRequest.UserId;
                            getPastCountDetail.IsSubUser = objCashCountdataRequest.IsSubUser;
                            getPastCountDetail.ParentUserId = objCashCountdataRequest.ParentUserId;
                            // Convert.ToString turns null dates and amounts into empty strings and
                            // formats present values with the current culture, so the client
                            // receives text, not numbers.
                            getPastCountDetail.CreatedDateTime = Convert.ToString(objCashCountdataRequest.CreatedDateTime);
                            // A null register id becomes 0 here; the register lookup below
                            // overwrites it when a matching register is found.
                            getPastCountDetail.RegisterId = objCashCountdataRequest.RegisterId != null ? (int)objCashCountdataRequest.RegisterId : 0;
                            getPastCountDetail.TotalCashAmount = Convert.ToString(objCashCountdataRequest.TotalCashAmount);
                            getPastCountDetail.TotalCashSale = Convert.ToString(objCashCountdataRequest.TotalCashSale);
                            getPastCountDetail.TotalCashInAmount = Convert.ToString(objCashCountdataRequest.TotalCashInAmount);
                            getPastCountDetail.TotalCashOutAmount = Convert.ToString(objCashCountdataRequest.TotalCashOutAmount);
                            getPastCountDetail.TotalCheckAmount = Convert.ToString(objCashCountdataRequest.TotalCheckAmount);
                            getPastCountDetail.TotalTipOnCard = Convert.ToString(objCashCountdataRequest.TotalTipOnCard);
                            getPastCountDetail.ExtraCashAmount = Convert.ToString(objCashCountdataRequest.ExtraCashAmount);
                            getPastCountDetail.TotalAmount = Convert.ToString(objCashCountdataRequest.TotalAmount);
                            // Missing denomination counts are reported as 0, so the client always
                            // gets a number for each note and coin.
                            getPastCountDetail.Count_dollar_100 = objCashCountdataRequest.Count_dollar_100 ?? 0;
                            getPastCountDetail.Count_dollar_50 = objCashCountdataRequest.Count_dollar_50 ?? 0;
                            getPastCountDetail.Count_dollar_20 = objCashCountdataRequest.Count_dollar_20 ?? 0;
                            getPastCountDetail.Count_dollar_10 = objCashCountdataRequest.Count_dollar_10 ?? 0;
                            getPastCountDetail.Count_dollar_5 = objCashCountdataRequest.Count_dollar_5 ?? 0;
                            getPastCountDetail.Count_dollar_2 = objCashCountdataRequest.Count_dollar_2 ?? 0;
                            getPastCountDetail.Count_dollar_1 = objCashCountdataRequest.Count_dollar_1 ?? 0;
                            getPastCountDetail.Count_coin_50c = objCashCountdataRequest.Count_coin_50c ?? 0;
                            getPastCountDetail.Count_coin_25c = objCashCountdataRequest.Count_coin_25c ?? 0;
                            getPastCountDetail.Count_coin_10c = objCashCountdataRequest.Count_coin_10c ?? 0;
                            getPastCountDetail.Count_coin_5c = objCashCountdataRequest.Count_coin_5c ?? 0;
                            getPastCountDetail.Count_coin_1c = objCashCountdataRequest.Count_coin_1c ?? 0;
                            getPastCountDetail.IsCountWithDenomination = (bool)objCashCountdataRequest.IsCountWithDenomination;
                            getPastCountDetail.CashCountId = objCashCountdataRequest.ID;
                            getPastCountDetail.IsActive = objCashCountdataRequest.IsActive;
                            getPastCountDetail.IsDeleted = objCashCountdataRequest.IsDeleted;
                            #endregion

                            #region Check

                            // Checks are tied to the count by its ID; ToList runs the query now,
                            // while the context is still open.
                            var objCheckDetailsRequest = dbContext.CheckDetail.Where(x => x.CashCountId == objCashCountdataRequest.ID).ToList();

                            if (objCheckDetailsRequest != null && objCheckDetailsRequest.Count > 0)
                            {
                                foreach (var objCheck in objCheckDetailsRequest)
                                {
                                    Model.CashTrackingModel.CheckDetails objCheckValue = new Model.CashTrackingModel.CheckDetails();
                                    objCheckValue.CheckId = objCheck.CheckId;
                                    objCheckValue.CheckNumber = objCheck.CheckNumber;
                                    objCheckValue.CheckAmount = Convert.ToString(objCheck.CheckAmount);
                                    objCheckValue.CashCountId = objCheck.CashCountId;
                                    objCheckDetailsRequestData.Add(objCheckValue);
                                }

                                // Attached only when non-empty, so a count without checks leaves
                                // Checks at the model's default value.
                                if (objCheckDetailsRequestData != null && objCheckDetailsRequestData.Count > 0)
                                {
                                    getPastCountDetail.Checks = objCheckDetailsRequestData;

                                }
                            }

                            #endregion

                            #region Register

                            // Uses the register id stored on the count, not the one in the
                            // request. If no register matches, RegisterName, MacAddress and
                            // AssignTo stay unset.
                            var objRegisterDetailsRequest = dbContext.AddRegister.Where(x => x.CT_UserId == objCashCountdataRequest.RegisterId).FirstOrDefault();

                            if (objRegisterDetailsRequest != null)
                            {
                                getPastCountDetail.RegisterId = objRegisterDetailsRequest.CT_UserId;
                                getPastCountDetail.RegisterName = objRegisterDetailsRequest.CT_UserName;
                                getPastCountDetail.MacAddress = objRegisterDetailsRequest.MacAddress;
                                getPastCountDetail.AssignTo = objRegisterDetailsRequest.AssignTo;
                            }

                            #endregion

                            #region Cash Register
                            // Unlike the register lookup, this filter uses the request's
                            // RegisterId, so records appear only when the request names the same
                            // register the count was taken on. Deleted records are excluded, and
                            // results come newest first by CashRecordId.
                            var objCashRecordDetailsRequest = dbContext.CashRegisterRecords.Where(x => x.CT_UserId == request.RegisterId && x.FinalCashRegisterId == objCashCountdataRequest.ID && x.isDeleted == false).OrderByDescending(x => x.CashRecordId).ToList();

                            if (objCashRecordDetailsRequest != null && objCashRecordDetailsRequest.Count > 0)
                            {
                                foreach (var objCashRecord in objCashRecordDetailsRequest)
                                {
                                    Model.CashTrackingModel.CashRecordRequest objCashRecordDetails = new Model.CashTrackingModel.CashRecordRequest();

                                    if (objCashRecord != null)
                                    {
                                        objCashRecordDetails.CashRecordId = objCashRecord.CashRecordId;
                                        objCashRecordDetails.IsCashOut = objCashRecord.IsCashOut;
                                        objCashRecordDetails.CashInAmount = objCashRecord.CashInAmount;
                                        objCashRecordDetails.CashOutAmount = objCashRecord.CashOutAmount;
                                        objCashRecordDetails.OtherCashAmount = objCashRecord.OtherCashAmount;
                                        objCashRecordDetails.Reason = objCashRecord.Reason;
                                        objCashRecordDetails.isSelected_dollar_100 = objCashRecord.isSelected_dollar_100;
                                        objCashRecordDetails.isSelected_dollar_50 = objCashRecord.isSelected_dollar_50;
                                        objCashRecordDetails.isSelected_dollar_20 = objCashRecord.isSelected_dollar_20;
                                        objCashRecordDetails.isSelected_dollar_10 = objCashRecord.isSelected_dollar_10;
                                        objCashRecordDetails.isSelected_dollar_5 = objCashRecord.isSelected_dollar_5;
                                        objCashRecordDetails.isSelected_dollar_2 = objCashRecord.isSelected_dollar_2;
                                        objCashRecordDetails.isSelected_dollar_1 = objCashRecord.isSelected_dollar_1;
                                        objCashRecordDetails.isSelected_coin_50c = objCashRecord.isSelected_coin_50c;
                                        objCashRecordDetails.isSelected_coin_25c = objCashRecord.isSelected_coin_25c;
                                        objCashRecordDetails.isSelected_coin_10c = objCashRecord.isSelected_coin_10c;
                                        objCashRecordDetails.isSelected_coin_5c = objCashRecord.isSelected_coin_5c;
                                        objCashRecordDetails.isSelected_coin_1c = objCashRecord.isSelected_coin_1c;
                                        objCashRecordDetails.isPastCount = objCashRecord.isPastCount;
                                        objCashRecordDetails.CreatedBy = objCashRecord.CreatedBy ?? 0;
                                        objCashRecordDetails.CreatedDate = Convert.ToString(objCashRecord.CreatedDate);
                                        objCashRecordDetails.ModifiedDate = Convert.ToString(objCashRecord.ModifiedDate);
                                        objCashRecordDetails.ParentUserId = objCashRecord.ParentUserId ?? 0;
                                        objCashRecordDetails.RegisterId = objCashRecord.CT_UserId;
                                        objCashRecordDetails.isActive = objCashRecord.isActive;
                                        objCashRecordDetails.isDeleted = objCashRecord.isDeleted;
                                        objCashRecordDetails.isRegisterNew = objCashRecord.isRegisterNew;
                                        objCashRecordDetails.CashDrawerPermissionUserId = objCashRecord.CashDrawerPermissionUserId;
                                        objCashRecordDetails.CashSaleUserId = objCashRecord.CashSaleUserId;
                                        // One name lookup per record through the same context; a
                                        // null CashSaleUserId is passed as 0.
                                        objCashRecordDetails.UserName = objDLDetails.getEmployeeNameById(dbContext, (objCashRecord.CashSaleUserId) ?? 0, true);
                                        objCashRecordRequestData.Add(objCashRecordDetails);
                                    }
                                }
                                // Assigned only when records exist; with none, CashRecordData
                                // keeps its default.
                                getPastCountDetail.CashRecordData = objCashRecordRequestData;
                            }
                            #endregion

                            // Reached only after a count was found; the register fields and nested
                            // lists reflect whatever the later queries returned.
                            response.ResponseData = getPastCountDetail;
                            response.Status = GenericHandler.GetResourceValue("Success", languageCode);
                            response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            response.Message = GenericHandler.GetResourceValue("Success", languageCode);

                        }
                        else
                        {
                            response.Message = GenericHandler.GetResourceValue("RecordNotFound", languageCode);
                            response.Status = GenericHandler.GetResourceValue("Failed", languageCode);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return response;
                        }


                    }
                    else
                    {
                        response.Message = GenericHandler.GetResourceValue("RecordNotFound", languageCode);
                        response.Status = GenericHandler.GetResourceValue("Failed", languageCode);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return response;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try, including database errors and failed conversions,
                // is logged. It gets the same RecordNotFound failure as a missing count, so
                // callers cannot tell the two apart from the response.
                ErrorLogging.LogError(ex);
                response.Message = GenericHandler.GetResourceValue("RecordNotFound", languageCode);
                response.Status = GenericHandler.GetResourceValue("Failed", languageCode);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;

            }
            // Only the success path and the catch path reach this return; every validation failure
            // returns early.
            return response;
        }
        public void GetTransactionReports(MobileApp.Model.CashTrackingModel.GetTransactionReportRequest request)
        {
           
        }

        #endregion
    }
}
