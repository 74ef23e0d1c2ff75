/*
 * Stands in for the store API server's Customer routes, which can't be had here: the web login and
 * its customers, last-login stamps, the tutorial popup flag, marketing messages, the e-mails of a
 * customer's logins, the purchase check (CanPurchase: stock, daily limit less today's orders, the
 * item types the customer may buy), the search-term log, the open sales orders, the credit check
 * (open balance plus the amount against the credit limit) and the signup application, which is kept
 * and, like its e-mail, printed on the console, over StoreData.
 */
using System.Text;
using System.Text.Json;
using KeyHubShared.Models;
using Serilog;

namespace StoreApi;

public static class CustomerRoutes
{
    private const string UpdateCommand = "UPDATE";
    private const string NewCustomerApplicationsEmail = "accounts.receivable@supplier.example";

    public static void MapCustomerRoutes(this WebApplication app)
    {
        var customer = app.MapGroup("/Customer");
        var seeded = app.Services.GetRequiredService<StoreData>();
        app.Lifetime.ApplicationStarted.Register(() => Log.Information(
            "Store API stand-in: seeded sign-in e-mails {Emails}", string.Join(", ", seeded.Logins.Select(l => l.Email))));

        customer.MapGet("GetWebUserFromEmail", (StoreData store, string? email) =>
        {
            lock (store.Sync)
            {
                var login = store.Login(email);
                return login == null ? Results.NotFound() : Results.Ok(login.ToWebLogin());
            }
        });

        customer.MapGet("GetCustomersForWebUser", (StoreData store, string? email) =>
        {
            lock (store.Sync)
            {
                var login = store.Login(email);
                if (login == null)
                {
                    return Results.NotFound();
                }

                return Results.Ok(store.Customers
                    .SelectMany(c => c.WebLogins.Where(l => l.WebLoginID == login.WebLoginID).Select(l => store.ToWebCustomer(c, l)))
                    .ToList());
            }
        });

        customer.MapPost("{webLoginCustomerId:int}/UpdateWebCustomerLastLogin", (StoreData store, int webLoginCustomerId) =>
        {
            lock (store.Sync)
            {
                var link = store.Customers.SelectMany(c => c.WebLogins).FirstOrDefault(l => l.WebLoginCustomerID == webLoginCustomerId);
                if (link == null)
                {
                    return Results.NotFound();
                }

                link.LastLogin = StoreData.Now;
                return Results.Ok();
            }
        });

        customer.MapPost("{webLoginId:int}/UpdateWebLoginLastSeen", (StoreData store, int webLoginId) =>
        {
            lock (store.Sync)
            {
                var login = store.Logins.FirstOrDefault(l => l.WebLoginID == webLoginId);
                if (login == null)
                {
                    return Results.NotFound();
                }

                login.LastSeen = StoreData.Now;
                return Results.Ok();
            }
        });

        customer.MapPut("UpdateHasSeenPopup", (StoreData store, int webLoginID) =>
        {
            lock (store.Sync)
            {
                var login = store.Logins.FirstOrDefault(l => l.WebLoginID == webLoginID);
                if (login == null)
                {
                    return Results.NotFound();
                }

                login.HasSeenPopup = true;
                return Results.Ok();
            }
        });

        // All stored messages; the storefront keeps those live now for the salesperson's division.
        customer.MapGet("GetMarketingMessages", (StoreData store) =>
        {
            lock (store.Sync)
            {
                return Results.Ok(store.MarketingMessages.Select(StoreData.Clone).ToList());
            }
        });

        customer.MapGet("{customerNo}/WebLogin/Emails", (StoreData store, string customerNo) =>
        {
            lock (store.Sync)
            {
                var found = store.Customer(customerNo);
                if (found == null)
                {
                    return Results.NotFound();
                }

                return Results.Ok(found.WebLogins
                    .Select(link => store.Logins.First(l => l.WebLoginID == link.WebLoginID).Email)
                    .ToList());
            }
        });

        // Adding: QtyAdding comes on top of what the customer's carts hold; with Command UPDATE it is the new quantity.
        // CartID comes empty while the item's cart does not exist yet.
        customer.MapGet("CanPurchase", (StoreData store, string? itemCode, string? customerNo, int qtyAdding, string? cartID, string? command) =>
        {
            lock (store.Sync)
            {
                var found = store.Customer(customerNo);
                if (found == null)
                {
                    return Results.NotFound();
                }

                // An unknown item is a refused purchase, as for the POST below.
                var item = store.Item(itemCode);
                return Results.Ok(item != null
                    ? CanPurchase(store, found, item, qtyAdding, int.TryParse(cartID, out var id) ? id : null, command != UpdateCommand)
                    : new CanPurchaseResponse { ItemCode = itemCode, QuantityRequested = qtyAdding, RejectionReasons = { "Item Not Found" } });
            }
        });

        // Checking carts: each QtyAdding is the quantity its cart holds.
        customer.MapPost("CanPurchase", (StoreData store, List<CanPurchaseRequest> requests) =>
        {
            lock (store.Sync)
            {
                var responses = new List<CanPurchaseResponse>();
                foreach (var request in requests)
                {
                    var found = store.Customer(request.CustomerNo);
                    if (found == null)
                    {
                        return Results.NotFound();
                    }

                    var item = store.Item(request.ItemCode);
                    responses.Add(item != null
                        ? CanPurchase(store, found, item, request.QtyAdding, request.CartID, false)
                        : new CanPurchaseResponse
                        {
                            ItemCode = request.ItemCode, CartID = request.CartID ?? 0, QuantityRequested = request.QtyAdding,
                            RejectionReasons = { "Item Is No Longer Available" }
                        });
                }
                return Results.Ok(responses);
            }
        });

        // Lines at today's price for the price file.
        customer.MapGet("GetOpenOrdersForCustomerForKeyStore", (StoreData store, string? customerNo, string? priceFile) =>
        {
            lock (store.Sync)
            {
                var found = store.Customer(customerNo);
                if (found == null)
                {
                    return Results.NotFound();
                }

                var level = string.IsNullOrWhiteSpace(priceFile) ? found.PriceLevel : priceFile;
                return Results.Ok(store.Orders.Where(o => o.CustomerNo == found.CustomerNo)
                    .OrderByDescending(o => o.OrderDate).Select(o => store.ToSalesOrder(o, level)).ToList());
            }
        });

        // "true" when the customer's open balance plus the amount passes the credit limit.
        customer.MapGet("WillPutOverCreditLimit", (StoreData store, string? customerNo, decimal cartAmount) =>
        {
            lock (store.Sync)
            {
                var found = store.Customer(customerNo);
                if (found == null)
                {
                    return Results.NotFound();
                }

                var openBalance = store.Invoices.Where(i => i.CustomerNo == found.CustomerNo).Sum(i => i.Balance);
                return Results.Text(openBalance + cartAmount > found.CreditLimit ? "true" : "false");
            }
        });

        customer.MapPost("AddNewCustomerToProcess", (StoreData store, SignupInfo application) =>
        {
            lock (store.Sync)
            {
                store.Applications.Add(application);
                Log.Information("Store API stand-in: new customer application received:\n{Application}",
                    JsonSerializer.Serialize(application, new JsonSerializerOptions { WriteIndented = true }));
                return Results.Ok();
            }
        });

        // customerInfo is the e-mail body in base64; a '+' the caller leaves unescaped arrives as a space and spoils it.
        customer.MapPost("SendNewCustomerApplicationEmail", (StoreData store, string? customerInfo) =>
        {
            byte[] body;
            try
            {
                body = Convert.FromBase64String(customerInfo ?? "");
            }
            catch (FormatException)
            {
                return Results.BadRequest("customerInfo is not base64");
            }

            lock (store.Sync)
            {
                store.SendEmail(NewCustomerApplicationsEmail, "New Customer Application", Encoding.UTF8.GetString(body));
                return Results.Ok();
            }
        });

        customer.MapPost("LogKeyStoreSearchTerm", (StoreData store, string? searchTerm, string? customerNo) =>
        {
            lock (store.Sync)
            {
                var found = store.Customer(customerNo);
                if (found == null)
                {
                    return Results.NotFound();
                }

                store.SearchTerms.Add(new LoggedSearchTerm(found.CustomerNo, searchTerm ?? "", StoreData.Now));
                Log.Information("Store API stand-in: {Customer} searched for {SearchTerm}", found.CustomerNo, searchTerm);
                return Results.Ok();
            }
        });
    }

