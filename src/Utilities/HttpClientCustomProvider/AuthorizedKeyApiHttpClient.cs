/*
 * Wraps one injected HttpClient as a typed client for a back-end web API: each method builds a
 * relative URL, with a query string and sometimes a JSON body, and returns a deserialized model,
 * the raw HttpResponseMessage, or nothing. Most methods follow one shape: send the request, log a
 * non-200 status through Serilog with the response pushed onto the log context, then read the body
 * anyway. All but the payment and credit methods catch AccessTokenNotAvailableException and
 * redirect to sign-in, then return whatever default value they started with. Other exceptions are
 * logged and then rethrown or swallowed, depending on the method, while several payment and credit
 * methods map failures to sentinel values such as "ERROR". Calls share no state beyond the client
 * and the constant Source.
 */
using KeyHubShared.Classes;
using KeyHubShared.Models;
using KeyHubShared.Models.PayTrace;
using Serilog;
using Serilog.Context;
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Web;

namespace CaltaBex.Utilities.HttpClientCustomProvider
{
    /// <summary>
    /// Holds nothing but the client, so repeated calls on one instance do not affect each other.
    /// Every path here is relative, such as "Customer/...", and HttpClient resolves it against its
    /// BaseAddress; a client without a BaseAddress makes each send throw InvalidOperationException,
    /// which the general catches then log.
    /// </summary>
    public class AuthorizedKeyApiHttpClient
    {
        /// <summary>
        /// Public, so callers reach the same configured client, with its base address and handlers,
        /// that every request in this class goes through.
        /// </summary>
        public HttpClient Client { get; }
        /// <summary>
        /// Sent as the source query value by GetWebShoppingCarts only; several item-list methods
        /// instead take source as a parameter from the caller.
        /// </summary>
        public static readonly string Source = "KeyStore";
        /// <summary>
        /// Keeps the supplied client for all later calls; no other setup happens here.
        /// </summary>
        public AuthorizedKeyApiHttpClient(HttpClient httpClient)
        {
            Client = httpClient;
        }

        public async Task<WebLogin> GetWebUserFromEmail(string email)
        {
            WebLogin webLogin = new WebLogin();

            try
            {
                var response = await Client.GetAsync("Customer/GetWebUserFromEmail?email=" + Uri.EscapeDataString(email));
                // A non-200 status is only logged; execution still falls through to parse the
                // body. Whether that succeeds depends on the error body: JSON of the right shape
                // deserializes, anything else throws into the general catch.
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // Pushes the whole response onto Serilog's ambient log context, destructured
                    // into its properties, so the error event below carries status, headers and
                    // similar fields as structured data rather than text.
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Web User from Email by email [{email}]", email);
                }

                // ReadFromJsonAsync uses the web JSON defaults, which match property names
                // case-insensitively. A body consisting of the JSON literal null yields null,
                // replacing the instance created above.
                webLogin = await response.Content.ReadFromJsonAsync<WebLogin>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                // Redirect sends the browser into the sign-in flow. The method then carries on to
                // the return below with the pre-built default value.
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetWebUserFromEmail by email [{Email}]", email);
                // A bare throw keeps the original stack trace, so the caller sees the same
                // exception that was just logged.
                throw;
            }

            return webLogin;
        }

        /// <summary>
        /// Lists the customer records reachable from a web login email. Escaping, logging and
        /// rethrowing work as in GetWebUserFromEmail. After a redirect the caller gets the empty
        /// list created first.
        /// </summary>
        public async Task<List<WebCustomer>> GetCustomersForWebUser(string email)
        {
            List<WebCustomer> customers = new List<WebCustomer>();

            try
            {
                // Same escaping as above: an email with spaces or an ampersand is percent-encoded,
                // so it stays one query value.
                var response = await Client.GetAsync("Customer/GetCustomersForWebUser?email=" + Uri.EscapeDataString(email));
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Customers for Web User by email [{email}]", email);
                }

                customers = await response.Content.ReadFromJsonAsync<List<WebCustomer>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetCustomersForWebUser by email [{Email}]", email);
                throw;
            }

