/*
 * Serves mobile API calls that read transactions related to an invoice, add or update tax rows,
 * read and write notification email settings, record a sub-user's phone number, and read tax
 * details. Each method logs its serialized request, opens its own MobileApp_Entities context, and
 * resolves the caller through usp_MultipleMobileMerchantIdByEmailId from the logged-in name and
 * parent user id. The caller's language, from GetUserLanguage, then localizes status text through
 * GenericHandler.GetResourceValue. Exceptions are logged and turned into a failed response rather
 * than rethrown. AddUpdateTaxDetail finishes by calling GetTaxDetail, so its answer is the tax
 * list read back after its writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web.Script.Serialization;
using MobileApp.Model;
using MobileApp.Utility;

namespace MobileApp.DAL
{
  public partial class DLDetails
    {
       

      #region API

      /// <summary>
      /// Returns the rows of usp_GetMobileRelatedTransaction for the request's invoice number and
      /// tender type. The caller lookup only chooses the message language, so an unknown caller
      /// still gets the transaction rows, with unlocalized status text.
      /// </summary>
      public GetRelatedTransactionResponse GetRelatedTransactions(RemainItemsRequest remainItemRequest)
      {
          GetRelatedTransactionResponse Obj_remainItemsResponse = new GetRelatedTransactionResponse();
          List<RemainItemsResponseData> remainItemsList = new List<RemainItemsResponseData>();
          string userLanguage = string.Empty;
          /*---------- Logging Start Here -------------*/

          ErrorLogging.LogInfo("GetRelatedTransactions Method Request:" + new JavaScriptSerializer().Serialize(remainItemRequest));

          /*---------- Logging End  Here  -------------*/
          try
          {

              // The context is disposed at the end of the using block, so every query for this
              // request has to run inside it.
              using (MobileApp_Entities objEntity = new MobileApp_Entities())
              {

                  var userObj = objEntity.usp_MultipleMobileMerchantIdByEmailId(remainItemRequest.LoggedInUserName, remainItemRequest.ParentUserId).FirstOrDefault();

                  if (!object.Equals(userObj, null))
                  {
                      // The user id and sub-user flag from the procedure row pick the language.
                      // With no matching row, userLanguage stays empty.
                      userLanguage = GetUserLanguage(Convert.ToInt32(userObj.UserId), Convert.ToBoolean(userObj.IsSubUser));
                  }
                  // Each procedure row is projected into one response item. IssueDate feeds two
                  // fields, a short date string and a short time string of the same value, and
                  // DueDate is cut to its short date. The procedure's RecieptNumber column fills
                  // ReceiptNumber.
                  remainItemsList = objEntity.usp_GetMobileRelatedTransaction(remainItemRequest.InvoiceNumber, remainItemRequest.TenderType).Select(x => new RemainItemsResponseData()
                      {
                          InvoiceNumber = x.InvoiceNumber,
                          Parent_InvoiceNumber = x.Parent_InvoiceNumber,
                          Id = x.Id,
                          ReceiptNumber = x.RecieptNumber,
                          IsRefundedTip = x.IsRefundedTip,
                          IssueDate = Convert.ToDateTime(x.IssueDate).ToShortDateString(),
                          TotalAmount = x.TotalAmount,
                          SubTotalAmount = x.SubTotalAmount,
                          TenderType = x.TenderType,
                          AmountTender = x.AmountTender,
                          AmountChanges = x.AmountChanges,
                          MerchantId = x.MerchantId,
                          CustomerFirstName = x.CustomerFirstName,
                          CustomerLastName = x.CustomerLastName,
                          CustomerMobileNumber = x.CustomerMobileNumber,
                          CustomerEmailId = x.CustomerEmailId,
                          PaymentStatus = x.PaymentStatus,
                          DueDate = Convert.ToDateTime(x.DueDate).ToShortDateString(),
                          CompanyName = x.CompanyName,
                          CountryCode = x.CountryCode,
                          M_Language = x.M_Language,
                          TipAmount = x.TipAmount,
                          Latitude=x.Latitude,
                          Longitude=x.Longitude,
                          TaxAmount=x.TaxAmount,
                          TaxPercentage = x.TaxPercentage,
                          Reason = x.Reason,
                          RefundedItemId = x.RefundedItemId,
                          IssueTime = Convert.ToDateTime(x.IssueDate).ToShortTimeString()
                      }).ToList();

                  // An empty procedure result still counts as success and returns an empty list.
                  // Only an exception produces the DataNotFound message below.
                  Obj_remainItemsResponse.ResponseData = remainItemsList;
                  Obj_remainItemsResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                  Obj_remainItemsResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
              }
          }
          catch (Exception ex)
          {
              // A failure anywhere in the try, including the projection, replaces the whole
              // response with this failure. ResponseData is left at whatever value it had, which
              // is unset here because the assignment above was never reached.
              Obj_remainItemsResponse.Message = GenericHandler.GetResourceValue("DataNotFound", userLanguage);
              Obj_remainItemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
              Obj_remainItemsResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
              ErrorLogging.LogError(ex);
          }
          /*---------- Logging Start Here -------------*/

          ErrorLogging.LogInfo("GetRelatedTransactions Method Response:" + new JavaScriptSerializer().Serialize(Obj_remainItemsResponse));

          /*---------- Logging End  Here  -------------*/
          return Obj_remainItemsResponse;
      }
      /// <summary>
      /// Adds or updates the tax rows in the request, then returns the caller's current tax list
      /// through GetTaxDetail. A sub-user writes only its own rows. An admin's new or changed tax
      /// is first copied to every active, non-deleted sub-user under it and then written to the
      /// admin's own row. Every insert and update is saved on its own, and no enclosing transaction
      /// is shown, so rows saved before a failure stay saved.
      /// </summary>
      public TaxDetailResponse AddUpdateTaxDetail(TaxDetailRequest taxRequestDetail)
      {
          TaxDetailResponse obj_TaxDetResponse = new TaxDetailResponse();
          // Unlike the other methods, the message language comes straight from the request's
          // country code, with null turned into an empty string. The caller lookup is never used
          // for it.
          string userLanguage = taxRequestDetail.CountryCode == null ? string.Empty : taxRequestDetail.CountryCode;
          // This instance is replaced with a fresh entity before each insert, so no added row is
          // ever reused for a later tax.
          MobileTaxDetails objTax = new MobileTaxDetails();

          /*---------- Logging Start Here -------------*/
          ErrorLogging.LogInfo("AddUpdateTaxDetail Method Request:" + new JavaScriptSerializer().Serialize(taxRequestDetail));
          /*---------- Logging End  Here  -------------*/

          try
          {

              using (MobileApp_Entities objEntity = new MobileApp_Entities())
              {

                  #region SubUser
                  // The sub-user path touches only rows whose UserId is the request's UserId, and
                  // it sets IsSubUser from the request on both inserts and updates.
                  if (taxRequestDetail.IsSubUser)
                  {

                      foreach (TaxDetail tax in taxRequestDetail.TaxDetail)
                      {
                          // A TaxId of 0 marks a new tax. Any other id updates the row that
                          // matches both the request's user id and that tax id. An id with no
                          // matching row is skipped without any message.
                          if (tax.TaxId == 0)
                          {
                              objTax = new MobileTaxDetails();
                              objTax.Name = tax.Name;
                              // A null rate is stored as 0, here and in every other insert and
                              // update below.
                              objTax.Rate = tax.Rate == null ? Convert.ToDouble(0) : tax.Rate;
                              objTax.CountryCode = taxRequestDetail.CountryCode;
                              // A null user id in the request is stored as 0.
                              objTax.UserId = taxRequestDetail.UserId == null ? Convert.ToInt32(0) : taxRequestDetail.UserId;
                              objTax.Active = Convert.ToBoolean(tax.Active);
                              objTax.CreatedDate = DateTime.UtcNow;
                              objTax.IsSubUser = taxRequestDetail.IsSubUser;
                              objEntity.MobileTaxDetails.Add(objTax);
                              objEntity.SaveChanges();
                          }

                          else
                          {
                              // Matching on both UserId and TaxId means a sub-user can update only
                              // a tax row owned by its own user id.
                              var objTaxDetails = objEntity.MobileTaxDetails.Where(x => x.UserId == taxRequestDetail.UserId && x.TaxId == tax.TaxId).FirstOrDefault();
                              if (!object.Equals(objTaxDetails, null))
                              {
                                  objTaxDetails.Name = tax.Name;
                                  objTaxDetails.Rate = tax.Rate == null ? Convert.ToDouble(0) : tax.Rate;
                                  objTaxDetails.Active = Convert.ToBoolean(tax.Active);
                                  objTaxDetails.IsSubUser = taxRequestDetail.IsSubUser;
                                  objEntity.SaveChanges();
                              } 
                          }
                      }

                      // After all taxes are written, the sub-user's own MobileUserDetails row
                      // takes the request's country code as both CountryCode and U_Language. When
                      // no row has that SubUserId, this step is skipped.
                      if (objEntity.MobileUserDetails.Where(x => x.SubUserId == taxRequestDetail.UserId).Count() > 0)
                      {
                          MobileUserDetails objMobileUserDetails = objEntity.MobileUserDetails.Where(x => x.SubUserId == taxRequestDetail.UserId).FirstOrDefault();
                          objMobileUserDetails.CountryCode = taxRequestDetail.CountryCode;
                          objMobileUserDetails.U_Language = taxRequestDetail.CountryCode;
                          objEntity.SaveChanges();
                      }
                  }
                  #endregion
                  #region AdminUser
                  else
                  {

                      // The admin path handles one tax at a time. It first copies the tax to each
                      // sub-user and then writes the admin's own row, so the sub-user copies of a
                      // tax are saved before the admin's row for that tax.
                      foreach (TaxDetail tax in taxRequestDetail.TaxDetail)
                      {
                          // The admin's own UserId from the caller lookup is used as the parent id
                          // when selecting sub-users. It is fetched again for every tax in the
                          // request.
                          int? Parent_UserId = objEntity.usp_MultipleMobileMerchantIdByEmailId(taxRequestDetail.LoggedInUserName, taxRequestDetail.ParentUserId).FirstOrDefault().UserId;
                          // Only sub-users that are active and not deleted receive the tax. ToList
                          // never returns null, so an admin with no sub-users simply skips the
                          // inner loop.
                          var result = objEntity.MobileUserDetails.Where(x => x.Parent_UserId == Parent_UserId && x.IsActive == true && x.IsDeleted == false).ToList();
                          if (!object.Equals(result, null))
                          {
                              foreach (MobileUserDetails mobileUserDetails in result)
                              {
                                  // A new tax becomes a separate row for each sub-user, owned by
                                  // that sub-user's SubUserId and marked with both IsSubUser and
                                  // IsAdminTax. For example, two taxes sent by an admin with three
                                  // sub-users add six sub-user rows plus two admin rows.
                                  if (tax.TaxId == 0)
                                  {
                                      objTax = new MobileTaxDetails();
                                      objTax.Name = tax.Name;
                                      objTax.Rate = tax.Rate == null ? Convert.ToDouble(0) : tax.Rate;
                                      objTax.CountryCode = taxRequestDetail.CountryCode;
                                      objTax.UserId = mobileUserDetails.SubUserId;
                                      objTax.Active = Convert.ToBoolean(tax.Active);
                                      objTax.CreatedDate = DateTime.UtcNow;
                                      objTax.IsSubUser = true;
                                      objTax.IsAdminTax = true;
                                      objEntity.MobileTaxDetails.Add(objTax);
                                      objEntity.SaveChanges();
                                  }
                                  else
                                  {
                                      // An existing tax is found by TaxId alone. Its stored name
                                      // is read before the admin's own update further down can
                                      // rename it, so the procedure gets the name as it was before
                                      // this request along with the new values and the parent id.
                                      var objSubUserTax = objEntity.MobileTaxDetails.Where(x => x.TaxId == tax.TaxId).FirstOrDefault();
                                      if (!object.Equals(objSubUserTax, null))
                                      {
                                          // None of these arguments depends on the sub-user of the
                                          // inner loop. The procedure therefore runs once per
                                          // sub-user with the same arguments, and the rows it
                                          // changes are decided inside the procedure.
                                          objEntity.usp_UpdateMobileTaxForSubUser(tax.Name, Convert.ToDouble(tax.Rate), taxRequestDetail.CountryCode, Convert.ToBoolean(tax.Active), true, Parent_UserId, objSubUserTax.Name);
                                      }
                                  }
                              }
                          }
                          // After its sub-users are handled, the admin's own row for the tax is
                          // written. A new row takes IsSubUser from the request and is also marked
                          // IsAdminTax.
                          if (tax.TaxId == 0)
                          {
                              objTax = new MobileTaxDetails();
                              objTax.Name = tax.Name;
                              objTax.Rate = tax.Rate == null ? Convert.ToDouble(0) : tax.Rate;
                              objTax.CountryCode = taxRequestDetail.CountryCode;
                              objTax.UserId = taxRequestDetail.UserId == null ? Convert.ToInt32(0) : taxRequestDetail.UserId;
                              objTax.Active = Convert.ToBoolean(tax.Active);
                              objTax.CreatedDate = DateTime.UtcNow;
                              objTax.IsSubUser = taxRequestDetail.IsSubUser;
                              objTax.IsAdminTax = true;
                              objEntity.MobileTaxDetails.Add(objTax);
                              objEntity.SaveChanges();
                          }

                          else
                          {
                              // Updating the admin's row changes only name, rate and active state.
                              // IsSubUser and IsAdminTax keep the values they were stored with.
                              var objTaxDetails = objEntity.MobileTaxDetails.Where(x => x.UserId == taxRequestDetail.UserId && x.TaxId == tax.TaxId).FirstOrDefault();
                              if (!object.Equals(objTaxDetails, null))
                              {
                                  objTaxDetails.Name = tax.Name;
                                  objTaxDetails.Rate = tax.Rate == null ? Convert.ToDouble(0) : tax.Rate;
                                  objTaxDetails.Active = Convert.ToBoolean(tax.Active);
                                  objEntity.SaveChanges();
                              }
                          }
                      }

                   
                  }
                  #endregion
                  // For either path, a logged-in name that matches an active User row also has its
                  // verification record updated, and that record takes the request's country code
                  // as both UpdatedCountryCode and U_Language.
                  if (objEntity.User.Where(x => x.UserName == taxRequestDetail.LoggedInUserName && x.IsActive).Count() > 0)
                  {

                      var userObj = objEntity.usp_MultipleMobileMerchantIdByEmailId(taxRequestDetail.LoggedInUserName, taxRequestDetail.ParentUserId).FirstOrDefault();
                      MobileUserVerification objMobileUserVerification = new MobileUserVerification();
                      // When the caller lookup finds nothing, the verification record is set to
                      // null and the update below is skipped.
                      objMobileUserVerification = object.Equals(userObj, null) ? null : objEntity.MobileUserVerification.Where(x => x.UserId == userObj.UserId).FirstOrDefault();
                      if (!object.Equals(objMobileUserVerification, null))
                      {
                          objMobileUserVerification.UpdatedCountryCode = taxRequestDetail.CountryCode;
                          objMobileUserVerification.U_Language = taxRequestDetail.CountryCode;
                          objEntity.SaveChanges();
                      }
                  }
              }

              // The response is built by reading the taxes back through GetTaxDetail. That method
              // opens its own context after this one is disposed and logs its own request and
              // response. The call is reached only when every write above succeeded.
              obj_TaxDetResponse = GetTaxDetail(taxRequestDetail);
          }
          #region catch
          catch (Exception ex)
          {
              // On failure no Message is set, only a failed status code and text. Changes saved
              // before the exception are kept.
              obj_TaxDetResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
              obj_TaxDetResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
              ErrorLogging.LogError(ex);
          }
          #endregion

          /*---------- Logging Start Here -------------*/
          ErrorLogging.LogInfo("AddUpdateTaxDetail Method Response:" + new JavaScriptSerializer().Serialize(obj_TaxDetResponse));
          /*---------- Logging End  Here  -------------*/
          return obj_TaxDetResponse;
      }
      /// <summary>
      /// Stores the notification email address and on/off flag for the caller. A sub-user's values
      /// go on its active, non-deleted MobileUserDetails row and any other caller's go on its
      /// MobileUserVerification row, and these are the same rows GetNotificationMail reads back.
      /// </summary>
      public NotificationMailResponse SetNotificationMail(NotificationMailRequest notificationMailRequest)
      {
          string userLanguage = string.Empty;
          NotificationMailResponse notificationMailResponse = new NotificationMailResponse();

          /*---------- Logging Start Here -------------*/
          ErrorLogging.LogInfo("SetNotificationMail Method Request:" + new JavaScriptSerializer().Serialize(notificationMailRequest));
          /*---------- Logging End Here  -------------*/

          try
          {
              using (MobileApp_Entities objEntity = new MobileApp_Entities())
              {
                  var objUserDetails = objEntity.usp_MultipleMobileMerchantIdByEmailId(notificationMailRequest.LoggedInUserName, notificationMailRequest.ParentUserId).FirstOrDefault();
                  if (!object.Equals(objUserDetails, null))
                  {
                      // The language is resolved before the write so that every message after this
                      // point, including the catch block's message, is localized.
                      userLanguage = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                      if (Convert.ToBoolean(objUserDetails.IsSubUser))
                      {
                          // Only an active, non-deleted row with the caller's id as SubUserId is
                          // updated.
                          MobileUserDetails m = objEntity.MobileUserDetails.Where(x => x.SubUserId == objUserDetails.UserId&&x.IsActive&&x.IsDeleted==false).FirstOrDefault();
                          m.NotificationEmailId = notificationMailRequest.EmailId;
                          m.IsNotification = notificationMailRequest.IsNotifcation;
                          objEntity.SaveChanges();
                      }
                      else
                      {
                                  // When no verification row exists for the caller, nothing is
                                  // saved, and the response below still reports success.
                                  MobileUserVerification objMobileUserVerification = objEntity.MobileUserVerification.Where(x => x.UserId == objUserDetails.UserId).FirstOrDefault();
                                  if (!object.Equals(objMobileUserVerification, null))
                                  {
                                      objMobileUserVerification.NotificationEmailId = notificationMailRequest.EmailId;
                                      objMobileUserVerification.IsNotification = notificationMailRequest.IsNotifcation;
                                      objEntity.SaveChanges();
                                  }
                      }
                      // Success is reported after the branch for a sub-user and for any other
                      // caller alike.
                      notificationMailResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                      notificationMailResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                  }
                  else
                  {
                      // An unknown caller gets invalidUser, and the message text uses an empty
                      // language because no lookup row was found.
                      notificationMailResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                      notificationMailResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                      notificationMailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                  }


              }
          }
          catch (Exception ex)
          {
              notificationMailResponse.Message = GenericHandler.GetResourceValue("DataNotSaved", userLanguage);
              // In the catch block the Status comes from MessageLog.Failed, not from a localized
              // resource, while Message stays localized.
              notificationMailResponse.Status = MessageLog.Failed.ToString();
              notificationMailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
              ErrorLogging.LogError(ex);
          }
          /*---------- Logging Start Here -------------*/
          ErrorLogging.LogInfo("SetNotificationMail Method Response:" + new JavaScriptSerializer().Serialize(notificationMailResponse));
          /*---------- Logging End Here  -------------*/
          return notificationMailResponse;
      }
      /// <summary>
      /// Saves a phone number for a caller who is a sub-user and marks the phone as added. Any
      /// other known caller gets a DataNotSaved failure, and an unknown caller gets invalidUser.
      /// </summary>
      public AddUserInformationResponse AddUserInformation(UserLoginRequest userLoginRequest)
      {
          AddUserInformationResponse addUserInformationResponse = new AddUserInformationResponse();
          UserInformationResponseData userInformationResponseData = new UserInformationResponseData();
          string userLanguage = string.Empty;
          /*---------- Logging Start Here -------------*/
          ErrorLogging.LogInfo("AddUserInformation Request:" + new JavaScriptSerializer().Serialize(userLoginRequest));
          /*---------- Logging End Here  -------------*/

          try
          {
              using (MobileApp_Entities objEntity = new MobileApp_Entities())
              {

                  var objUserDetails = objEntity.usp_MultipleMobileMerchantIdByEmailId(userLoginRequest.LoggedInUserName, userLoginRequest.ParentUserId).FirstOrDefault();
                  if (!object.Equals(objUserDetails, null))
                  {
                      userLanguage = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                      if (Convert.ToBoolean(objUserDetails.IsSubUser))
                      {

                              // The phone is written to the caller's active, non-deleted
                              // MobileUserDetails row, and IsPhoneAdded is set to true on that row
                              // in the same save.
                              MobileUserDetails objMobileNetBillingDetails = objEntity.MobileUserDetails.Where(x => x.SubUserId == objUserDetails.UserId && x.IsDeleted == false && x.IsActive).FirstOrDefault();
                              objMobileNetBillingDetails.PhoneNumber = userLoginRequest.PhoneNumber;
                              objMobileNetBillingDetails.IsPhoneAdded = true;
                              objEntity.SaveChanges();

                              // ResponseData is attached only on this success path, and it carries
                              // just the IsPhoneAdded flag.
                              userInformationResponseData.IsPhoneAdded = true;
                              addUserInformationResponse.ResponseData = userInformationResponseData;
                              addUserInformationResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                              addUserInformationResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                      }
                      else
                      {
                              // Only a sub-user's row records an added phone, so nothing is saved for an admin.
                              addUserInformationResponse.Message = GenericHandler.GetResourceValue("DataNotSaved", userLanguage);
                              addUserInformationResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                              addUserInformationResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                      }

                  }
                  else
                  {
                      addUserInformationResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                      addUserInformationResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                      addUserInformationResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                  }


              }
          }
          catch (Exception ex)
          {
              userInformationResponseData.IsPhoneAdded = false;
              // Any exception, including one from the save, gives the same DataNotSaved failure as
              // the path for a caller who is not a sub-user.
              addUserInformationResponse.Message = GenericHandler.GetResourceValue("DataNotSaved", userLanguage);
              addUserInformationResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
              addUserInformationResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
              ErrorLogging.LogError(ex);
          }
          /*---------- Logging Start Here -------------*/
          ErrorLogging.LogInfo("AddUserInformation Response:" + new JavaScriptSerializer().Serialize(addUserInformationResponse));
          /*---------- Logging End Here  -------------*/
          return addUserInformationResponse;

      }
      /// <summary>
      /// Reads back the notification email, flag and stored language that SetNotificationMail
      /// writes. A sub-user's values come from its active, non-deleted MobileUserDetails row and
      /// any other caller's from its MobileUserVerification row. IsSubuser in the result records
      /// which of the two tables was read.
      /// </summary>
      public NotificationMailResponse GetNotificationMail(NotificationMailRequest notificationMailRequest)
      {
          string userLanguage = string.Empty;
          NotificationMailResponse notificationMailResponse = new NotificationMailResponse();

          /*---------- Logging Start Here -------------*/
          ErrorLogging.LogInfo("GetNotificationMail Request:" + new JavaScriptSerializer().Serialize(notificationMailRequest));
          /*---------- Logging End Here  -------------*/

          try
          {

              using (MobileApp_Entities objEntity = new MobileApp_Entities())
              {
                  var objUserDetails = objEntity.usp_MultipleMobileMerchantIdByEmailId(notificationMailRequest.LoggedInUserName, notificationMailRequest.ParentUserId).FirstOrDefault();
                  if (!object.Equals(objUserDetails, null))
                  {
                      userLanguage = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                      if (Convert.ToBoolean(objUserDetails.IsSubUser))
                      {
                          // The notification values are projected into a request-shaped object,
                          // which is returned as ResponseData.
                          NotificationMailRequest result = objEntity.MobileUserDetails.Where(x => x.SubUserId == objUserDetails.UserId&&x.IsActive&&x.IsDeleted==false).Select(x => new NotificationMailRequest()
                          {
                              EmailId = x.NotificationEmailId,
                              IsNotifcation = x.IsNotification,
                              IsSubuser = true,
                              Language = x.U_Language

                          }).FirstOrDefault();
                          // The language stored on the row replaces the one from GetUserLanguage,
                          // so the Success text below uses the row's U_Language.
                          userLanguage = result.Language;
                          notificationMailResponse.ResponseData = result;
                      }
                      else
                      {
                                  NotificationMailRequest notificationMail = objEntity.MobileUserVerification.Where(x => x.UserId == objUserDetails.UserId).Select(x => new NotificationMailRequest()
                                  {
                                      EmailId = x.NotificationEmailId,
                                      IsNotifcation = x.IsNotification,
                                      IsSubuser = false,
                                      Language = x.U_Language
                                  }).FirstOrDefault();
                                  // The same replacement happens for a caller who is not a
                                  // sub-user, using the verification row's U_Language.
                                  userLanguage = notificationMail.Language;
                                  notificationMailResponse.ResponseData = notificationMail;

                      }
                      notificationMailResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                      notificationMailResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;


                  }
                  else
                  {
                      // An unknown caller gets invalidUser with unlocalized text, because no row
                      // supplied a language.
                      notificationMailResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                      notificationMailResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                      notificationMailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                  }
              }
          }
          catch (Exception ex)
          {
              notificationMailResponse.Message = GenericHandler.GetResourceValue("DataNotSaved", userLanguage);
              // As in SetNotificationMail, a failed read reports DataNotSaved, with Status taken
              // from MessageLog.Failed.
              notificationMailResponse.Status = MessageLog.Failed.ToString();
              notificationMailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
              ErrorLogging.LogError(ex);
          }
          /*---------- Logging Start Here -------------*/
          ErrorLogging.LogInfo("GetNotificationMail Response:" + new JavaScriptSerializer().Serialize(notificationMailResponse));
          /*---------- Logging End  Here  -------------*/
          return notificationMailResponse;
      }
      /// <summary>
      /// Returns the tax list for the request's user id and country code through usp_GetTaxDetails.
      /// The procedure also receives the caller's sub-user flag and a syncing flag that can be true
      /// only for a sub-user whose parent account's verification row has IsSyncing set. The header
      /// fields come from the first returned row, and every row becomes one entry of the TaxDetail
      /// list.
      /// </summary>
      public TaxDetailResponse GetTaxDetail(TaxDetailRequest taxDetailRequest)
      {
          string userLanguage = string.Empty;
          TaxDetailResponse obj_TaxDetResponse = new TaxDetailResponse();


          /*---------- Logging Start Here -------------*/
          ErrorLogging.LogInfo("GetTaxDetails Request:" + new JavaScriptSerializer().Serialize(taxDetailRequest));
          /*---------- Logging End Here  -------------*/
          bool IsUserSync = false;
          // The response log sits inside this try, so a failed call is recorded only through
          // LogError in the catch block and not as a logged response.
          try
          {
              using (MobileApp_Entities objEntity = new MobileApp_Entities())
              {
                  var userObj = objEntity.usp_MultipleMobileMerchantIdByEmailId(taxDetailRequest.LoggedInUserName, taxDetailRequest.ParentUserId).FirstOrDefault();

                  if (!object.Equals(userObj, null))
                  {
                      userLanguage = GetUserLanguage(Convert.ToInt32(userObj.UserId), Convert.ToBoolean(userObj.IsSubUser));
                      if (Convert.ToBoolean(userObj.IsSubUser))
                      {
                          // The value is the caller's Parent_UserId, so the syncing check reads
                          // the parent account's verification row and not the sub-user's own.
                          int subUserId = Convert.ToInt32(userObj.Parent_UserId);
                          var objUserVerification = objEntity.MobileUserVerification.Where(x => x.UserId == subUserId).FirstOrDefault();
                          // The sync flag is set only when that verification row exists and
                          // IsSyncing is true. It stays false for every caller who is not a
                          // sub-user.
                          if (!object.Equals(objUserVerification, null) && objUserVerification.IsSyncing)
                          {
                              IsUserSync = true;
                          }
                      }
                  }
                  // The request's UserId and CountryCode choose the rows, and the caller's
                  // IsSubUser together with IsUserSync are passed on to the procedure.
                  var result = objEntity.usp_GetTaxDetails(taxDetailRequest.UserId, taxDetailRequest.CountryCode, userObj.IsSubUser, IsUserSync).ToList();
                  // An empty result gives a TaxNotFound failure rather than an empty success.
                  if (result.Count > 0)
                  {
                      // Each row becomes one TaxDetail. A null rate becomes 0, and IsDefaultTax is
                      // reported as IsMasterTax.
                      List<TaxDetail> objpaymentDetailList = result.Select(x => new TaxDetail

                      {
                          TaxId = x.TaxId,
                          Name = x.Name,
                          Rate = x.Rate == null ? Convert.ToDouble(0) : x.Rate,
                          IsMasterTax = Convert.ToBoolean(x.IsDefaultTax),
                          Active = Convert.ToBoolean(x.Active)
                      }).ToList();

                      if (!object.Equals(objpaymentDetailList, null))
                      {
                          // CountryCode, UserId and Active are taken from the first row only, and
                          // CountryCode is filled from the row's CountryName column. A null UserId
                          // becomes 0 and a null Active becomes false.
                          obj_TaxDetResponse.ResponseData = result.Select(x => new TaxResponseData
                          {
                              CountryCode = x.CountryName,
                              UserId = x.UserId == null ? Convert.ToInt32(0) : x.UserId,
                              Active = x.Active == null ? false : x.Active

                          }).FirstOrDefault();

                          if (!object.Equals(obj_TaxDetResponse.ResponseData, null))
                          {
                              // The full list built above is attached under the single header
                              // taken from the first row.
                              obj_TaxDetResponse.ResponseData.TaxDetail = objpaymentDetailList.ToList();
                              obj_TaxDetResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;

                              obj_TaxDetResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                          }
                          else
                          {
                              obj_TaxDetResponse.Message = GenericHandler.GetResourceValue("TaxNotFound", userLanguage);
                              obj_TaxDetResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                              obj_TaxDetResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                          }
                      }
                      else
                      {
                          obj_TaxDetResponse.Message = GenericHandler.GetResourceValue("TaxNotFound", userLanguage);
                          obj_TaxDetResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                          obj_TaxDetResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                      }

                  }
                  else
                  {
                      obj_TaxDetResponse.Message = GenericHandler.GetResourceValue("TaxNotFound", userLanguage);
                      obj_TaxDetResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                      obj_TaxDetResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                  }
              }

              /*---------- Logging Start Here -------------*/
              ErrorLogging.LogInfo("GetTaxDetails Response:" + new JavaScriptSerializer().Serialize(obj_TaxDetResponse));
              /*---------- Logging End Here  -------------*/

          }
          #region catch
          catch (Exception ex)
          {
              // Any exception, whether from the caller lookup, the procedure or the projection,
              // gives the same TaxNotFound failure as an empty result.
              obj_TaxDetResponse.Message = GenericHandler.GetResourceValue("TaxNotFound", userLanguage);
              obj_TaxDetResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
              obj_TaxDetResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);

              ErrorLogging.LogError(ex);

          }
          #endregion
          return obj_TaxDetResponse;
      }
   
      #endregion
    }
    
}
