/*
 * Sends requests to the garment server and returns its replies. Each public method posts its
 * argument as JSON to an endpoint named after the method itself, using ExecuteMethod from
 * WebApiCaller, and returns the parsed reply. Renaming a method therefore changes the URL it posts
 * to. Server and transport errors reach callers as ConnectionException, and only UploadImage turns
 * them into false. GetCountries works differently: it fetches a list with GET from a separate
 * address. PhotoHost and the default constructor both read GARMENT_API_URL, so setting it
 * redirects API calls and photo links together.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;
using Page = Xamarin.Forms.Page;

namespace MobileApp.BLL
{
    public class GarmentApi : WebApiCaller
    {
        public GarmentApi(string url) : base(url)
        {
        }

        /// <summary>
        /// The environment variable takes precedence over the built-in address. Its value is used
        /// as given, and each call appends "/Method/", so a trailing slash in it would produce a
        /// double slash in every request URL.
        /// </summary>
        public GarmentApi()
            : base(Environment.GetEnvironmentVariable("GARMENT_API_URL") ?? "https://www.marketplace.example/api/garment")
        {
        }

        /// <summary>
        /// The host a photo's relative path is joined to: the one given, or the root of the server GARMENT_API_URL
        /// names when it is set.
        /// </summary>
        public static string PhotoHost(string host)
        {
            var url = Environment.GetEnvironmentVariable("GARMENT_API_URL");
            // Joining "/" to an absolute URI drops the path and query and keeps scheme, host and
            // port, so an API URL ending in a path such as /api/garment yields only the server
            // root ending in "/". The variable must hold an absolute URI, or the Uri constructor
            // throws UriFormatException.
            return url == null ? host : new Uri(new Uri(url), "/").ToString();
        }

        public Task<LoginResult> Login(LoginModel model)
        {
            // The task from ExecuteMethod is returned without awaiting, and CallerMemberName still
            // records "Login" as the endpoint name.
            return ExecuteMethod<LoginResult>(model);
        }

        public async Task<LoginResult> Register(User user)
        {
            return await ExecuteMethod<LoginResult>(user);
        }

        public Task<User> GetUser(GetModel model)
        {
            return ExecuteMethod<User>(model);
        }
        public Task<bool> ValidatePassword(ValidatePasswordInput model)
        {
            return ExecuteMethod<bool>(model);
        }
        public Task<bool> Update(User model)
        {
            return ExecuteMethod<bool>(model);
        }
        public Task<bool> CanPublish(GetModel model)
        {
            return ExecuteMethod<bool>(model);
        }
        public Task<bool> Publish(GetModel model)
        {
            return ExecuteMethod<bool>(model);
        }
        public Task<AccountStatusOutput> AccountStatus(long id, int type, string version)
        {
            // An anonymous object is serialized with the property names Id, Type and Version,
            // which sets the body shape for this endpoint without a named input type.
            return ExecuteMethod<AccountStatusOutput>(new { Id = id, Type = type, Version = version });
        }
        
        public Task<List<ProductCatagory>> GetProductCatagories()
        {
            // Passing null sends the JSON literal null as the body, because the serializer writes
            // null rather than leaving the body empty.
            return ExecuteMethod<List<ProductCatagory>>(null);
        }
        public Task<List<ProductType>> GetProductTypes(GetModel model)
        {
            return ExecuteMethod<List<ProductType>>(model);
        }
        public Task<SaleRequest> PaySaleRequest(SaleRequest model)
        {

            return ExecuteMethod<SaleRequest>(model);
        }
        public Task<List<ViewItem>> GetMyItems(GetModel model)
        {
            return ExecuteMethod<List<ViewItem>>(model);
        }
        public Task<List<Condition>> GetConditions()
        {
            return ExecuteMethod<List<Condition>>(null);
        }
        
        /// <summary>
        /// Only ConnectionException becomes false. ExecuteMethod and PostAsync wrap both error
        /// statuses and transport failures in that type, so a failed upload reads as false, while
        /// other exceptions, such as a JSON parse error, still propagate.
        /// </summary>
        public async Task<bool> UploadImage(UploadImageInput model)
        {
            try
            {
                return await ExecuteMethod<bool>(model);
            }
            catch (ConnectionException ex)
            {
                return false;
            }
        }
        
        public Task<ViewItem> AddOrUpdateProduct(Product model)
        {
            return ExecuteMethod<ViewItem>(model);
        }

        public Task<List<ClosesCouriers>> ClosestCouriers(ClosestCouriersInput model)
        {
            return ExecuteMethod<List<ClosesCouriers>>(model);
        }
        public Task<List<ViewChart>> SearchItems(SearchItemsInput model)
        {
            return ExecuteMethod<List<ViewChart>>(model);
        }
        public async Task<List<Country>> GetCountries()
        {
            HttpResponseMessage response;
            // This bypasses ExecuteMethod: it makes a GET to its own address from
            // GARMENT_COUNTRIES_URL, with a built-in fallback. The status checks below repeat
            // ExecuteMethod's, minus the 408 case.
            var http = await GetAsync(Environment.GetEnvironmentVariable("GARMENT_COUNTRIES_URL") ?? "https://www.marketplace.example/uploads/countries.json");
            response = http;

            var content = await response.Content.ReadAsStringAsync();
            try
            {


                if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    throw new WebApiException("Internal Server Error");
                }

                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    // A 400 body is parsed as ApiExceptionMessage. When that yields null, as for
                    // an empty body, the raw text becomes the reason.
                    throw new WebApiException(JsonConvert.DeserializeObject<ApiExceptionMessage>(content)
                        ?? new ApiExceptionMessage { Reason = content });
                }
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw new WebApiException(content);
                }

                return JsonConvert.DeserializeObject<List<Country>>(content);
            }
            catch (WebApiException ex)
            {
                // Rewrapping keeps the server's reason as the message, so callers only ever catch
                // ConnectionException from this method.
                throw new ConnectionException(ex, ex.WebError);
            }
        }

        public async Task<CardValidationResult> CardValidate(CardValidationInput model)
        {
            // A five-character expiry gets a leading "0" and becomes six characters, while any
            // other length is sent unchanged. The model is changed in place, so the caller sees
            // the padded value, and a null Expiry throws before any request is made.
            if (model.Expiry.Length == 5)
            {
                model.Expiry = string.Format("0{0}", model.Expiry);
            }
            return await ExecuteMethod<CardValidationResult>(model);
        }

        public async Task<CancelSaleOutput> CancelSale(CancelSaleInput model)
        {
            return await ExecuteMethod<CancelSaleOutput>(model);
        }

        public async Task<GetCourierQuoteResult> GetCourierQuote(GetCourierQuoteInput model)
        {
            return await ExecuteMethod<GetCourierQuoteResult>(model);
        }
        public async Task<List<ViewProductListing>> GetTransactions(GetTransactionsInput model)
        {
            return await ExecuteMethod<List<ViewProductListing>>(model);
        }
        
        public async Task<List<ViewProductListing>> GetTransactionHistory(GetTransactionHistoryInput model)
        {
            return await ExecuteMethod<List<ViewProductListing>>(model);
        }
        public async Task<RecieveCollectionStatusOutput> CollectionStatus(RecieveCollectionStatusInput model)
        {
            return await ExecuteMethod<RecieveCollectionStatusOutput>(model);
        }
        public async Task<ReturnToSender> ReturnToSender(ReturnToSender model)
        {
            return await ExecuteMethod<ReturnToSender>(model);
        }
        
        
        public async Task<CreateCollectionModel> CreateCollection(CreateCollectionModel model)
        {
            return await ExecuteMethod<CreateCollectionModel>(model);
        }
        public async Task<Product> GetProduct(GetModel model)
        {
            return await ExecuteMethod<Product>(model);
        }
        
        public async Task<VersionModel> ValidateVersion(VersionModel model)
        {
            return await ExecuteMethod<VersionModel>(model);
        }
        public async Task<ProductListing> GetListing(GetModel model)
        {
            return await ExecuteMethod<ProductListing>(model);
        }
        public Task<ValidateTaCoutPut> ValidateTaC(GetModel model)
        {
            return ExecuteMethod<ValidateTaCoutPut>(model);
        }
        public Task<string> GetTermsAndConditions()
        {
            // The reply is parsed as JSON into a string, so the server's text is expected to
            // arrive as a quoted JSON string value.
            return ExecuteMethod<string>(null);
        }

        public Task<DeleteProductOutput> DeleteProduct(GetModel model)
        {
            return ExecuteMethod<DeleteProductOutput>(model);
        }
        public Task<bool> ChangePassword(ChangePasswordInput model)
        {
            return ExecuteMethod<bool>(model);
        }
        public Task<bool> LogQuery(LogQueryModel model)
        {
            return ExecuteMethod<bool>(model);
        }
        public Task<UploadPhotoOutput> UploadPhoto(UploadPhotoInput model)
        {
            return ExecuteMethod<UploadPhotoOutput>(model);
        }
        public Task SetNotificationKey(SetNotificationKeyInput model)
        {
            // Uses the untyped ExecuteMethod, which also accepts 204 No Content and reads the body
            // without parsing it.
            return ExecuteMethod(model);
        }

        internal Task<long> UpdateAddress(UserAddres model)
        {
            // Being internal, this is callable only from within this assembly, and the reply is
            // parsed as a long.
            return ExecuteMethod<long>(model);
        }
    }

    /// <summary>
    /// Body for SetNotificationKey, filled in by GlobalAccess.ServerSetNotify. DeviceType receives
    /// the int platform code stored there, widened to long.
    /// </summary>
    public class SetNotificationKeyInput
    {
        public long UserID { get; set; }
        public long DeviceType { get; set; }
        public string RegistrationToken { get; set; }
        public string Version { get; set; }
    }

    public class ChangePasswordInput
    {
        public long UserId { get; set; }

        public string Password { get; set; }
    }

    /// <summary>
    /// DeleteProduct's reply carries its own success flag and error text on top of the HTTP status
    /// handling in ExecuteMethod.
    /// </summary>
    public class DeleteProductOutput
    {
        public bool IsSuccessfull { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class ValidateTaCoutPut
    {

        public bool IsAccepted { get; set; }
    }

}
