/*
 * Stands in for the store API server's StockNotifier routes, which can't be had here: the
 * back-in-stock notifiers of a customer's login (with the item's current stock), created for each
 * login e-mail of the customer and marked deleted, over StoreData.
 */
using KeyHubShared.Models;
using Serilog;

namespace StoreApi;

public static class StockNotifierRoutes
{
    public static void MapStockNotifierRoutes(this WebApplication app)
    {
        var stockNotifier = app.MapGroup("/StockNotifier");

        // The customer's notifiers that e-mail this login, not deleted.
        stockNotifier.MapGet("ByCustomerNo/{customerNo}/ByWebLoginId/{webLoginId:int}", (StoreData store, string customerNo, int webLoginId) =>
        {
            lock (store.Sync)
            {
                var customer = store.Customer(customerNo);
                var login = store.Logins.FirstOrDefault(l => l.WebLoginID == webLoginId);
                if (customer == null || login == null)
                {
                    return Results.NotFound();
                }

                return Results.Ok(store.StockNotifiers
                    .Where(n => n.CustomerNo == customer.CustomerNo && !n.IsMarkedDeleted &&
                                string.Equals(n.RecipientEmail, login.Email, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(n => n.DateAdded)
                    .Select(n =>
                    {
                        var item = store.Item(n.ItemCode)!;
                        var answer = StoreData.Clone(n);
                        answer.ItemCodeDesc = item.NormalizedDescription;
                        answer.Manufacturer = item.ManufacturerDescription;
                        answer.NDC = item.NDC;
                        answer.QuantityAvailable = item.QuantityAvailable;
                        answer.QuantityToAdd = 1;
                        return answer;
                    })
                    .ToList());
            }
        });

        stockNotifier.MapPost("KeyStoreCreateStockNotifier", (StoreData store, List<StockNotifier> notifiers) =>
        {
            lock (store.Sync)
            {
                if (notifiers.Any(n => store.Customer(n.CustomerNo) == null || store.Item(n.ItemCode) == null))
                {
                    return Results.NotFound();
                }

                foreach (var notifier in notifiers)
                {
                    notifier.StockNotifierID = store.NewNotifierId();
                    notifier.ItemCodeDesc = store.Item(notifier.ItemCode)!.NormalizedDescription;
                    notifier.Manufacturer = store.Item(notifier.ItemCode)!.ManufacturerDescription;
                    notifier.DateAdded = StoreData.Now;
                    store.StockNotifiers.Add(notifier);
                    Log.Information("Store API stand-in: {Recipient} will be e-mailed when {Item} is back in stock (added by {WhoAdded})",
                        notifier.RecipientEmail, notifier.ItemCode, notifier.WhoAdded);
                }
                return Results.Ok();
            }
        });

        stockNotifier.MapPost("{id:int}/KeyStoreMarkStockNotifierAsDeleted", (StoreData store, int id) =>
        {
            lock (store.Sync)
            {
                var notifier = store.StockNotifiers.FirstOrDefault(n => n.StockNotifierID == id);
                if (notifier == null)
                {
                    return Results.NotFound();
                }

                notifier.IsMarkedDeleted = true;
                return Results.Ok();
            }
        });
    }
}
