/*
 * Stands in for the store API server's FavoriteStoreItem routes, which can't be had here: a
 * customer's favorite items added and deleted, over StoreData.
 */
using KeyHubShared.Models;

namespace StoreApi;

public static class FavoriteStoreItemRoutes
{
    public static void MapFavoriteStoreItemRoutes(this WebApplication app)
    {
        var favorite = app.MapGroup("/FavoriteStoreItem");

        favorite.MapPost("Add", (StoreData store, string? customerNo, string? itemCode) =>
        {
            lock (store.Sync)
            {
                var customer = store.Customer(customerNo);
                var item = store.Item(itemCode);
                if (customer == null || item == null)
                {
                    return Results.NotFound();
                }

                if (!store.Favorites.Any(f => f.CustomerNo == customer.CustomerNo && f.ItemCode == item.ItemCode))
                {
                    store.Favorites.Add(new FavoriteStoreItem { CustomerNo = customer.CustomerNo, ItemCode = item.ItemCode });
                }
                return Results.Ok();
            }
        });

        favorite.MapDelete("Delete", (StoreData store, string? customerNo, string? itemCode) =>
        {
            lock (store.Sync)
            {
                var customer = store.Customer(customerNo);
                var item = store.Item(itemCode);
                if (customer == null || item == null)
                {
                    return Results.NotFound();
                }

                store.Favorites.RemoveAll(f => f.CustomerNo == customer.CustomerNo && f.ItemCode == item.ItemCode);
                return Results.Ok();
            }
        });
    }
}