            return customers;
        }

        /// <summary>
        /// Loads the item cache for either specialty or regular customers. The bool is interpolated
        /// through ToString, so the query reads specialtyCustomer=True or specialtyCustomer=False.
        /// Unlike most methods, this one logs on every call, success included, and pushes the
        /// response before checking the status.
        /// </summary>
        public async Task<List<ItemCacheRecord>> GetItemCache(bool specialtyCustomer)
        {
            List<ItemCacheRecord> itemCache = new List<ItemCacheRecord>();

            try
            {
                Log.Information("Calling GetItemCache");
                var response = await Client.GetAsync($"Item/GetItemCache?specialtyCustomer={specialtyCustomer}");
                // Pushed before the status check, so the Response property is attached even to the
                // informational line below on a successful call.
                LogContext.PushProperty("Response", response, true);
                // Headers.ToString() flattens the headers into one text block for the message,
                // separate from the destructured Response property pushed above.
                Log.Information("GetItemCache response: StatusCode={StatusCode}, Headers={Headers}", response.StatusCode, response.Headers.ToString());
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    Log.Error("Problem Calling Get Item Cache");
                }

                // Parsed regardless of status; an error body that is not a JSON array surfaces as
                // an exception in the general catch below, which rethrows it.
                itemCache = await response.Content.ReadFromJsonAsync<List<ItemCacheRecord>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                // Written before Redirect so that the redirect shows in the logs; the empty list
                // created above is then returned.
                Log.Warning("Had To Redirect Do To AccessTokenNotAvailableException");
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetItemCache");
                throw;
            }

            return itemCache;
        }


        /// <summary>
        /// Asks the API whether a single cart line may be bought, sending every request field as a
        /// query parameter. Each field is rendered with its ToString form, and a null field becomes
        /// an empty value after its equals sign, such as CartID=. The request object itself is
        /// logged, destructured, only when an exception occurs.
        /// </summary>
        public async Task<CanPurchaseResponse> CanPurchaseResponse(CanPurchaseRequest request)
        {
            CanPurchaseResponse canPurchaseResponse = new CanPurchaseResponse();

            try
            {
                // A GET with everything in the query; the batch overload below reaches the same
                // route by POST with a JSON body instead.
                var response = await Client.GetAsync($"Customer/CanPurchase?ItemCode={request.ItemCode}&CustomerNo={request.CustomerNo}&CustomerDiv={request.CustomerDiv}&QtyAdding={request.QtyAdding}&Price={request.Price}&Sender={request.Sender}&CartID={request.CartID}&Command={request.Command}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Can Purchase");
                }

                // Replaces the default response object with the parsed one. After a redirect the
                // empty CanPurchaseResponse made at the start is what returns.
                canPurchaseResponse = await response.Content.ReadFromJsonAsync<CanPurchaseResponse>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling CanPurchase by CanPurchaseRequest [{@CanPurchaseRequest}]", request);
                throw;
            }

            return canPurchaseResponse;
        }

        /// <summary>
        /// Batch form of the check above. The whole request list is serialized into one JSON array,
        /// POSTed to Customer/CanPurchase, and the answer is read back as a list. The order and
        /// length of the returned list are whatever the server sends; nothing here pairs results
        /// with requests.
        /// </summary>
        public async Task<List<CanPurchaseResponse>> CanPurchaseResponse(List<CanPurchaseRequest> requests)
        {
            List<CanPurchaseResponse> canPurchaseResponse = new List<CanPurchaseResponse>();

            try
            {
                // JsonSerializer.Serialize with default options keeps C# property casing, so
                // fields go out as ItemCode rather than itemCode. StringContent with UTF-8 and
                // "application/json" sets the Content-Type header that marks the body as JSON.
                HttpContent payload = new StringContent(JsonSerializer.Serialize(requests), Encoding.UTF8, "application/json");

                var response = await Client.PostAsync("Customer/CanPurchase", payload);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Can Purchase with Payload");
                }

                canPurchaseResponse = await response.Content.ReadFromJsonAsync<List<CanPurchaseResponse>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                // The list is destructured into the log event through the @ operator, so each
                // request's fields are recorded for the failed batch.
                Log.Error(exception, "Error calling CanPurchase with Payload by CanPurchaseRequest [{@CanPurchaseRequest}]", requests);
                throw;
            }

            return canPurchaseResponse;
        }

        /// <summary>
        /// Creates a cart for a customer and returns the new cart header id. All inputs travel in
        /// the query string and the POST has no body. After a sign-in redirect the method returns
        /// 0, the initial value, so callers can treat 0 as no cart.
        /// </summary>
        public async Task<int> CreateShoppingCart(string customerNo, int shoppingCartType)
        {
            int cartHeaderID = 0;

            try
            {
                // Passing null as the content sends a POST with an empty body.
                HttpResponseMessage response = await Client.PostAsync($"ShoppingCart/CreateShoppingCart?customerNo={customerNo}&shoppingCartType={shoppingCartType}", null);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Create Cart for Customer [{customerNo}]", customerNo);
                }
                // Read as raw text and then parsed as a JSON number: a body of 42 yields 42. A
                // non-numeric body, such as an HTML error page, throws JsonException, which is
                // logged and rethrown.
                string jsonResult = await response.Content.ReadAsStringAsync();
                cartHeaderID = JsonSerializer.Deserialize<int>(jsonResult);
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling CreateShoppingCart by CustomerNo [{CustomerNo}] and for ShoppingCartType [{ShoppingCartType}]", customerNo, shoppingCartType);
                throw;
            }

            return cartHeaderID;
        }

        /// <summary>
        /// Sets one item's quantity on a cart with a body-less PUT. It returns the raw response, so
        /// the caller decides what a non-200 status means; nothing is deserialized. The result
        /// starts as a new HttpResponseMessage, whose default status is 200 OK, and that is what a
        /// caller receives after a sign-in redirect.
        /// </summary>
        public async Task<HttpResponseMessage> UpdateItemQuantity(int shoppingCartHeaderID, string itemCode, int quantity, int webLoginID, string customerNo, string reason)
        {
            HttpResponseMessage result = new HttpResponseMessage();

            try
            {
                // All six values, reason included, are interpolated into the query, so the call
                // depends only on the URL.
                result = await Client.PutAsync($"ShoppingCart/UpdateItemQuantity?shoppingCartHeaderID={shoppingCartHeaderID}&itemCode={itemCode}&quantity={quantity}&webLoginID={webLoginID}&customerNo={customerNo}&reason={reason}", null);
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", result, true);
                    Log.Error("Problem Calling Update Item [{itemCode}] on Cart [{shoppingCartHeaderID}] for Customer [{customerNo}]", itemCode, shoppingCartHeaderID, customerNo);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling UpdateItemQuantity for ShoppingCartHeaderID [{ShoppingCartHeaderID}] And ItemCode [{ItemCode}] for Quantity [{Quantity}]", shoppingCartHeaderID, itemCode, quantity);
                throw;
            }

            return result;
        }
        /// <summary>
        /// Bulk form of UpdateItemQuantity. The list of add or update entries goes as the JSON body
        /// to the UpdateItemQuantities route by POST, while login id, customer and reason stay in
        /// the query. As with the single form, the raw response is returned and exceptions are
        /// rethrown.
        /// </summary>
        public async Task<HttpResponseMessage> UpdateItemQuantity(List<WebCartAddUpdateItem> webCartItemListToManage, int webLoginID, string customerNo, string reason)
        {
            HttpResponseMessage result = new HttpResponseMessage();

            try
            {
                // Serialized with default options, so property names keep their C# casing in the
                // body.
                HttpContent payload = new StringContent(JsonSerializer.Serialize(webCartItemListToManage), Encoding.UTF8, "application/json");

                result = await Client.PostAsync($"ShoppingCart/UpdateItemQuantities?webLoginID={webLoginID}&customerNo={customerNo}&reason={reason}", payload);
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", result, true);
                    Log.Error("Error During UpdateItemQuantities for Customer {customerNo}", customerNo);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Calling UpdateItemQuantities for Customer {customerNo}", customerNo);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Adds a quantity of one item to an existing cart with a body-less PUT. Return value and
        /// error handling match the single UpdateItemQuantity, but no reason is sent.
        /// </summary>
        public async Task<HttpResponseMessage> AddItemToCart(int shoppingCartHeaderID, string itemCode, int quantity, int webLoginID, string customerNo)
        {
            HttpResponseMessage result = new HttpResponseMessage();

            try
            {
                result = await Client.PutAsync($"ShoppingCart/AddItemToCart?shoppingCartHeaderID={shoppingCartHeaderID}&itemCode={itemCode}&quantity={quantity}&webLoginID={webLoginID}&customerNo={customerNo}", null);
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", result, true);
                    Log.Error("Problem Calling Add Item [{itemCode}] to Cart [{shoppingCartHeaderID}] for Customer [{customerNo}]", itemCode, shoppingCartHeaderID, customerNo);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling AddItemToCart for ShoppingCartHeaderID [{ShoppingCartHeaderID}] And ItemCode [{ItemCode}] for Quantity [{Quantity}]", shoppingCartHeaderID, itemCode, quantity);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Removes one item line from a cart, identified by cart header id and item code, with a
        /// reason in the query. Returns the raw response and rethrows failures other than a sign-in
        /// redirect.
        /// </summary>
        public async Task<HttpResponseMessage> RemoveItemFromCart(int shoppingCartHeaderID, string itemCode, int webLoginID, string customerNo, string reason)
        {
            HttpResponseMessage result = new HttpResponseMessage();

            try
            {
                // DeleteAsync sends no body, so every identifier has to be in the query string.
                result = await Client.DeleteAsync($"ShoppingCart/RemoveItemFromCart?shoppingCartHeaderID={shoppingCartHeaderID}&itemCode={itemCode}&webLoginID={webLoginID}&customerNo={customerNo}&reason={reason}");
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", result, true);
                    Log.Error("Problem Calling Remove Item [{itemCode}] from Cart [{shoppingCartHeaderID}] for Customer [{customerNo}]", itemCode, shoppingCartHeaderID, customerNo);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling RemoveItemFromCart for ShoppingCartHeaderID [{ShoppingCartHeaderID}] And ItemCode [{ItemCode}]", shoppingCartHeaderID, itemCode);
                throw;
            }

            return result;
        }
        /// <summary>
        /// Bulk removal. The dictionary is sent as a JSON object with one property per key: an
        /// entry with key "X1" and value 2 becomes {"X1":2}. The keys cannot repeat, because the
        /// dictionary does not allow duplicates. Login id, customer and reason ride in the query.
        /// </summary>
        public async Task<HttpResponseMessage> RemoveItemFromCart(Dictionary<string, int> itemList, int webLoginID, string customerNo, string reason)
        {
            HttpResponseMessage result = new HttpResponseMessage();

            try
            {
                HttpContent payload = new StringContent(JsonSerializer.Serialize(itemList), Encoding.UTF8, "application/json");
                // Goes to the RemoveItemsFromCart route by POST, a different route and verb from
                // the single-item DELETE above.
                result = await Client.PostAsync($"ShoppingCart/RemoveItemsFromCart?webLoginID={webLoginID}&customerNo={customerNo}&reason={reason}", payload);
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", result, true);
                    Log.Error("Error During RemoveItemsFromCart for Customer {customerNo}", customerNo);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Calling RemoveItemsFromCart for Customer {customerNo}", customerNo);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Empties one cart with a DELETE that carries only identifiers in its query. Returns the
        /// raw response and rethrows other failures after logging them.
        /// </summary>
        public async Task<HttpResponseMessage> ClearCartOfAllItems(int shoppingCartHeaderID, int webLoginID, string customerNo)
        {
            HttpResponseMessage result = new HttpResponseMessage();

            try
            {
                result = await Client.DeleteAsync($"ShoppingCart/ClearCartOfAllItems?shoppingCartHeaderID={shoppingCartHeaderID}&webLoginID={webLoginID}&customerNo={customerNo}");
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", result, true);
                    Log.Error("Problem Calling Clear All Cart Items for Cart [{shoppingCartHeaderID}] and Customer [{customerNo}]", shoppingCartHeaderID, customerNo);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling ClearCartOfAllItems for ShoppingCartHeaderID [{ShoppingCartHeaderID}]", shoppingCartHeaderID);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Fetches the customer's carts for the given price file and related filters. The
        /// udf_Sales_Div argument goes out under the name salesDivision, and source is always the
        /// class constant Source rather than a parameter. After a redirect the caller gets an empty
        /// list.
        /// </summary>
        public async Task<List<WebShoppingCart>> GetWebShoppingCarts(string customerNo, string priceFile, string allocationGroup, string salesPersonNo,
            string chain, string udf_Sales_Div, bool specialtyCustomer)
        {
            List<WebShoppingCart> result = new List<WebShoppingCart>();

            try
            {
                // The bool is rendered as True or False, and any null string argument becomes an
                // empty value, such as chain=.
                var response = await Client.GetAsync($"ShoppingCart/GetWebShoppingCarts?customerNo={customerNo}&priceFile={priceFile}&source={Source}&allocationGroup={allocationGroup}&salesPersonNo={salesPersonNo}&chain={chain}&salesDivision={udf_Sales_Div}&specialtyCustomer={specialtyCustomer}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Web Shopping Carts for Customer [{customerNo}]", customerNo);
                }

                result = await response.Content.ReadFromJsonAsync<List<WebShoppingCart>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetWebShoppingCarts for CustomerNo [{CustomerNo}]", customerNo);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Submits a cart for processing with a body-less PUT. The web login id is sent under the
        /// name submittedByUserID. Returns the raw response and rethrows failures other than a
        /// sign-in redirect.
        /// </summary>
        public async Task<HttpResponseMessage> SubmitCart(int shoppingCartHeaderID, int webLoginID, int shoppingCartType, string customerNo)
        {
            HttpResponseMessage result = new HttpResponseMessage();

            try
            {
                // Attaches the cart header id, under the name WebOrderNo, to the ambient log
                // context before anything is logged. The debug line and any error below therefore
                // carry it.
                LogContext.PushProperty("WebOrderNo", shoppingCartHeaderID, true);
                // Interpolated into the message text itself, so the customer number appears in the
                // rendered text rather than as a separate structured property.
                Log.Debug($"Customer [{customerNo}] Submitting Cart");
                result = await Client.PutAsync($"ShoppingCart/SubmitCart?shoppingCartHeaderID={shoppingCartHeaderID}&submittedByUserID={webLoginID}&shoppingCartType={shoppingCartType}&customerNo={customerNo}", null);
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", result, true);
                    Log.Error("Problem Calling Submit Cart [{shoppingCartHeaderID}] for Customer [{customerNo}]", shoppingCartHeaderID, customerNo);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling SubmitCart for ShoppingCartHeaderID [{ShoppingCartHeaderID}], WebLoginID [{WebLoginID}] and ShoppingCartType [{ShoppingCartType}]", shoppingCartHeaderID, webLoginID, shoppingCartType);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Searches the catalog. Only searchTerm and category are escaped, and each is
        /// null-coalesced to "" first because EscapeDataString throws on null. A term such as "nuts
        /// &amp; bolts" becomes "nuts%20%26%20bolts", so its ampersand cannot start a new
        /// parameter. Several arguments are renamed on the wire: priceLevel goes as priceFile,
        /// salesPersonNo as salesPerson and udf_Sales_Div as salesDivision.
        /// </summary>
        public async Task<List<WebItem>> GetWebCatalog(string searchTerm, string exactItemCode, string customerNo, string priceLevel, string allocationGroup, string salesPersonNo,
            string udf_Sales_Div, string chain, string category, bool specialtyCustomer)
        {
            List<WebItem> result = new List<WebItem>();

            try
            {
                // A null exactItemCode or other unescaped string is interpolated as an empty
                // value.
                var response = await Client.GetAsync($"Item/GetWebCatalog?searchTerm={Uri.EscapeDataString(searchTerm ?? "")}&exactItemCode={exactItemCode}&" +
                    $"customerNo={customerNo}&priceFile={priceLevel}&allocationGroup={allocationGroup}&salesPerson={salesPersonNo}&" +
                    $"salesDivision={udf_Sales_Div}&chain={chain}&category={Uri.EscapeDataString(category ?? "")}&specialtyCustomer={specialtyCustomer}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Web Catalog for Customer [{customerNo}]", customerNo);
                }

                result = await response.Content.ReadFromJsonAsync<List<WebItem>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetWebCatalog");
                throw;
            }

            return result;
        }

        /// <summary>
        /// Looks up one item code for a customer and price file, but reads the body as a list.
        /// Callers get the API's array as it arrives, whether empty or with several entries.
        /// </summary>
        public async Task<List<WebItem>> GetBasicWebItem(string customerNo, string priceFile, string itemCode, bool specialtyCustomer)
        {
            List<WebItem> result = new List<WebItem>();

            try
            {
                var response = await Client.GetAsync($"Item/GetBasicWebItem?customerNo={customerNo}&" +
                    $"priceFile={priceFile}&itemCode={itemCode}&specialtyCustomer={specialtyCustomer}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Basic Web Item [{itemCode}] for Customer [{customerNo}]", itemCode, customerNo);
                }

                result = await response.Content.ReadFromJsonAsync<List<WebItem>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetBasicWebItem");
                throw;
            }

            return result;
        }

        /// <summary>
        /// Unlike the catalog calls, the general catch here logs without rethrowing. Any failure,
        /// including a body that is not JSON, leaves the empty list created up front as the result.
        /// Here the sales division travels under its own name, udf_Sales_Div.
        /// </summary>
        public async Task<List<WebItem>> GetVendorOfTheMonthItems(string customerNo, string priceFile, string source, string allocationGroup, string salesPersonNo,
            string chain, string udf_Sales_Div, bool specialtyCustomer)
        {
            List<WebItem> result = new List<WebItem>();

            try
            {
                // Uses the same parameter names as GetFrequentlyPurchased, but they differ from
                // GetWebCatalog's, so changing one route's names does not change the others.
                var response = await Client.GetAsync($"Item/GetVendorOfTheMonthItems?customerNo={customerNo}&priceFile={priceFile}&" +
                    $"source={source}&allocationGroup={allocationGroup}&salesPersonNo={salesPersonNo}&chain={chain}&" +
                    $"udf_Sales_Div={udf_Sales_Div}&specialtyCustomer={specialtyCustomer}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Vendor of the Month for Customer [{customerNo}]", customerNo);
                }

                result = await response.Content.ReadFromJsonAsync<List<WebItem>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetVendorOfTheMonthItems");
            }

            return result;
        }

        /// <summary>
        /// Uses the same query shape and the same log-and-return-empty handling as
        /// GetVendorOfTheMonthItems, against the frequently purchased route.
        /// </summary>
        public async Task<List<WebItem>> GetFrequentlyPurchased(string customerNo, string priceFile, string source, string allocationGroup, string salesPersonNo,
            string chain, string udf_Sales_Div, bool specialtyCustomer)
        {
            List<WebItem> result = new List<WebItem>();

            try
            {
                var response = await Client.GetAsync($"Item/GetFrequentlyPurchased?customerNo={customerNo}&priceFile={priceFile}&" +
                    $"source={source}&allocationGroup={allocationGroup}&salesPersonNo={salesPersonNo}&chain={chain}&" +
                    $"udf_Sales_Div={udf_Sales_Div}&specialtyCustomer={specialtyCustomer}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Frequently Purchased for Customer [{customerNo}]", customerNo);
                }

                result = await response.Content.ReadFromJsonAsync<List<WebItem>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetFrequentlyPurchased");
            }

            return result;
        }

        /// <summary>
        /// Takes no source argument, and sends priceLevel and salesDivision under those names, so
        /// its query differs from the vendor and frequently purchased calls. Failures are logged
        /// and the empty list is returned.
        /// </summary>
        public async Task<List<WebItem>> GetFeaturedProducts(string customerNo, string priceLevel, string allocationGroup, string salesPersonNo,
            string chain, string salesDivision, bool specialtyCustomer)
        {
            List<WebItem> result = new List<WebItem>();

            try
            {
                var response = await Client.GetAsync($"Item/GetFeaturedProducts?customerNo={customerNo}&priceLevel={priceLevel}&" +
                    $"allocationGroup={allocationGroup}&salesPersonNo={salesPersonNo}&chain={chain}&salesDivision={salesDivision}&" +
                    $"specialtyCustomer={specialtyCustomer}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Featured Products for Customer [{customerNo}]", customerNo);
                }

                result = await response.Content.ReadFromJsonAsync<List<WebItem>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetFeaturedProducts");
            }

            return result;
        }

        /// <summary>
        /// Uses the parameter naming of GetFeaturedProducts plus a source value, against the
        /// favorites route. Failures yield the empty list.
        /// </summary>
        public async Task<List<WebItem>> GetFavoriteStoreItems(string customerNo, string priceLevel, string source, string allocationGroup, string salesPersonNo,
           string chain, string salesDivision, bool specialtyCustomer)
        {
            List<WebItem> result = new List<WebItem>();

            try
            {
                var response = await Client.GetAsync($"Item/GetFavoriteStoreItems?customerNo={customerNo}&source={source}&priceLevel={priceLevel}&" +
                    $"allocationGroup={allocationGroup}&salesPersonNo={salesPersonNo}&chain={chain}&salesDivision={salesDivision}&" +
                    $"specialtyCustomer={specialtyCustomer}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Favorite Store Items for Customer [{customerNo}]", customerNo);
                }

                result = await response.Content.ReadFromJsonAsync<List<WebItem>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetFavoriteStoreItems");
            }

            return result;
        }

        /// <summary>
        /// The itemCodes argument is one string placed in the query unchanged, so the caller must
        /// already have it in whatever form the API parses. This method calls the
        /// GetKeyStoreSuggestedItems route, and failures are logged and produce an empty list.
        /// </summary>
        public async Task<List<WebItem>> GetSuggestedItems(string customerNo, string priceFile, string source, string allocationGroup, string salesPersonNo,
            string chain, string udf_Sales_Div, string itemCodes, bool specialtyCustomer)
        {
            List<WebItem> result = new List<WebItem>();

            try
            {
                var response = await Client.GetAsync($"Item/GetKeyStoreSuggestedItems?customerNo={customerNo}&priceFile={priceFile}&" +
                    $"source={source}&allocationGroup={allocationGroup}&salesPersonNo={salesPersonNo}&chain={chain}&" +
                    $"udf_Sales_Div={udf_Sales_Div}&itemCodes={itemCodes}&specialtyCustomer={specialtyCustomer}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Suggested Items for Customer [{customerNo}]", customerNo);
                }

                result = await response.Content.ReadFromJsonAsync<List<WebItem>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetSuggestedItems");
            }

            return result;
        }

        /// <summary>
        /// Records through a GET that a suggested item was added, with quantity and price in the
        /// query. It returns nothing and only logs failures, so a tracking problem does not reach
        /// the caller as an exception.
        /// </summary>
        public async Task TrackSuggestedProductAdded(string customerNo, string itemCode, int quantityAdding, decimal price)
        {
            try
            {
                // The decimal keeps its scale when rendered: 12.50m is sent as 12.50 in a culture
                // whose decimal separator is a period.
                var response = await Client.GetAsync($"Item/TrackSuggestedProductAdded?customerNo={customerNo}&itemCode={itemCode}&quantityAdding={quantityAdding}&price={price}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Track Suggested Product Added for Customer [{customerNo}] and ItemCode [{itemCode}]", customerNo, itemCode);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling AddSuggestedItemLog");
            }
        }

        /// <summary>
        /// Featured-product version of the suggested-item tracker, identical apart from the route:
        /// a GET with the same query and log-only failure handling.
        /// </summary>
        public async Task TrackFeaturedProductAdded(string customerNo, string itemCode, int quantityAdding, decimal price)
        {
            try
            {
                var response = await Client.GetAsync($"Item/TrackFeaturedProductAdded?customerNo={customerNo}&itemCode={itemCode}&quantityAdding={quantityAdding}&price={price}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Track Featured Product Added for Customer [{customerNo}] and ItemCode [{itemCode}]", customerNo, itemCode);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling AddFeaturedItemLog");
            }
        }

        /// <summary>
        /// Updates the last-login value for the given id by a body-less POST. The id sits in the
        /// path rather than the query, so id 7 gives Customer/7/UpdateWebCustomerLastLogin/.
        /// Failures are logged only.
        /// </summary>
        public async Task UpdateWebCustomerLastLogin(int webLoginCustomerId)
        {
            try
            {
                var response = await Client.PostAsync($"Customer/{webLoginCustomerId}/UpdateWebCustomerLastLogin/", null);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Update Web Customer Last Login for CustomerNo [{webLoginCustomerId}]", webLoginCustomerId);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling UpdateWebCustomerLastLogin for WebLoginCustomerId [{WebLoginCustomerId}]", webLoginCustomerId);
            }
        }

        /// <summary>
        /// Same path-style, body-less POST as UpdateWebCustomerLastLogin, here to the last-seen
        /// route: id 7 gives Customer/7/UpdateWebLoginLastSeen/. Failures are logged only.
        /// </summary>
        public async Task UpdateWebLoginLastSeen(int webLoginId)
        {
            try
            {
                var response = await Client.PostAsync($"Customer/{webLoginId}/UpdateWebLoginLastSeen/", null);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Update Web Login Last Seen for WebLoginId [{webLoginId}]", webLoginId);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling UpdateWebLoginLastSeen for WebLoginId [{webLoginId}]", webLoginId);
            }
        }

        /// <summary>
        /// Calls the GenerateMultiFactorCode route by GET for the escaped email and returns
        /// nothing. A non-200 status is only logged, so the caller learns of a failure only when an
        /// exception is rethrown.
        /// </summary>
        public async Task GenerateMultiFactorCode(string email)
        {
            try
            {
                var response = await Client.GetAsync($"MultiFactorAuth/GenerateMultiFactorCode?email=" + Uri.EscapeDataString(email));
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Generate Multi Factor Code for email [{email}]", email);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GenerateMultiFactorCode for Email [{Email}]", email);
                throw;
            }
        }

        /// <summary>
        /// Checks a stored hash for the email and returns the API's MultiFactorAuthResponse. Only
        /// the email is escaped; the hash is appended unchanged. After a redirect the caller gets
        /// the empty response object created first.
        /// </summary>
        public async Task<MultiFactorAuthResponse> ValidateStoredAuthHash(string email, string authHash)
        {
            var result = new MultiFactorAuthResponse();

            try
            {
                // Plain concatenation, so a null authHash adds nothing after "&authHash=" and the
                // parameter reaches the API empty.
                var response = await Client.GetAsync($"MultiFactorAuth/ValidateStoredAuthHash?email=" + Uri.EscapeDataString(email) + "&authHash=" + authHash);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Validate Multi Factor Auth Hash for Email [{email}]", email);
                }

                result = await response.Content.ReadFromJsonAsync<MultiFactorAuthResponse>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling ValidateStoredAuthHash for Email [{Email}]", email);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Validates a code entered for the email; it mirrors ValidateStoredAuthHash, with the code
        /// appended unchanged in place of the hash, and rethrows failures.
        /// </summary>
        public async Task<MultiFactorAuthResponse> ValidateMultiFactorCode(string email, string code)
        {
            var result = new MultiFactorAuthResponse();

            try
            {
                var response = await Client.GetAsync($"MultiFactorAuth/ValidateMultiFactorCode?email=" + Uri.EscapeDataString(email) + "&code=" + code);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Validate Multi Factor Code for Email [{email}]", email);
                }

                result = await response.Content.ReadFromJsonAsync<MultiFactorAuthResponse>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling ValidateMultiFactorCode for Email [{Email}]", email);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Lists invoice headers for a customer, filtered by invoice number, date range and ndc.
        /// Nullable dates interpolate as empty when null, so an open range sends
        /// startDate=&amp;endDate=. Set dates are rendered by DateTime.ToString under the current
        /// culture. The priceLevel argument is sent as priceFile.
        /// </summary>
        public async Task<List<Invoice>> GetInvoiceHeaderHistory(string customerNo, string invoiceNo, DateTime? startDate, DateTime? endDate, string ndc, string priceLevel)
        {
            var result = new List<Invoice>();

            try
            {
                var response = await Client.GetAsync($"Invoice/GetInvoiceHeaderHistory?customerNo={customerNo}&invoiceNo={invoiceNo}&startDate={startDate}&endDate={endDate}&ndc={ndc}&priceFile={priceLevel}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Invoice Header History for Customer [{customerNo}] and InvoiceNo [{invoiceNo}]", customerNo, invoiceNo);
                }

                result = await response.Content.ReadFromJsonAsync<List<Invoice>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetInvoiceHeaderHistory");
                throw;
            }

            return result;
        }

        /// <summary>
        /// Fetches one invoice in detail by customer and invoice number and returns a single
        /// Invoice. After a sign-in redirect the result is the empty Invoice made up front.
        /// </summary>
        public async Task<Invoice> GetInvoiceBodyHistory(string customerNo, string invoiceNo, string priceLevel)
        {
            var result = new Invoice();

            try
            {
                var response = await Client.GetAsync($"Invoice/GetInvoiceBodyHistory?customerNo={customerNo}&invoiceNo={invoiceNo}&priceFile={priceLevel}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Invoice Body History for Customer [{customerNo}] and InvoiceNo [{invoiceNo}]", customerNo, invoiceNo);
                }

                result = await response.Content.ReadFromJsonAsync<Invoice>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetInvoiceBodyHistory");
                throw;
            }

            return result;
        }

        /// <summary>
        /// Takes the same inputs and builds the same query as GetInvoiceHeaderHistory, against the
        /// GetInvoiceHistory route, and rethrows failures.
        /// </summary>
        public async Task<List<Invoice>> GetInvoiceHistory(string customerNo, string invoiceNo, DateTime? startDate, DateTime? endDate, string ndc, string priceLevel)
        {
            var result = new List<Invoice>();

            try
            {
                var response = await Client.GetAsync($"Invoice/GetInvoiceHistory?customerNo={customerNo}&invoiceNo={invoiceNo}&startDate={startDate}&endDate={endDate}&ndc={ndc}&priceFile={priceLevel}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Invoice History for Customer [{customerNo}] and InvoiceNo [{invoiceNo}]", customerNo, invoiceNo);
                }

                result = await response.Content.ReadFromJsonAsync<List<Invoice>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetInvoiceHistory");
                throw;
            }

            return result;
        }

        /// <summary>
        /// Downloads an invoice document. ReadFromJsonAsync&lt;byte[]&gt; expects a JSON string
        /// holding Base64: a body of "AQID", in quotes, yields the bytes 1, 2, 3. Raw binary
        /// content would not parse.
        /// </summary>
        public async Task<byte[]> GetInvoiceFile(string invoiceNo, string customerNo)
        {
            var result = new byte[] { };

            try
            {
                var response = await Client.GetAsync("Invoice/GetInvoiceFile?invoiceNo=" + invoiceNo + "&customerNo=" + customerNo);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Invoice File for Customer [{customerNo}] - Invoice: {invoiceNo}", customerNo, invoiceNo);
                    // Returns the empty array at once on a non-200 status, so callers can test for
                    // length zero instead of meeting a parse error. The T3 methods below do not
                    // return early.
                    return result;
                }

                result = await response.Content.ReadFromJsonAsync<byte[]>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetInvoiceFile for InvoiceNo [{InvoiceNo}] and CustomerNo [{CustomerNo}]", invoiceNo, customerNo);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Uses the same Base64 decoding as GetInvoiceFile, but a non-200 status still falls
        /// through to parsing. An error body then reaches the general catch and is rethrown, unless
        /// it happens to be a JSON string.
        /// </summary>
        public async Task<byte[]> GetT3File(string invoiceNo, string customerNo)
        {
            var result = new byte[] { };

            try
            {
                var response = await Client.GetAsync("Invoice/GetT3File?invoiceNo=" + invoiceNo + "&customerNo=" + customerNo);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get T3 File for Customer [{customerNo}]", customerNo);
                }

                result = await response.Content.ReadFromJsonAsync<byte[]>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetT3File for InvoiceNo [{InvoiceNo}] and CustomerNo [{CustomerNo}]", invoiceNo, customerNo);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Takes several invoice numbers as one string, passed unchanged as invoiceNos. Otherwise
        /// it behaves like GetT3File, including parsing after a non-200 status.
        /// </summary>
        public async Task<byte[]> GetT3ExcelFile(string invoiceNos, string customerNo)
        {
            var result = new byte[] { };

            try
            {
                var response = await Client.GetAsync("Invoice/GetT3ExcelFile?invoiceNos=" + invoiceNos + "&customerNo=" + customerNo);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get T3 Invoice File for Customer [{customerNo}]", customerNo);
                }

                result = await response.Content.ReadFromJsonAsync<byte[]>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error calling GetT3ExcelFile for InvoiceNo [{InvoiceNos}] and CustomerNo [{CustomerNo}]", invoiceNos, customerNo);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Sends the PO and note for a cart as a JSON body with PutAsJsonAsync. That method uses
        /// the web defaults, so the properties are camel-cased and go out as po and note. Failures
        /// are logged without rethrowing.
        /// </summary>
        public async Task<HttpResponseMessage> UpdateCartPOAndNote(int shoppingCartHeaderID, string po, string note)
        {
            // Starts as 503 Service Unavailable, so after a redirect or a swallowed exception the
            // caller sees a non-success status rather than a default 200.
            HttpResponseMessage result = new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            try
            {
                POAndNoteUpdate request = new POAndNoteUpdate() { PO = po, Note = note };
                result = await Client.PutAsJsonAsync($"ShoppingCart/UpdatePOAndNote?shoppingCartHeaderID={shoppingCartHeaderID}", request);
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // Pushed with destructuring off, so Serilog records the response through its
                    // ToString text instead of as structured properties.
                    LogContext.PushProperty("Response", result, false);
                    Log.Error("Problem Calling Update Cart PO and Note for Cart [{shoppingCartHeaderID}]", shoppingCartHeaderID);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Updating Cart PO And Note");
            }

            return result;
        }

        /// <summary>
        /// Deletes a favorite identified by the customer number and item code of the passed item. A
        /// null item throws inside the try and is logged, leaving the 503 placeholder as the
        /// result.
        /// </summary>
        public async Task<HttpResponseMessage> RemoveFavoriteStoreItem(FavoriteStoreItem favoritedItem)
        {
            HttpResponseMessage result = new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            try
            {
                result = await Client.DeleteAsync("FavoriteStoreItem/Delete" + "?customerNo=" + favoritedItem.CustomerNo
                    + "&itemCode=" + favoritedItem.ItemCode);
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", result, true);
                    // The {favoritedItem} placeholder has no @, so the item is logged through its
                    // ToString rather than destructured.
                    Log.Error("Problem Calling Remove Favorite Store Item [{favoritedItem}]", favoritedItem);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Removing Favorite Item");
            }

            return result;
        }

        /// <summary>
        /// Adds a favorite by a body-less POST with customer number and item code in the query.
        /// Returns the response, or the 503 placeholder after a redirect or a logged exception.
        /// </summary>
        public async Task<HttpResponseMessage> AddFavoriteStoreItem(FavoriteStoreItem favoritedItem)
        {
            HttpResponseMessage result = new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            try
            {
                result = await Client.PostAsync("FavoriteStoreItem/Add" + "?customerNo=" + favoritedItem.CustomerNo
                    + "&itemCode=" + favoritedItem.ItemCode, null);
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", result, true);
                    // Also pushes the request item, destructured, so the error event shows which
                    // favorite was attempted alongside the response.
                    LogContext.PushProperty("Request", favoritedItem, true);
                    Log.Error("Problem Calling Add Favorite Store Item [{favoritedItem}]", favoritedItem);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Adding Favorite Item");
            }
            return result;
        }

        /// <summary>
        /// Both keys are path segments: customer C1 and login 5 give
        /// StockNotifier/ByCustomerNo/C1/ByWebLoginId/5. Failures are logged and the empty list is
        /// returned.
        /// </summary>
        public async Task<List<StockNotifier>> GetStockNotifiersByCustomerNoAndWebLoginId(string customerNo, int webLoginId)
        {
            List<StockNotifier> result = new List<StockNotifier>();
            try
            {
                var response = await Client.GetAsync($"StockNotifier/ByCustomerNo/{customerNo}/ByWebLoginId/{webLoginId}");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Stock Notifications by Customer [{customerNo}] and WebLoginId [{webLoginId}]", customerNo, webLoginId);
                }

                result = await response.Content.ReadFromJsonAsync<List<StockNotifier>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Getting Stock Notifications for Customer [{CustomerNo}]", customerNo);
            }

            return result;
        }
        /// <summary>
        /// Requests by customer number alone; webLoginId appears only in the error log text, so the
        /// results are not narrowed to one login by this call.
        /// </summary>
        public async Task<List<StockNotifier>> GetStockNotificationsByCustomerNoAndWebLoginId(string customerNo, int webLoginId)
        {
            List<StockNotifier> result = new List<StockNotifier>();
            try
            {
                var response = await Client.GetAsync("StockNotifier/ByCustomerNo/" + customerNo);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Stock Notifications by Customer [{customerNo}] and WebLoginId [{webLoginId}]", customerNo, webLoginId);
                }

                result = await response.Content.ReadFromJsonAsync<List<StockNotifier>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Getting Stock Notifications for Customer [{CustomerNo}]", customerNo);
            }

            return result;
        }

        /// <summary>
        /// Posts the whole list as one JSON array through PostAsJsonAsync, which writes camel-cased
        /// names. The return inside the try hands back the real response. The return after the
        /// catches runs only after a redirect or a logged exception and yields the 503 placeholder.
        /// </summary>
        public async Task<HttpResponseMessage> CreateStockNotifier(List<StockNotifier> stockNotifiers)
        {
            HttpResponseMessage response = new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            try
            {
                response = await Client.PostAsJsonAsync("StockNotifier/KeyStoreCreateStockNotifier", stockNotifiers);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    LogContext.PushProperty("Request", stockNotifiers, false);
                    Log.Error("Problem Calling Create Stock notifier");
                }

                return response;
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Creating Stock Notifier");
            }

            return response;
        }

        /// <summary>
        /// Removes a notification by POSTing to the mark-as-deleted route with the id in the path:
        /// id 12 gives StockNotifier/12/KeyStoreMarkStockNotifierAsDeleted. Returns the response,
        /// or the 503 placeholder after a redirect or a logged error.
        /// </summary>
        public async Task<HttpResponseMessage> RemoveStockNotification(int id)
        {

            HttpResponseMessage response = new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            try
            {

                response = await Client.PostAsync($"StockNotifier/{id}/KeyStoreMarkStockNotifierAsDeleted", null);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Remove Stock Notification by StockNotificationId [{id}]", id);
                }

                return response;
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Creating Stock Notifier");
            }

            return response;
        }

        /// <summary>
        /// Returns the parsed list directly from inside the try. Only a redirect or a swallowed
        /// exception reaches the fresh empty list at the end, so a failed call yields an empty list
        /// rather than an exception.
        /// </summary>
        public async Task<List<string>> GetWebLoginEmailsByCustomerNo(string customerNo)
        {
            try
            {
                var response = await Client.GetAsync("Customer/" + customerNo + "/WebLogin/Emails");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {

                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Web Login Emails for Customer [{customerNo}]", customerNo);
                }

                return await response.Content.ReadFromJsonAsync<List<string>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Creating Stock Notifier");
            }

            return new List<string>();
        }

        /// <summary>
        /// Posts the full cart as JSON, with the promo code and the updateCart flag in the query;
        /// the flag is rendered as True or False. The raw response is returned for the caller to
        /// read, or the 503 placeholder after a redirect or a logged exception.
        /// </summary>
        public async Task<HttpResponseMessage> ValidateWebPromo(string promoCode, bool updateCart, WebShoppingCart webCart)
        {
            HttpResponseMessage response = new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);

            try
            {
                response = await Client.PostAsJsonAsync($"ShoppingCart/ValidateWebPromo?promoCode={promoCode}&updateCart={updateCart}", webCart);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Validate Web Promo for PromoCode [{promoCode}] and ShoppingCartHeaderID [{shoppingCartHeaderID}]", promoCode, webCart.ShoppingCartHeaderID);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Validating Web Promo");
            }

            return response;
        }

        /// <summary>
        /// Fetches open invoices for a customer. The parsed list is returned straight from the try,
        /// and a new empty list is the fallback after a redirect or a logged failure.
        /// </summary>
        public async Task<List<Invoice>> GetOpenInvoices(string customerNo)
        {
            try
            {
                var response = await Client.GetAsync("Invoice/GetOpenInvoices?customerNo=" + customerNo);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {

                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Open Invoices for Customer [{customerNo}]", customerNo);
                }

                return await response.Content.ReadFromJsonAsync<List<Invoice>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Getting Open Invoices");
            }

            return new List<Invoice>();
        }

        /// <summary>
        /// Fetches open sales orders for a customer and price file from the
        /// GetOpenOrdersForCustomerForKeyStore route. The parsed list is returned directly, and an
        /// empty list after a redirect or a logged failure.
        /// </summary>
        public async Task<List<SalesOrder>> GetOpenSalesOrders(string customerNo, string priceFile)
        {
            try
            {
                var response = await Client.GetAsync("Customer/GetOpenOrdersForCustomerForKeyStore?customerNo=" + customerNo + "&priceFile=" + priceFile);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {

                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Open Sales Orders for Customer [{customerNo}]", customerNo);
                }

                return await response.Content.ReadFromJsonAsync<List<SalesOrder>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Getting Open Invoices");
            }

            return new List<SalesOrder>();
        }

        /// <summary>
        /// Requests a payment token: the selected invoice numbers form the JSON body, and amount,
        /// customer, email and company name go in the query. Email and name are escaped, so spaces,
        /// &amp; or @ stay inside their values. The double amount is rendered with ToString: 150.25
        /// becomes amount=150.25 in a culture using a period. Returns null after a redirect or a
        /// logged failure.
        /// </summary>
        public async Task<string?> GetWebPaymentToken(double amount, List<string> selectedInvoices, string customerNo, string email, string customerName)
        {
            try
            {
                var response = await Client.PostAsJsonAsync($"Invoice/GenerateWebPaymentToken?amount={amount}&customerNo={customerNo}&email={Uri.EscapeDataString(email)}&companyName={Uri.EscapeDataString(customerName)}", selectedInvoices);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {

                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Web Payment Token for customerNo [{customerNo}]", customerNo);
                }

                // The response text is read whatever the status and URL-encoded with
                // HttpUtility.UrlEncode, which uses lowercase hex. A token "a+b/c" therefore comes
                // back as "a%2bb%2fc".
                return System.Web.HttpUtility.UrlEncode(await response.Content.ReadAsStringAsync());
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Getting Web Payment Token");
            }

            return null;
        }

        /// <summary>
        /// Fetches marketing messages; there are no inputs. The parsed list is returned directly,
        /// and an empty list after a redirect or a logged failure.
        /// </summary>
        public async Task<List<MarketingMessage>> GetMarketingMessages()
        {
            try
            {
                var response = await Client.GetAsync("Customer/GetMarketingMessages");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Marketing Messages");
                }

                return await response.Content.ReadFromJsonAsync<List<MarketingMessage>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Getting Marketing Messages");
            }

            return new List<MarketingMessage>();
        }

        /// <summary>
        /// Fetches the category names used by the catalog search. On a redirect or a logged failure
        /// the caller gets an empty list rather than an exception.
        /// </summary>
        public async Task<List<string>> GetWebCategories()
        {
            try
            {
                var response = await Client.GetAsync("Item/GetWebCategories");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Get Web Categories");
                }

                return await response.Content.ReadFromJsonAsync<List<string>>();
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Getting Web Categories");
            }

            return new List<string>();
        }

        /// <summary>
        /// Sends a body-less PUT to the UpdateHasSeenPopup route for a web login. Returns the
        /// response, or the 503 placeholder, and never rethrows.
        /// </summary>
        public async Task<HttpResponseMessage> UpdateHasSeenPopup(int webLoginID)
        {
            HttpResponseMessage result = new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);

            try
            {
                result = await Client.PutAsync($"Customer/UpdateHasSeenPopup?webLoginID={webLoginID}", null);
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", result, true);
                    Log.Error("Problem Calling Update Has Seen Popup for WebLoginID [{webLoginId}]", webLoginID);
                }

            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Updating Has Seen Popup For WebLoginID: {WebLoginID}", webLoginID);
            }

            return result;
        }

        /// <summary>
        /// Sends the search term twice. It goes escaped in the query, after null is replaced by "",
        /// and again as the JSON body, where PostAsJsonAsync writes it as a quoted JSON string, or
        /// as null when the term is null. Failures are logged only.
        /// </summary>
        public async Task LogSearchTerm(string searchTerm, string customerNo)
        {
            try
            {
                var response = await Client.PostAsJsonAsync("Customer/LogKeyStoreSearchTerm?searchTerm=" + Uri.EscapeDataString(searchTerm ?? "") + "&customerNo=" + customerNo, searchTerm);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    LogContext.PushProperty("Response", response, true);
                    Log.Error("Problem Calling Log Search Term for [{customerNo}] and Search Term [{searchTerm}]", customerNo, searchTerm);
                }
            }
            catch (Microsoft.AspNetCore.Components.WebAssembly.Authentication.AccessTokenNotAvailableException exception)
            {
                exception.Redirect();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Logging Search Term");
            }
        }

        /// <summary>
        /// Fetches an OAuth token as plain text and returns it whatever the status, so a non-200
        /// reply hands the caller the error body's text. This method has no redirect branch, so any
        /// exception, a missing access token included, is logged and turned into the string ERROR.
        /// </summary>
        public async Task<string?> GetPayTraceOAuthToken()
        {
            try
            {
                var response = await Client.GetAsync("Payment/GetPayTraceOAuthToken");
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // The using block removes the Response property when it ends, so the property
                    // is attached only to this one error event.
                    using (LogContext.PushProperty("Response", response, true))
                    {
                        Log.Error("Problem Calling Get PayTrace OAuth Token");
                    }
                }

                return await response.Content.ReadAsStringAsync();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Getting PayTrace OAuth Token");
                return "ERROR";
            }
        }

        /// <summary>
        /// Exchanges an OAuth token for a ProtectJS client key through GetFromJsonAsync. That call
        /// throws HttpRequestException on a non-success status, which lands in the catch and
        /// becomes a key of ERROR.
        /// </summary>
        public async Task<ProtectJSClientKey> GetPayTraceProtectJSClientKey(string oAuthToken)
        {
            try
            {
                var result = await Client.GetFromJsonAsync<ProtectJSClientKey>("Payment/GetPayTraceProtectJSClientKey?oAuthToken=" + oAuthToken);
                // Treats the ERROR sentinel and an empty or whitespace key as failure for logging,
                // but still returns the result, so the caller has to make the same check. A null
                // result makes the property access throw, and the catch turns that into the ERROR
                // key.
                if (result.clientKey == "ERROR" || string.IsNullOrWhiteSpace(result.clientKey))
                {
                    using (LogContext.PushProperty("Response", result, true))
                    {
                        Log.Error("Problem Calling Get PayTrace OAuth Token");
                    }
                }

                return result;
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Getting ProtectJS Token");
                return new ProtectJSClientKey() { clientKey = "ERROR" };
            }
        }

        /// <summary>
        /// Posts the submission data and deserializes the body whatever the status, so a non-200
        /// reply is parsed just like a success. Any exception, including a body that is not JSON,
        /// becomes a response with success false and a fixed message.
        /// </summary>
        public async Task<ProtectJSTransactionResponse> SubmitPayTraceProtectJSTransaction(ProtectJSSubmissionData data)
        {
            try
            {
                var response = await Client.PostAsJsonAsync("Payment/SubmitPayTraceTransaction", data);

                var jsonResult = await response.Content.ReadAsStringAsync();
                // JsonSerializer.Deserialize with default options matches names case-sensitively,
                // unlike ReadFromJsonAsync elsewhere: a JSON key success binds to a property named
                // success, but Success would not. A body of null returns null.
                return JsonSerializer.Deserialize<ProtectJSTransactionResponse>(jsonResult);
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Submitting PayTrace Payment");
                return new ProtectJSTransactionResponse() { success = false, status_message = "Error Processing Credit Card Transaction" };
            }
        }

        /// <summary>
        /// ACH version of the card submission. It uses the same post-then-parse flow and
        /// case-sensitive deserialization, and any exception produces a fixed CheckResponse with
        /// success false.
        /// </summary>
        public async Task<CheckResponse> SubmitPayTraceACHTransaction(CheckSubmissionData data)
        {
            try
            {
                var response = await Client.PostAsJsonAsync("Payment/SubmitPayTraceACHTransaction", data);

                var jsonResult = await response.Content.ReadAsStringAsync();
                return JsonSerializer.Deserialize<CheckResponse>(jsonResult);
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Submitting Check As Payment");
                return new CheckResponse() { success = false, status_message = "Error Processing ACH Transaction" };
            }
        }

        /// <summary>
        /// Calls the success email route by GET, passing the invoice list as one query string. It
        /// returns nothing and only logs failures.
        /// </summary>
        public async Task SendSuccessfulPayTraceTransactionEmail(string customerNo, string arDivisionNo, string invoiceList)
        {
            try
            {
                var response = await Client.GetAsync($"Payment/SendSuccessfulTransactionEmail?customerNo={customerNo}&arDivisionNo={arDivisionNo}&invoiceList={invoiceList}");

                // IsSuccessStatusCode accepts any 2xx status, a wider test than the equality
                // checks against 200 OK elsewhere in this class.
                if (!response.IsSuccessStatusCode)
                {
                    Log.Error("Error Sending Successful PayTrace Transaction Email");
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Sending Successful PayTrace Transaction Email");
            }
        }

        /// <summary>
        /// Returns the API's answer as raw text, or ERROR on a non-2xx status or any exception. A
        /// server reply of ERROR is logged but still returned unchanged, so callers see the same
        /// sentinel from either source. The decimal cart amount is rendered with ToString in the
        /// query.
        /// </summary>
        public async Task<string> WillPutOverCreditLimit(string customerNo, decimal cartAmount)
        {
            // Logged before the request so that every credit check is recorded, even one that then
            // fails.
            Log.Information($"Saturday Shipping Credit Check For: {customerNo}, Total: {cartAmount}");
            try
            {
                var response = await Client.GetAsync($"Customer/WillPutOverCreditLimit?customerNo={customerNo}&cartAmount={cartAmount}");
                if (!response.IsSuccessStatusCode)
                {
                    Log.Error("Error Checking Customer Credit - " + customerNo);
                    return "ERROR";
                }

                var result = await response.Content.ReadAsStringAsync();
                // Compares the whole body with ERROR exactly; a reply wrapped in JSON quotes or
                // with extra whitespace would not match.
                if (result == "ERROR")
                {
                    Log.Error("Error Checking Customer Credit - " + customerNo);
                }


                // Written for every reply that was read, including one whose text was ERROR.
                Log.Information($"Saturday Shipping Credit Check For: {customerNo}, Total: {cartAmount} - No Errors In Check Execution");

                return result;
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Error Checking Customer Credit - " + customerNo);
                return "ERROR";
            }
        }

    }
}
