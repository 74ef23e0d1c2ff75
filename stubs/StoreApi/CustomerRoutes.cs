/*
 * Stands in for the store API server's Customer routes, which can't be had here: the web login and
 * its customers, last-login stamps, the tutorial popup flag, marketing messages and the e-mails of a
 * customer's logins, over StoreData.
 */
using KeyHubShared.Models;
using Serilog;

namespace StoreApi;

public static class CustomerRoutes
{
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
    }
}
