/*
 * Creates or updates a merchant's customer record, optionally with a stored card, and mirrors the
 * customer to the Tap service where it can. AddUpdateCustomer resolves the logged-in user to an
 * owning user and merchant, with a sub-user acting for its parent, then branches on CustomerID:
 * zero creates, a positive value updates and a negative value fails. Before writing, both paths
 * reject an email, mobile number or card that the owning user already holds. Tap calls use a
 * bearer token from a fresh Tap login made with the owner's decrypted password. Customer rows are
 * saved before card rows so a card can carry the customer id, and the response is built from the
 * customer and card entities the chosen path leaves in shared locals.
 */
using System;
using System.Linq;
using System.Web;
using MobileApp.Model;
using MobileApp.Utility;
using System.Net.Http;
using Newtonsoft.Json;
using System.Data;
using System.Security.Cryptography;
using System.Data.Entity;
using System.Net.Http.Headers;
using System.Web.Configuration;
using StateDecalriation;
using CommonServices;
using ProductServices;
using AWSS3ImageWritter;
using MobileApp.BLL;
using ACHProfitStar.Model;
using CommonData;
using ACHProfitStar;
using ProductData;
namespace MobileApp.DAL
{
	public partial class DLDetails
	{
		#region AddCustomer
		/// <summary>
		/// Add/Update Customer Information
		/// </summary>
		/// <param name="CustomerRequest"></param>
		/// <returns></returns>
		public AddUpdateCustomerResponse AddUpdateCustomer(CustomerRequest customerRequest)
		{
			// The response is filled in step by step; every early exit returns it with Status,
			// Message and StatusCode set, and only a successful create or update reaches the code
			// after the branches that attaches ResponseData.
			AddUpdateCustomerResponse response = new AddUpdateCustomerResponse();
			Customer objCustomer = new Customer();
			tbl_CustomerInformation customerInformation = new tbl_CustomerInformation();
			// Starts as an empty card entity and is only ever replaced by a card row that was
			// found, so it is never null when the response is built.
			CardONFileInfo objCardOnFileInfo = new CardONFileInfo();
			TapLoginResponse objLoginResponse = new TapLoginResponse();
			TapCustomerRequest objTapCustomerRequest = new TapCustomerRequest();
			TapMerchantDetails objTapMerchantDetails = new TapMerchantDetails();
			TapCustomerResponse ObjTapCustomerResponse = new TapCustomerResponse();
			UpdateCustomerTapResponse ObjUpdateTapCustomerResponse = new UpdateCustomerTapResponse();
			User objUser = new User();
			TapMerchantLoginRequest ObjTapLoginRequest = new TapMerchantLoginRequest();
			// merchant and terminalId describe the owning account resolved below, userLanguage
			// picks localized messages, and cardNumber holds the encrypted card number once a
			// plain card number has been checked.
			string merchant = string.Empty;
			string terminalId = string.Empty;
			string userLanguage = string.Empty;
			string cardNumber = string.Empty;
			// Any exception in either path lands in the single catch below, which reports the
			// create failure message even during an update.
			try
			{
				// One context serves every query and save here. Each SaveChanges commits on its
				// own, so a customer saved before a later card save throws is still in the
				// database when the catch runs.
				using (MobileApp_Entities context = new MobileApp_Entities())
				{

					// The procedure is keyed by the logged-in user name and ParentUserId, and only
					// the first row it returns is used.
					usp_MultipleMobileMerchantIdByEmailId_Result merchantObj = context.usp_MultipleMobileMerchantIdByEmailId(customerRequest.LoggedInUserName, customerRequest.ParentUserId).FirstOrDefault();
					// An empty MerchantId skips all work and returns the invalidUser message from
					// the else branch at the end.
					if (!string.IsNullOrEmpty(merchantObj.MerchantId))
					{
						// The language comes from the logged-in user itself, so a sub-user gets
						// its own language even though the data below belongs to the parent.
						userLanguage = GetUserLanguage(Convert.ToInt32(merchantObj.UserId), Convert.ToBoolean(merchantObj.IsSubUser));
						int userId;
						// A sub-user works on its parent's account: customers, duplicate checks,
						// the terminal and the merchant id all come from the parent. For example,
						// a sub-user whose Parent_UserId is 7 writes customers with UserId 7. The
						// == true comparison treats a null IsSubUser as not a sub-user.
						if (merchantObj.IsSubUser == true)
						{
							userId = Convert.ToInt32(merchantObj.Parent_UserId);
							merchant = merchantObj.Parent_MerchantId;
						}
						else
						{
							userId = Convert.ToInt32(merchantObj.UserId);
							merchant = merchantObj.MerchantId;
						}
						// TapMerchantID is copied from these details onto every new customer row,
						// whether or not a Tap customer is created.
						objTapMerchantDetails = context.TapMerchantDetails.Where(x => x.UserID == userId).FirstOrDefault();
						// The owning user's credit terminal is required only when a card number
						// comes with the request, as the checks further down enforce.
						terminalId = context.User.Where(x => x.UserId == userId).FirstOrDefault().CreditTerminalID;
						// CustomerID selects the path: 0 creates a customer, a positive value
						// updates one, and anything else returns CustIdNotFound.
						if (customerRequest.CustomerID == 0)
						{
							//Check this mail is exits or not
							if (customerRequest.EmailId != null && !string.IsNullOrEmpty(customerRequest.EmailId))
							{
								// The email is compared after trimming, and only active,
								// non-deleted customers of the same owning user count as a clash.
								// The stored email is the untrimmed request value.
								if (context.tbl_CustomerInformation.Where(x => x.EmailId == customerRequest.EmailId.Trim() && x.IsActive == true && x.UserId == userId && x.IsDeleted == false).Any())
								{
									response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
									response.Message = GenericHandler.GetResourceValue("emailIdAlreadyExist", userLanguage);
									response.StatusCode = MobileAppStaticValue.statusCodeFailed;
									return response;
								}
							}
							// check this mobile number is exits or not
							if (customerRequest.MobileNumber != null && !string.IsNullOrEmpty(customerRequest.MobileNumber))
							{
								// The mobile number is compared exactly as sent, with the same
								// active, non-deleted and same-owner filters as the email check.
								if (context.tbl_CustomerInformation.Where(x => x.MobileNumber == customerRequest.MobileNumber && x.IsActive == true && x.UserId == userId && x.IsDeleted == false).Any())
								{
									response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
									response.Message = GenericHandler.GetResourceValue("MobileAlreadyExists", userLanguage);
									response.StatusCode = MobileAppStaticValue.statusCodeFailed;
									return response;
								}
							}
							// The create path always logs in to Tap, even when no mobile number is
							// given and no Tap customer will be made. It uses the owner's email
							// and the owner's stored password decrypted to plain text.
							objUser = context.User.Where(x => x.UserId == (int)userId).FirstOrDefault();
							string UserPassword = EncryptManager.DecryptPassword(objUser.EncryptedPassword);
							ObjTapLoginRequest.email = objUser.EmailId;
							ObjTapLoginRequest.password = UserPassword;
							objLoginResponse = GenericHandler.GetLoginDataforTap(ObjTapLoginRequest);
							// A null login result fails the create with CustomerNotAdded, as does
							// a login result without a merchant token in the nested else.
							if (objLoginResponse != null)
							{
								if (objLoginResponse.data.merchant.token != null)
								{
									// The request carries the new customer's name, email and phone
									// along with the merchant's token.
									objTapCustomerRequest.account_id = 1;
									objTapCustomerRequest.first_name = customerRequest.FirstName;
									objTapCustomerRequest.last_name = customerRequest.LastName;
									objTapCustomerRequest.email = customerRequest.EmailId;
									objTapCustomerRequest.phone_number = customerRequest.MobileNumber;
									// The token is passed with the Bearer scheme prefix already
									// attached.
									objTapCustomerRequest.token = "Bearer " + objLoginResponse.data.merchant.token;
									// A Tap customer is created only when a mobile number is
									// supplied. Without one, the else branch saves the customer
									// locally with TapCustomerID 0.
									if (!string.IsNullOrEmpty(customerRequest.MobileNumber))
									{
										ObjTapCustomerResponse = GenericHandler.GetTapCustomerDataAsync(objTapCustomerRequest);
										// Success requires both the status flag and a 200 status
										// code. Anything else returns CustomerNotAdded and nothing
										// is written locally.
										if (ObjTapCustomerResponse.status && ObjTapCustomerResponse.statusCode == 200)
										{
											// Card checks run before any row is saved, so a
											// rejected card leaves no customer behind, although
											// the Tap customer was already created by then.
											if (!string.IsNullOrEmpty(customerRequest.CardNumber))
											{
												// A number containing 'X' is in the masked form this
												// method produces, so it is not encrypted,
												// duplicate-checked or stored as the account number
												// again.
												if (!customerRequest.CardNumber.Contains("X"))
												{
													cardNumber = EncryptManager.Encrypt(customerRequest.CardNumber);
													// A positive count from checkCustCardNumberExists
													// means the owning user already holds this card, and
													// the create stops with CardAlreadyExists.
													if (checkCustCardNumberExists(context, customerRequest.CardNumber, userId) > 0)
													{
														response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
														response.Message = GenericHandler.GetResourceValue("CardAlreadyExists", userLanguage);
														response.StatusCode = MobileAppStaticValue.statusCodeFailed;
														return response;
													}
												}
												// Any supplied card number, masked or not, needs the
												// owning user's terminal id, otherwise the request
												// fails with EmptyTerminalId.
												if (string.IsNullOrEmpty(terminalId))
												{
													response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
													response.Message = GenericHandler.GetResourceValue("EmptyTerminalId", userLanguage);
													response.StatusCode = MobileAppStaticValue.statusCodeFailed;
													return response;
												}

											}
											// The new row takes the request values as given, empty
											// ones included. Creator and modifier are the
											// logged-in user, while UserId is the owning user.
											customerInformation.FirstName = customerRequest.FirstName;
											customerInformation.LastName = customerRequest.LastName;
											customerInformation.EmailId = customerRequest.EmailId;
											customerInformation.MobileNumber = customerRequest.MobileNumber;
											customerInformation.UserId = userId;
											customerInformation.IsActive = true;
											customerInformation.CreatedBy = merchantObj.UserId;
											customerInformation.CreateDate = DateTime.Now;
											customerInformation.ModifiedBy = merchantObj.UserId;
											customerInformation.ModifiedDate = DateTime.Now;
											customerInformation.Street = customerRequest.Street;
											customerInformation.Suite = customerRequest.Suite;
											customerInformation.ZipCode = customerRequest.ZipCode;
											customerInformation.Country = customerRequest.Country;
											customerInformation.State = customerRequest.State;
											customerInformation.City = customerRequest.City;
											customerInformation.WhatsappCountryCode = customerRequest.WhatsappCountryCode;
											customerInformation.WhatsappNumber = customerRequest.WhatsappNumber;
											customerInformation.Address = customerRequest.Address;
											// IsCardOnFile reflects only whether a card number was
											// sent, so a whitespace-only number sets it true even
											// though no card row is added below.
											if (!string.IsNullOrEmpty(customerRequest.CardNumber))
											{
												customerInformation.IsCardOnFile = true;
											}
											else
											{
												customerInformation.IsCardOnFile = false;
											}
											customerInformation.CompanyName = customerRequest.CompanyName;
											customerInformation.ShippingAddress = customerRequest.ShippingAddress;
											customerInformation.ShippingStreet = customerRequest.ShippingStreet;
											customerInformation.ShippingSuite = customerRequest.ShippingSuite;
											customerInformation.ShippingCity = customerRequest.ShippingCity;
											customerInformation.ShippingState = customerRequest.ShippingState;
											customerInformation.ShippingCountry = customerRequest.ShippingCountry;
											customerInformation.ShippingZipCode = customerRequest.ShippingZipCode;
											customerInformation.TapMerchantID = objTapMerchantDetails.TapMerchantID;
											// The id Tap returns is stored so that later updates
											// can find and update the same Tap customer.
											customerInformation.TapCustomerID = ObjTapCustomerResponse.data.id;
											// Tap's opt-in flag is compared with the literal
											// string "true". Any other value, null included,
											// records OPTED-OUT, and agreetcpa is set true in both
											// cases.
											if (ObjTapCustomerResponse.data.opt_in_status == "true")
											{
												customerInformation.OptedStatus = "OPTED-IN";
												customerInformation.agreetcpa = true;
											}
											else
											{
												customerInformation.OptedStatus = "OPTED-OUT";
												customerInformation.agreetcpa = true;
											}


											// The customer is saved before the card row is built
											// because the card copies
											// customerInformation.customerid, which Entity
											// Framework fills in from the database on save when
											// the key is store-generated.
											context.tbl_CustomerInformation.Add(customerInformation);
											context.SaveChanges();
											// The whitespace test here skips card creation for a
											// blank number that passed the earlier empty-string
											// checks.
											if (!string.IsNullOrWhiteSpace(customerRequest.CardNumber))
											{
												if (!customerRequest.CardNumber.Contains("X"))
												{
													string ResponseCardNumber = string.Empty;
													// The display form keeps the first and last four
													// characters and masks the rest. For example,
													// 1234567890123456 becomes 1234 + eight X + 3456,
													// giving 1234XXXXXXXX3456.
													string firstFourDigits = customerRequest.CardNumber.Substring(0, 4);
													string lastFourDigits = customerRequest.CardNumber.Substring(customerRequest.CardNumber.Length - 4, 4);
													string replacement = new string('X', customerRequest.CardNumber.Length - firstFourDigits.Length - lastFourDigits.Length);
													ResponseCardNumber = firstFourDigits + replacement + lastFourDigits;
													objCardOnFileInfo.CardNumber = ResponseCardNumber;
													// The displayable masked number and the encrypted
													// full number are stored in separate columns.
													objCardOnFileInfo.PrimaryAccountNumber = cardNumber;
												}
												// The expiry date is stored encrypted and decrypted
												// again only when the response is built.
												if (!string.IsNullOrEmpty(customerRequest.CardExpiryDate))
												{
													objCardOnFileInfo.CardExpiryDate = EncryptManager.Encrypt(customerRequest.CardExpiryDate);
												}

												objCardOnFileInfo.PostalCode = customerRequest.CardZipCode;
												objCardOnFileInfo.UserId = userId;
												objCardOnFileInfo.MobileNumber = customerRequest.MobileNumber;
												objCardOnFileInfo.EmailId = customerRequest.EmailId;
												objCardOnFileInfo.CreatedBY = merchantObj.UserId;
												objCardOnFileInfo.CreatedDate = DateTime.Now;
												objCardOnFileInfo.MerchantId = merchant;
												// terminalId cannot be empty here because the card
												// checks above return early in that case, so the
												// null branch never runs on this path.
												if (!string.IsNullOrEmpty(terminalId))
												{
													objCardOnFileInfo.TerminalId = terminalId;
												}
												else
												{
													objCardOnFileInfo.TerminalId = null;
												}

												objCardOnFileInfo.FirstName = customerRequest.FirstName;
												objCardOnFileInfo.LastName = customerRequest.LastName;
												// The card's address comes from the just-saved
												// customer row, which holds the request's Address.
												objCardOnFileInfo.Address = customerInformation.Address;
												objCardOnFileInfo.City = customerRequest.City;
												objCardOnFileInfo.State = customerRequest.State;
												objCardOnFileInfo.IsActive = true;
												objCardOnFileInfo.ModifiedBy = merchantObj.UserId;
												objCardOnFileInfo.ModifiedDate = DateTime.Now;
												// This links the card to the customer saved just
												// above.
												objCardOnFileInfo.CustomerID = customerInformation.customerid;
												objCardOnFileInfo.CardType = MobileAppStaticValue.Credit.ToString();
												// A missing IsDefaultCard flag is stored as false
												// rather than null.
												objCardOnFileInfo.IsDefaultCard = !customerRequest.IsDefaultCard.HasValue ? false : customerRequest.IsDefaultCard;
												context.CardONFileInfo.Add(objCardOnFileInfo);
												context.SaveChanges();
											}
											// This success result is returned with ResponseData
											// filled after the CustomerID branches.
											response.Status = GenericHandler.GetResourceValue("Success", userLanguage);
											response.Message = GenericHandler.GetResourceValue("CustomerAdded", userLanguage);
											response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
										}
										else
										{
											// Unlike most failures, this Status comes from the
											// MessageLog enum name rather than from a localized
											// resource.
											response.Status = MessageLog.Failed.ToString();
											response.StatusCode = MobileAppStaticValue.statusCodeFailed;
											response.Message = GenericHandler.GetResourceValue("CustomerNotAdded", userLanguage);
											return response;
										}
									}
									else
									{
										// No mobile number means no Tap customer. The same card
										// checks run, and the customer is saved locally only.
										if (!string.IsNullOrEmpty(customerRequest.CardNumber))
										{
											if (!customerRequest.CardNumber.Contains("X"))
											{
												cardNumber = EncryptManager.Encrypt(customerRequest.CardNumber);
												if (checkCustCardNumberExists(context, customerRequest.CardNumber, userId) > 0)
												{
													response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
													response.Message = GenericHandler.GetResourceValue("CardAlreadyExists", userLanguage);
													response.StatusCode = MobileAppStaticValue.statusCodeFailed;
													return response;
												}
											}
											// As on the Tap path, a card number without a
											// configured terminal rejects the whole create.
											if (string.IsNullOrEmpty(terminalId))
											{
												response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
												response.Message = GenericHandler.GetResourceValue("EmptyTerminalId", userLanguage);
												response.StatusCode = MobileAppStaticValue.statusCodeFailed;
												return response;
											}
										}
										customerInformation.FirstName = customerRequest.FirstName;
										customerInformation.LastName = customerRequest.LastName;
										customerInformation.EmailId = customerRequest.EmailId;
										customerInformation.MobileNumber = customerRequest.MobileNumber;
										customerInformation.UserId = userId;
										customerInformation.IsActive = true;
										customerInformation.CreatedBy = merchantObj.UserId;
										customerInformation.CreateDate = DateTime.Now;
										customerInformation.ModifiedBy = merchantObj.UserId;
										customerInformation.ModifiedDate = DateTime.Now;
										customerInformation.Street = customerRequest.Street;
										customerInformation.Suite = customerRequest.Suite;
										customerInformation.ZipCode = customerRequest.ZipCode;
										customerInformation.Country = customerRequest.Country;
										customerInformation.State = customerRequest.State;
										customerInformation.City = customerRequest.City;
										customerInformation.WhatsappCountryCode = customerRequest.WhatsappCountryCode;
										customerInformation.WhatsappNumber = customerRequest.WhatsappNumber;
										customerInformation.Address = customerRequest.Address;
										if (!string.IsNullOrEmpty(customerRequest.CardNumber))
										{
											customerInformation.IsCardOnFile = true;
										}
										else
										{
											customerInformation.IsCardOnFile = false;
										}
										customerInformation.CompanyName = customerRequest.CompanyName;
										customerInformation.ShippingAddress = customerRequest.ShippingAddress;
										customerInformation.ShippingStreet = customerRequest.ShippingStreet;
										customerInformation.ShippingSuite = customerRequest.ShippingSuite;
										customerInformation.ShippingCity = customerRequest.ShippingCity;
										customerInformation.ShippingState = customerRequest.ShippingState;
										customerInformation.ShippingCountry = customerRequest.ShippingCountry;
										customerInformation.ShippingZipCode = customerRequest.ShippingZipCode;
										// The row still carries the merchant's Tap id even though
										// the customer itself has no Tap counterpart.
										customerInformation.TapMerchantID = objTapMerchantDetails.TapMerchantID;
										// A TapCustomerID of 0 marks a customer with no Tap
										// counterpart. The update path tests for this value to
										// skip the Tap call.
										customerInformation.TapCustomerID = 0;
										// This literal is the opted status written for customers
										// never sent to Tap.
										customerInformation.OptedStatus = "No Available";
										context.tbl_CustomerInformation.Add(customerInformation);
										context.SaveChanges();
										// The card handling here repeats the Tap path: mask,
										// encrypt the expiry date, link to the new customer id and
										// save.
										if (!string.IsNullOrWhiteSpace(customerRequest.CardNumber))
										{
											if (!customerRequest.CardNumber.Contains("X"))
											{
												string ResponseCardNumber = string.Empty;
												string firstFourDigits = customerRequest.CardNumber.Substring(0, 4);
												string lastFourDigits = customerRequest.CardNumber.Substring(customerRequest.CardNumber.Length - 4, 4);
												string replacement = new string('X', customerRequest.CardNumber.Length - firstFourDigits.Length - lastFourDigits.Length);
												ResponseCardNumber = firstFourDigits + replacement + lastFourDigits;
												objCardOnFileInfo.CardNumber = ResponseCardNumber;
												objCardOnFileInfo.PrimaryAccountNumber = cardNumber;
											}
											if (!string.IsNullOrEmpty(customerRequest.CardExpiryDate))
											{
												objCardOnFileInfo.CardExpiryDate = EncryptManager.Encrypt(customerRequest.CardExpiryDate);
											}

											objCardOnFileInfo.PostalCode = customerRequest.CardZipCode;
											objCardOnFileInfo.UserId = userId;
											objCardOnFileInfo.MobileNumber = customerRequest.MobileNumber;
											objCardOnFileInfo.EmailId = customerRequest.EmailId;
											objCardOnFileInfo.CreatedBY = merchantObj.UserId;
											objCardOnFileInfo.CreatedDate = DateTime.Now;
											objCardOnFileInfo.MerchantId = merchant;
											if (!string.IsNullOrEmpty(terminalId))
											{
												objCardOnFileInfo.TerminalId = terminalId;
											}
											else
											{
												objCardOnFileInfo.TerminalId = null;
											}

											objCardOnFileInfo.FirstName = customerRequest.FirstName;
											objCardOnFileInfo.LastName = customerRequest.LastName;
											objCardOnFileInfo.Address = customerInformation.Address;
											objCardOnFileInfo.City = customerRequest.City;
											objCardOnFileInfo.State = customerRequest.State;
											objCardOnFileInfo.IsActive = true;
											objCardOnFileInfo.ModifiedBy = merchantObj.UserId;
											objCardOnFileInfo.ModifiedDate = DateTime.Now;
											// customerid is read only after the customer save
											// above.
											objCardOnFileInfo.CustomerID = customerInformation.customerid;
											objCardOnFileInfo.CardType = MobileAppStaticValue.Credit.ToString();
											objCardOnFileInfo.IsDefaultCard = !customerRequest.IsDefaultCard.HasValue ? false : customerRequest.IsDefaultCard;
											context.CardONFileInfo.Add(objCardOnFileInfo);
											context.SaveChanges();
										}
										// This reports CustomerAdded just as the Tap path does, so
										// callers cannot tell from the response whether Tap was
										// involved.
										response.Status = GenericHandler.GetResourceValue("Success", userLanguage);
										response.Message = GenericHandler.GetResourceValue("CustomerAdded", userLanguage);
										response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
									}
								}
								else
								{
									// Reached when Tap returned a login response without a
									// merchant token. The create stops before any row is written.
									response.Status = MessageLog.Failed.ToString();
									response.StatusCode = MobileAppStaticValue.statusCodeFailed;
									response.Message = GenericHandler.GetResourceValue("CustomerNotAdded", userLanguage);
									return response;
								}
							}
							else
							{
								// Reached when the Tap login returned nothing. No local row is
								// written either.
								response.Status = MessageLog.Failed.ToString();
								response.StatusCode = MobileAppStaticValue.statusCodeFailed;
								response.Message = GenericHandler.GetResourceValue("CustomerNotAdded", userLanguage);
								return response;
							}
						}
						else if (customerRequest.CustomerID > 0)
						{
							//Check this mail is exits or not
							if (customerRequest.EmailId != null && !string.IsNullOrEmpty(customerRequest.EmailId))
							{
								// On update the customer's own id is excluded, so keeping the same
								// email is not treated as a clash.
								if (context.tbl_CustomerInformation.Where(x => x.EmailId == customerRequest.EmailId.Trim() && x.IsActive == true && x.customerid != customerRequest.CustomerID && x.UserId == userId && x.IsDeleted == false).Any())
								{
									response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
									response.Message = GenericHandler.GetResourceValue("emailIdAlreadyExist", userLanguage);
									response.StatusCode = MobileAppStaticValue.statusCodeFailed;
									return response;
								}
							}
							// check this mobile number is exits or not
							if (customerRequest.MobileNumber != null && !string.IsNullOrEmpty(customerRequest.MobileNumber))
							{
								// The mobile number check excludes the customer being updated, as
								// the email check does.
								if (context.tbl_CustomerInformation.Where(x => x.MobileNumber == customerRequest.MobileNumber && x.IsActive == true && x.customerid != customerRequest.CustomerID && x.UserId == userId && x.IsDeleted == false).Any())
								{
									response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
									response.Message = GenericHandler.GetResourceValue("MobileAlreadyExists", userLanguage);
									response.StatusCode = MobileAppStaticValue.statusCodeFailed;
									response.StatusCode = MobileAppStaticValue.statusCodeFailed;
									return response;
								}
							}
							// When an existing card is being edited, its checks run before the
							// customer is loaded. This also fills cardNumber, which the card
							// update further down stores as the account number.
							if (customerRequest.COFId > 0)
							{
								if (!string.IsNullOrEmpty(customerRequest.CardNumber) && !customerRequest.CardNumber.Contains("X"))
								{
									cardNumber = EncryptManager.Encrypt(customerRequest.CardNumber);
									// Unlike the create path, this check also receives COFId,
									// which goes into the count it returns.
									if (checkCustCardNumberExistsByCOfId(context, customerRequest.CardNumber, userId, customerRequest.COFId) > 0)
									{
										response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
										response.Message = GenericHandler.GetResourceValue("CardAlreadyExists", userLanguage);
										response.StatusCode = MobileAppStaticValue.statusCodeFailed;
										return response;
									}
								}
								// Editing an existing card always needs the terminal, even when
								// the card number sent is empty or masked. This guarantees
								// terminalId is non-empty in the card updates below.
								if (string.IsNullOrEmpty(terminalId))
								{
									response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
									response.Message = GenericHandler.GetResourceValue("EmptyTerminalId", userLanguage);
									response.StatusCode = MobileAppStaticValue.statusCodeFailed;
									return response;
								}

							}
							// The lookup is limited to the owning user, so an id belonging to
							// another merchant finds nothing and returns CustomerNotUpdated.
							var CustomerInfo = context.tbl_CustomerInformation.Where(x => x.customerid == customerRequest.CustomerID && x.UserId == userId).FirstOrDefault();
							if (CustomerInfo != null)
							{
								// Only customers already linked to Tap are synced. A null or 0
								// TapCustomerID takes the local-only else branch.
								if (CustomerInfo.TapCustomerID != null && CustomerInfo.TapCustomerID != 0)
								{
									// The update path also logs in with the owner's decrypted
									// password to get a fresh token before calling Tap.
									objUser = context.User.Where(x => x.UserId == (int)userId).FirstOrDefault();
									string UserPassword = EncryptManager.DecryptPassword(objUser.EncryptedPassword);
									ObjTapLoginRequest.email = objUser.EmailId;
									ObjTapLoginRequest.password = UserPassword;
									objLoginResponse = GenericHandler.GetLoginDataforTap(ObjTapLoginRequest);
									objTapCustomerRequest.account_id = 1;
									// Tap's own customer id identifies which Tap record to update.
									// The fallback to 0 cannot apply here because of the non-null
									// check above.
									objTapCustomerRequest.id = CustomerInfo.TapCustomerID ?? 0;
									objTapCustomerRequest.first_name = customerRequest.FirstName;
									objTapCustomerRequest.last_name = customerRequest.LastName;
									objTapCustomerRequest.email = customerRequest.EmailId;
									objTapCustomerRequest.phone_number = customerRequest.MobileNumber;
									objTapCustomerRequest.token = "Bearer " + objLoginResponse.data.merchant.token;
									ObjUpdateTapCustomerResponse = GenericHandler.UpdateTapCustomer(objTapCustomerRequest);
									// The local row changes only after Tap accepts the update. A
									// Tap failure returns CustomerNotUpdated with the database
									// untouched.
									if (ObjUpdateTapCustomerResponse.status && ObjUpdateTapCustomerResponse.statusCode == 200)
									{
										// The update merges field by field: an empty or null
										// request value keeps the stored one. For example, a
										// request with only City set changes just the city.
										CustomerInfo.FirstName = string.IsNullOrEmpty(customerRequest.FirstName) ? CustomerInfo.FirstName : customerRequest.FirstName;
										CustomerInfo.LastName = string.IsNullOrEmpty(customerRequest.LastName) ? CustomerInfo.LastName : customerRequest.LastName;
										CustomerInfo.EmailId = string.IsNullOrEmpty(customerRequest.EmailId) ? CustomerInfo.EmailId : customerRequest.EmailId;
										CustomerInfo.MobileNumber = string.IsNullOrEmpty(customerRequest.MobileNumber) ? CustomerInfo.MobileNumber : customerRequest.MobileNumber;
										// IsActive is copied without that merge, so every update
										// request sets the active state and can deactivate the
										// customer.
										CustomerInfo.IsActive = customerRequest.IsActive;
										CustomerInfo.UserId = userId;
										CustomerInfo.ModifiedBy = merchantObj.UserId;
										CustomerInfo.ModifiedDate = DateTime.Now;
										CustomerInfo.Street = string.IsNullOrEmpty(customerRequest.Street) ? CustomerInfo.Street : customerRequest.Street;
										CustomerInfo.Suite = string.IsNullOrEmpty(customerRequest.Suite) ? CustomerInfo.Suite : customerRequest.Suite;
										CustomerInfo.ZipCode = string.IsNullOrEmpty(customerRequest.ZipCode) ? CustomerInfo.ZipCode : customerRequest.ZipCode;
										CustomerInfo.Country = string.IsNullOrEmpty(customerRequest.Country) ? CustomerInfo.Country : customerRequest.Country;
										CustomerInfo.State = string.IsNullOrEmpty(customerRequest.State) ? CustomerInfo.State : customerRequest.State;
										CustomerInfo.City = string.IsNullOrEmpty(customerRequest.City) ? CustomerInfo.City : customerRequest.City;
										CustomerInfo.WhatsappNumber = string.IsNullOrEmpty(customerRequest.WhatsappNumber) ? CustomerInfo.WhatsappNumber : customerRequest.WhatsappNumber;
										CustomerInfo.WhatsappCountryCode = string.IsNullOrEmpty(customerRequest.WhatsappCountryCode) ? CustomerInfo.WhatsappCountryCode : customerRequest.WhatsappCountryCode;
										// Address is rebuilt from Street after the street merge,
										// so on update it always matches the street instead of the
										// request's Address.
										CustomerInfo.Address = CustomerInfo.Street;
										// IsCardOnFile is recomputed from this request alone, so
										// an update that sends no card number sets it to false.
										if (!string.IsNullOrEmpty(customerRequest.CardNumber))
										{
											CustomerInfo.IsCardOnFile = true;
										}
										else
										{
											CustomerInfo.IsCardOnFile = false;
										}
										CustomerInfo.CompanyName = string.IsNullOrEmpty(customerRequest.CompanyName) ? CustomerInfo.CompanyName : customerRequest.CompanyName;
										CustomerInfo.ShippingAddress = string.IsNullOrEmpty(customerRequest.ShippingAddress) ? CustomerInfo.ShippingAddress : customerRequest.ShippingAddress;
										CustomerInfo.ShippingStreet = string.IsNullOrEmpty(customerRequest.ShippingStreet) ? CustomerInfo.ShippingStreet : customerRequest.ShippingStreet;
										CustomerInfo.ShippingSuite = string.IsNullOrEmpty(customerRequest.ShippingSuite) ? CustomerInfo.ShippingSuite : customerRequest.ShippingSuite;
										CustomerInfo.ShippingCity = string.IsNullOrEmpty(customerRequest.ShippingCity) ? CustomerInfo.ShippingCity : customerRequest.ShippingCity;
										CustomerInfo.ShippingState = string.IsNullOrEmpty(customerRequest.ShippingState) ? CustomerInfo.ShippingState : customerRequest.ShippingState;
										CustomerInfo.ShippingCountry = string.IsNullOrEmpty(customerRequest.ShippingCountry) ? CustomerInfo.ShippingCountry : customerRequest.ShippingCountry;
										CustomerInfo.ShippingZipCode = string.IsNullOrEmpty(customerRequest.ShippingZipCode) ? CustomerInfo.ShippingZipCode : customerRequest.ShippingZipCode;
										context.SaveChanges();
										// Pointing customerInformation at the updated row makes
										// the response and any new card use this customer's id and
										// values.
										customerInformation = CustomerInfo;
										// A positive COFId edits that stored card, while zero or
										// less may add a new card instead.
										if (customerRequest.COFId > 0)
										{
											// The card is looked up by COFId for the owning user
											// only. If none matches, no card changes and the
											// update still reports success.
											var objCardonFile = context.CardONFileInfo.Where(x => x.COFId == customerRequest.COFId && x.UserId == userId).FirstOrDefault();
											if (objCardonFile != null)
											{
												// A masked number leaves the stored card number
												// untouched, and only a plain number replaces both
												// the masked and the encrypted columns.
												if (!string.IsNullOrEmpty(customerRequest.CardNumber) && !customerRequest.CardNumber.Contains("X"))
												{
													string ResponseCardNumber = string.Empty;
													string firstFourDigits = customerRequest.CardNumber.Substring(0, 4);
													string lastFourDigits = customerRequest.CardNumber.Substring(customerRequest.CardNumber.Length - 4, 4);
													string replacement = new string('X', customerRequest.CardNumber.Length - firstFourDigits.Length - lastFourDigits.Length);
													ResponseCardNumber = firstFourDigits + replacement + lastFourDigits;
													objCardonFile.CardNumber = ResponseCardNumber;
													objCardonFile.PrimaryAccountNumber = cardNumber;
												}
												if (!string.IsNullOrEmpty(customerRequest.CardExpiryDate))
												{
													objCardonFile.CardExpiryDate = EncryptManager.Encrypt(customerRequest.CardExpiryDate);
												}

												// The card fields merge the same way as the
												// customer's: empty request values keep what is
												// stored.
												objCardonFile.PostalCode = string.IsNullOrEmpty(customerRequest.CardZipCode) ? objCardonFile.PostalCode : customerRequest.CardZipCode;
												objCardonFile.UserId = userId;
												objCardonFile.MobileNumber = string.IsNullOrEmpty(customerRequest.MobileNumber) ? objCardonFile.MobileNumber : customerRequest.MobileNumber;
												objCardonFile.EmailId = string.IsNullOrEmpty(customerRequest.EmailId) ? objCardonFile.EmailId : customerRequest.EmailId;
												// The merchant is trimmed only for the emptiness
												// test, so a blank merchant keeps the stored id
												// while any other value is written untrimmed.
												objCardonFile.MerchantId = string.IsNullOrEmpty(merchant.Trim()) ? objCardonFile.MerchantId : merchant;
												// The COFId pre-check already required a terminal,
												// so this always writes the current terminalId.
												objCardonFile.TerminalId = string.IsNullOrEmpty(terminalId) ? objCardonFile.TerminalId : terminalId;
												objCardonFile.FirstName = string.IsNullOrEmpty(customerRequest.FirstName) ? objCardonFile.FirstName : customerRequest.FirstName;
												objCardonFile.LastName = string.IsNullOrEmpty(customerRequest.LastName) ? objCardonFile.LastName : customerRequest.LastName;
												objCardonFile.Address = string.IsNullOrEmpty(customerRequest.Address) ? objCardonFile.Address : customerRequest.Address;
												objCardonFile.City = string.IsNullOrEmpty(customerRequest.City) ? objCardonFile.City : customerRequest.City;
												objCardonFile.State = string.IsNullOrEmpty(customerRequest.State) ? objCardonFile.State : customerRequest.State;
												objCardonFile.IsActive = true;
												objCardonFile.ModifiedBy = merchantObj.UserId;
												objCardonFile.ModifiedDate = DateTime.Now;
												objCardonFile.CardType = MobileAppStaticValue.Credit.ToString();
												objCardonFile.IsDefaultCard = !customerRequest.IsDefaultCard.HasValue ? false : customerRequest.IsDefaultCard;
												context.SaveChanges();
												// The edited card becomes the one reported in the
												// response.
												objCardOnFileInfo = objCardonFile;
											}
										}
										else
										{
											// With no COFId, a plain card number is checked
											// against every card the owning user holds before a
											// new card row is added.
											if (!string.IsNullOrEmpty(customerRequest.CardNumber) && !customerRequest.CardNumber.Contains("X"))
											{
												cardNumber = EncryptManager.Encrypt(customerRequest.CardNumber);
												if (checkCustCardNumberExists(context, customerRequest.CardNumber, userId) > 0)
												{
													response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
													response.Message = GenericHandler.GetResourceValue("CardAlreadyExists", userLanguage);
													response.StatusCode = MobileAppStaticValue.statusCodeFailed;
													return response;
												}
											}
											// A new card added during an update skips the terminal
											// requirement, so its TerminalId may be stored as null
											// below.
											if (!string.IsNullOrWhiteSpace(customerRequest.CardNumber))
											{
												if (!customerRequest.CardNumber.Contains("X"))
												{
													string ResponseCardNumber = string.Empty;
													string firstFourDigits = customerRequest.CardNumber.Substring(0, 4);
													string lastFourDigits = customerRequest.CardNumber.Substring(customerRequest.CardNumber.Length - 4, 4);
													string replacement = new string('X', customerRequest.CardNumber.Length - firstFourDigits.Length - lastFourDigits.Length);
													ResponseCardNumber = firstFourDigits + replacement + lastFourDigits;
													objCardOnFileInfo.CardNumber = ResponseCardNumber;
													objCardOnFileInfo.PrimaryAccountNumber = cardNumber;
												}
												if (!string.IsNullOrEmpty(customerRequest.CardExpiryDate))
												{
													objCardOnFileInfo.CardExpiryDate = EncryptManager.Encrypt(customerRequest.CardExpiryDate);
												}

												objCardOnFileInfo.PostalCode = customerRequest.CardZipCode;
												objCardOnFileInfo.UserId = userId;
												objCardOnFileInfo.MobileNumber = customerRequest.MobileNumber;
												objCardOnFileInfo.EmailId = customerRequest.EmailId;
												objCardOnFileInfo.CreatedBY = merchantObj.UserId;
												objCardOnFileInfo.CreatedDate = DateTime.Now;
												objCardOnFileInfo.MerchantId = merchant;
												if (!string.IsNullOrEmpty(terminalId))
												{
													objCardOnFileInfo.TerminalId = terminalId;
												}
												else
												{
													objCardOnFileInfo.TerminalId = null;
												}

												objCardOnFileInfo.FirstName = customerRequest.FirstName;
												objCardOnFileInfo.LastName = customerRequest.LastName;
												objCardOnFileInfo.Address = customerInformation.Address;
												objCardOnFileInfo.City = customerRequest.City;
												objCardOnFileInfo.State = customerRequest.State;
												objCardOnFileInfo.IsActive = true;
												objCardOnFileInfo.ModifiedBy = merchantObj.UserId;
												objCardOnFileInfo.ModifiedDate = DateTime.Now;
												// customerInformation now refers to the existing
												// customer, so the new card is linked to it.
												objCardOnFileInfo.CustomerID = customerInformation.customerid;
												objCardOnFileInfo.CardType = MobileAppStaticValue.Credit.ToString();
												objCardOnFileInfo.IsDefaultCard = !customerRequest.IsDefaultCard.HasValue ? false : customerRequest.IsDefaultCard;
												context.CardONFileInfo.Add(objCardOnFileInfo);
												context.SaveChanges();
											}
										}
										// This success result is returned with the updated
										// customer and card attached after the branches.
										response.Status = GenericHandler.GetResourceValue("Success", userLanguage);
										response.Message = GenericHandler.GetResourceValue("CustomerUpdated", userLanguage);
										response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
									}
									else
									{
										// Tap rejected the update, so nothing local was changed.
										response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
										response.Message = GenericHandler.GetResourceValue("CustomerNotUpdated", userLanguage);
										response.StatusCode = MobileAppStaticValue.statusCodeFailed;
										return response;
									}
								}
								else
								{
									// A customer without a Tap link is updated in the database
									// only, using the same merge rules and card handling as the
									// Tap branch.
									CustomerInfo.FirstName = string.IsNullOrEmpty(customerRequest.FirstName) ? CustomerInfo.FirstName : customerRequest.FirstName;
									CustomerInfo.LastName = string.IsNullOrEmpty(customerRequest.LastName) ? CustomerInfo.LastName : customerRequest.LastName;
									CustomerInfo.EmailId = string.IsNullOrEmpty(customerRequest.EmailId) ? CustomerInfo.EmailId : customerRequest.EmailId;
									CustomerInfo.MobileNumber = string.IsNullOrEmpty(customerRequest.MobileNumber) ? CustomerInfo.MobileNumber : customerRequest.MobileNumber;
									CustomerInfo.IsActive = customerRequest.IsActive;
									CustomerInfo.UserId = userId;
									CustomerInfo.ModifiedBy = merchantObj.UserId;
									CustomerInfo.ModifiedDate = DateTime.Now;
									CustomerInfo.Street = string.IsNullOrEmpty(customerRequest.Street) ? CustomerInfo.Street : customerRequest.Street;
									CustomerInfo.Suite = string.IsNullOrEmpty(customerRequest.Suite) ? CustomerInfo.Suite : customerRequest.Suite;
									CustomerInfo.ZipCode = string.IsNullOrEmpty(customerRequest.ZipCode) ? CustomerInfo.ZipCode : customerRequest.ZipCode;
									CustomerInfo.Country = string.IsNullOrEmpty(customerRequest.Country) ? CustomerInfo.Country : customerRequest.Country;
									CustomerInfo.State = string.IsNullOrEmpty(customerRequest.State) ? CustomerInfo.State : customerRequest.State;
									CustomerInfo.City = string.IsNullOrEmpty(customerRequest.City) ? CustomerInfo.City : customerRequest.City;
									CustomerInfo.WhatsappNumber = string.IsNullOrEmpty(customerRequest.WhatsappNumber) ? CustomerInfo.WhatsappNumber : customerRequest.WhatsappNumber;
									CustomerInfo.WhatsappCountryCode = string.IsNullOrEmpty(customerRequest.WhatsappCountryCode) ? CustomerInfo.WhatsappCountryCode : customerRequest.WhatsappCountryCode;
									// As in the Tap branch, Address is rebuilt from the merged
									// Street.
									CustomerInfo.Address = CustomerInfo.Street;
									if (!string.IsNullOrEmpty(customerRequest.CardNumber))
									{
										CustomerInfo.IsCardOnFile = true;
									}
									else
									{
										CustomerInfo.IsCardOnFile = false;
									}
									CustomerInfo.CompanyName = string.IsNullOrEmpty(customerRequest.CompanyName) ? CustomerInfo.CompanyName : customerRequest.CompanyName;
									CustomerInfo.ShippingAddress = string.IsNullOrEmpty(customerRequest.ShippingAddress) ? CustomerInfo.ShippingAddress : customerRequest.ShippingAddress;
									CustomerInfo.ShippingStreet = string.IsNullOrEmpty(customerRequest.ShippingStreet) ? CustomerInfo.ShippingStreet : customerRequest.ShippingStreet;
									CustomerInfo.ShippingSuite = string.IsNullOrEmpty(customerRequest.ShippingSuite) ? CustomerInfo.ShippingSuite : customerRequest.ShippingSuite;
									CustomerInfo.ShippingCity = string.IsNullOrEmpty(customerRequest.ShippingCity) ? CustomerInfo.ShippingCity : customerRequest.ShippingCity;
									CustomerInfo.ShippingState = string.IsNullOrEmpty(customerRequest.ShippingState) ? CustomerInfo.ShippingState : customerRequest.ShippingState;
									CustomerInfo.ShippingCountry = string.IsNullOrEmpty(customerRequest.ShippingCountry) ? CustomerInfo.ShippingCountry : customerRequest.ShippingCountry;
									CustomerInfo.ShippingZipCode = string.IsNullOrEmpty(customerRequest.ShippingZipCode) ? CustomerInfo.ShippingZipCode : customerRequest.ShippingZipCode;
									context.SaveChanges();
									customerInformation = CustomerInfo;
									// The card handling repeats the Tap branch: edit the card
									// named by COFId, or add a new card when COFId is zero or
									// less.
									if (customerRequest.COFId > 0)
									{
										var objCardonFile = context.CardONFileInfo.Where(x => x.COFId == customerRequest.COFId && x.UserId == userId).FirstOrDefault();
										if (objCardonFile != null)
										{
											if (!string.IsNullOrEmpty(customerRequest.CardNumber) && !customerRequest.CardNumber.Contains("X"))
											{
												string ResponseCardNumber = string.Empty;
												string firstFourDigits = customerRequest.CardNumber.Substring(0, 4);
												string lastFourDigits = customerRequest.CardNumber.Substring(customerRequest.CardNumber.Length - 4, 4);
												string replacement = new string('X', customerRequest.CardNumber.Length - firstFourDigits.Length - lastFourDigits.Length);
												ResponseCardNumber = firstFourDigits + replacement + lastFourDigits;
												objCardonFile.CardNumber = ResponseCardNumber;
												objCardonFile.PrimaryAccountNumber = cardNumber;
											}
											if (!string.IsNullOrEmpty(customerRequest.CardExpiryDate))
											{
												objCardonFile.CardExpiryDate = EncryptManager.Encrypt(customerRequest.CardExpiryDate);
											}

											objCardonFile.PostalCode = string.IsNullOrEmpty(customerRequest.CardZipCode) ? objCardonFile.PostalCode : customerRequest.CardZipCode;
											objCardonFile.UserId = userId;
											objCardonFile.MobileNumber = string.IsNullOrEmpty(customerRequest.MobileNumber) ? objCardonFile.MobileNumber : customerRequest.MobileNumber;
											objCardonFile.EmailId = string.IsNullOrEmpty(customerRequest.EmailId) ? objCardonFile.EmailId : customerRequest.EmailId;
											objCardonFile.MerchantId = string.IsNullOrEmpty(merchant.Trim()) ? objCardonFile.MerchantId : merchant;
											objCardonFile.TerminalId = string.IsNullOrEmpty(terminalId) ? objCardonFile.TerminalId : terminalId;
											objCardonFile.FirstName = string.IsNullOrEmpty(customerRequest.FirstName) ? objCardonFile.FirstName : customerRequest.FirstName;
											objCardonFile.LastName = string.IsNullOrEmpty(customerRequest.LastName) ? objCardonFile.LastName : customerRequest.LastName;
											objCardonFile.Address = string.IsNullOrEmpty(customerRequest.Address) ? objCardonFile.Address : customerRequest.Address;
											objCardonFile.City = string.IsNullOrEmpty(customerRequest.City) ? objCardonFile.City : customerRequest.City;
											objCardonFile.State = string.IsNullOrEmpty(customerRequest.State) ? objCardonFile.State : customerRequest.State;
											objCardonFile.IsActive = true;
											objCardonFile.ModifiedBy = merchantObj.UserId;
											objCardonFile.ModifiedDate = DateTime.Now;
											objCardonFile.CardType = MobileAppStaticValue.Credit.ToString();
											objCardonFile.IsDefaultCard = !customerRequest.IsDefaultCard.HasValue ? false : customerRequest.IsDefaultCard;
											context.SaveChanges();
											objCardOnFileInfo = objCardonFile;
										}
									}
									else
									{
										// The duplicate check for a newly added card uses the same
										// helper as the create path, without a COFId.
										if (!string.IsNullOrEmpty(customerRequest.CardNumber) && !customerRequest.CardNumber.Contains("X"))
										{
											cardNumber = EncryptManager.Encrypt(customerRequest.CardNumber);
											if (checkCustCardNumberExists(context, customerRequest.CardNumber, userId) > 0)
											{
												response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
												response.Message = GenericHandler.GetResourceValue("CardAlreadyExists", userLanguage);
												response.StatusCode = MobileAppStaticValue.statusCodeFailed;
												return response;
											}
										}
										if (!string.IsNullOrWhiteSpace(customerRequest.CardNumber))
										{
											if (!customerRequest.CardNumber.Contains("X"))
											{
												string ResponseCardNumber = string.Empty;
												string firstFourDigits = customerRequest.CardNumber.Substring(0, 4);
												string lastFourDigits = customerRequest.CardNumber.Substring(customerRequest.CardNumber.Length - 4, 4);
												string replacement = new string('X', customerRequest.CardNumber.Length - firstFourDigits.Length - lastFourDigits.Length);
												ResponseCardNumber = firstFourDigits + replacement + lastFourDigits;
												objCardOnFileInfo.CardNumber = ResponseCardNumber;
												objCardOnFileInfo.PrimaryAccountNumber = cardNumber;
											}
											if (!string.IsNullOrEmpty(customerRequest.CardExpiryDate))
											{
												objCardOnFileInfo.CardExpiryDate = EncryptManager.Encrypt(customerRequest.CardExpiryDate);
											}

											objCardOnFileInfo.PostalCode = customerRequest.CardZipCode;
											objCardOnFileInfo.UserId = userId;
											objCardOnFileInfo.MobileNumber = customerRequest.MobileNumber;
											objCardOnFileInfo.EmailId = customerRequest.EmailId;
											objCardOnFileInfo.CreatedBY = merchantObj.UserId;
											objCardOnFileInfo.CreatedDate = DateTime.Now;
											objCardOnFileInfo.MerchantId = merchant;
											if (!string.IsNullOrEmpty(terminalId))
											{
												objCardOnFileInfo.TerminalId = terminalId;
											}
											else
											{
												objCardOnFileInfo.TerminalId = null;
											}

											objCardOnFileInfo.FirstName = customerRequest.FirstName;
											objCardOnFileInfo.LastName = customerRequest.LastName;
											objCardOnFileInfo.Address = customerInformation.Address;
											objCardOnFileInfo.City = customerRequest.City;
											objCardOnFileInfo.State = customerRequest.State;
											objCardOnFileInfo.IsActive = true;
											objCardOnFileInfo.ModifiedBy = merchantObj.UserId;
											objCardOnFileInfo.ModifiedDate = DateTime.Now;
											objCardOnFileInfo.CustomerID = customerInformation.customerid;
											objCardOnFileInfo.CardType = MobileAppStaticValue.Credit.ToString();
											objCardOnFileInfo.IsDefaultCard = !customerRequest.IsDefaultCard.HasValue ? false : customerRequest.IsDefaultCard;
											context.CardONFileInfo.Add(objCardOnFileInfo);
											context.SaveChanges();
										}
									}
									// This reports CustomerUpdated even though Tap was never
									// called for this customer.
									response.Status = GenericHandler.GetResourceValue("Success", userLanguage);
									response.Message = GenericHandler.GetResourceValue("CustomerUpdated", userLanguage);
									response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
								}
							}
							else
							{
								// No customer with this id belongs to the owning user.
								response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
								response.Message = GenericHandler.GetResourceValue("CustomerNotUpdated", userLanguage);
								response.StatusCode = MobileAppStaticValue.statusCodeFailed;
								return response;
							}

						}
						else
						{
							// A negative CustomerID is neither a create nor an update.
							response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
							response.Message = GenericHandler.GetResourceValue("CustIdNotFound", userLanguage);
							response.StatusCode = MobileAppStaticValue.statusCodeFailed;
							return response;
						}
						// Always true here, because customerInformation starts as a new entity and
						// is replaced only by a found row, and every failure above has already
						// returned.
						if (customerInformation != null)
						{
							// Nullable flags and ids fall back to false or 0, and dates are turned
							// into strings for the response.
							objCustomer = new Customer
							{
								CustomerID = customerInformation.customerid,
								FirstName = customerInformation.FirstName,
								LastName = customerInformation.LastName,
								EmailId = customerInformation.EmailId,
								MobileNumber = customerInformation.MobileNumber,
								IsActive = customerInformation.IsActive ?? false,
								CreatedBy = customerInformation.CreatedBy ?? 0,
								UserId = customerInformation.UserId ?? 0,
								CreatedDate = Convert.ToString(customerInformation.CreateDate),
								ModifiedBy = customerInformation.ModifiedBy ?? 0,
								ModifiedDate = Convert.ToString(customerInformation.ModifiedDate),
								Address = customerInformation.Address,
								Street = customerInformation.Street,
								Suite = customerInformation.Suite,
								State = customerInformation.State,
								City = customerInformation.City,
								Country = customerInformation.Country,
								CompanyName = customerInformation.CompanyName,
								ZipCode = customerInformation.ZipCode,
								IsCardOnFile = customerInformation.IsCardOnFile ?? false,
								ShippingAddress = customerInformation.ShippingAddress,
								ShippingCity = customerInformation.ShippingCity,
								ShippingState = customerInformation.ShippingState,
								ShippingCountry = customerInformation.ShippingCountry,
								ShippingZipCode = customerInformation.ShippingZipCode,
								ShippingStreet = customerInformation.ShippingStreet,
								ShippingSuite = customerInformation.ShippingSuite,
								WhatsappNumber = customerInformation.WhatsappNumber,
								WhatsappCountryCode =customerInformation.WhatsappCountryCode
							};

							// Also true when no card was saved, in which case the unsaved default
							// card fields are copied.
							if (objCardOnFileInfo != null)
							{
								// The response carries the masked card number only, never the
								// encrypted full number.
								objCustomer.COFId = objCardOnFileInfo.COFId;
								objCustomer.CardNumber = objCardOnFileInfo.CardNumber;
								if (!string.IsNullOrEmpty(objCardOnFileInfo.CardExpiryDate))
								{
									// The expiry date is decrypted back to the form it was sent
									// in.
									objCustomer.CardExpiryDate = EncryptManager.Decrypt(objCardOnFileInfo.CardExpiryDate);
								}

								objCustomer.CardZipCode = objCardOnFileInfo.PostalCode;
							}
							response.ResponseData = objCustomer;
						}
					}
					else
					{
						// Reached when the merchant lookup found a row with an empty MerchantId.
						// userLanguage was never set on this path.
						response.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
						response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
						response.StatusCode = MobileAppStaticValue.statusCodeFailed;
					}
				}
			}
			catch (Exception ex)
			{
				// userLanguage may still be empty if the failure happened before it was read, and
				// the message is CustomerNotAdded even for updates. The exception is logged.
				response.Status = MessageLog.Failed.ToString();
				response.StatusCode = MobileAppStaticValue.statusCodeFailed;
				response.Message = GenericHandler.GetResourceValue("CustomerNotAdded", userLanguage);
				ErrorLogging.LogError(ex);
			}
			// Success paths and the invalid-user path end here. The remaining failures returned
			// earlier.
			return response;
		}
		#endregion
	}
}