    /// <summary>
    /// Refused for an item type the customer may not buy, a call-rep item, no stock or a quantity below 1;
    /// otherwise allowed up to the stock and the daily limit less today's orders, less what the carts hold
    /// when adding. The last reason is the one that decided.
    /// </summary>
    private static CanPurchaseResponse CanPurchase(StoreData store, StoreCustomer customer, StoreItem item, int quantity, int? cartId, bool adding)
    {
        var response = new CanPurchaseResponse { ItemCode = item.ItemCode, CartID = cartId ?? 0, QuantityRequested = quantity };
        var webItem = store.ToWebItem(item, customer.PriceLevel);
        var rejection =
            !customer.CanViewWebProducts ? "Web Ordering Is Not Enabled For This Account" :
            !store.ToWebCustomer(customer).AllowedItemType(webItem).Valid ? ItemTypeRejection(customer, item) :
            item.IsCallRep ? "Please Call Your Sales Representative To Purchase This Item" :
            item.QuantityAvailable <= 0 ? "Out Of Stock" :
            quantity <= 0 ? "Quantity Must Be Above 0" :
            null;
        if (rejection != null)
        {
            response.RejectionReasons.Add(rejection);
            return response;
        }

        var inCart = adding
            ? store.Carts.Where(c => c.CustomerNo == customer.CustomerNo).SelectMany(c => c.Lines).Where(l => l.ItemCode == item.ItemCode).Sum(l => l.Quantity)
            : 0;
        var boughtToday = store.BoughtToday(customer.CustomerNo, item.ItemCode);
        var reasons = new List<string>();
        var allowed = quantity;
        if (item.QuantityAvailable - inCart < allowed)
        {
            allowed = Math.Max(0, item.QuantityAvailable - inCart);
            reasons.Add($"Only {item.QuantityAvailable} Available");
        }
        if (item.DailyLimit - boughtToday - inCart < allowed)
        {
            allowed = Math.Max(0, item.DailyLimit - boughtToday - inCart);
            reasons.Add($"Daily Limit Of {item.DailyLimit} ({boughtToday} Already Ordered Today)");
        }

        response.Allowed = allowed > 0;
        response.QuantityAllowed = allowed;
        (response.Allowed ? response.AdjustmentReasons : response.RejectionReasons).AddRange(reasons);
        return response;
    }

    private static string ItemTypeRejection(StoreCustomer customer, StoreItem item) =>
        (item.DEASchedule == 2 ? customer.CanPurchaseC2 : customer.CanPurchaseC3To5)
            ? "No Current Dispense Report On File"
            : item.DEASchedule == 2
                ? "Account Is Not Approved For Schedule II Controlled Substances"
                : "Account Is Not Approved For Schedule III-V Controlled Substances";
}
