/*
 * Stands in for the store API server's Item routes, which can't be had here: the item cache for the
 * search box, the catalog search (description, item code, NDC with or without dashes, UPC; category,
 * favorites, specialty), the vendor-of-the-month, frequently purchased, featured and favorite items,
 * the categories, and the tracking of adds from suggested and featured items, over StoreData. Items
 * are priced by the customer's price level.
 */
using KeyHubShared.Models;
using Serilog;

namespace StoreApi;

public static class ItemRoutes
{
    private const int FrequentlyPurchasedCount = 10;

    public static void MapItemRoutes(this WebApplication app)
    {
        var item = app.MapGroup("/Item");

        item.MapGet("GetItemCache", (StoreData store, bool? specialtyCustomer) =>
        {
            lock (store.Sync)
            {
                return Results.Ok(store.Items.Where(i => OnSite(i, specialtyCustomer)).Select(i => new ItemCacheRecord
                {
                    ItemCode = i.ItemCode,
                    NDC = i.NDC,
                    NormalizedDescription = i.NormalizedDescription,
                    Size = i.Size,
                    Strength = i.Strength,
                    AutoCompleteString = string.Join(' ', i.NormalizedDescription, i.Strength, i.Brand, i.ManufacturerDescription,
                        i.ItemCode, i.NDC, i.NDC.Replace("-", ""), i.UPC)
                }).ToList());
            }
        });

        item.MapGet("GetWebCatalog", (StoreData store, string? searchTerm, string? exactItemCode, string? customerNo,
            string? priceFile, string? category, bool? specialtyCustomer) =>
        {
            lock (store.Sync)
            {
                var customer = store.Customer(customerNo);
                if (customer == null)
                {
                    return Results.NotFound();
                }

                var items = store.Items.Where(i => OnSite(i, specialtyCustomer));
                if (!string.IsNullOrWhiteSpace(exactItemCode))
                {
                    items = items.Where(i => i.ItemCode.Equals(exactItemCode.Trim(), StringComparison.OrdinalIgnoreCase));
                }
                if (string.Equals(category, "favorites", StringComparison.OrdinalIgnoreCase))
                {
                    items = items.Where(i => store.Favorites.Any(f => f.CustomerNo == customer.CustomerNo && f.ItemCode == i.ItemCode));
                }
                else if (!string.IsNullOrWhiteSpace(category))
                {
                    items = items.Where(i => i.Categories.Contains(category.Trim(), StringComparer.OrdinalIgnoreCase));
                }
                if (!string.IsNullOrWhiteSpace(searchTerm))
                {
                    items = items.Where(i => Matches(i, searchTerm));
                }

                return Results.Ok(Priced(store, items.OrderBy(i => i.NormalizedDescription), customer, priceFile));
            }
        });

        item.MapGet("GetVendorOfTheMonthItems", (StoreData store, string? customerNo, string? priceFile, bool? specialtyCustomer) =>
            ItemList(store, customerNo, priceFile, specialtyCustomer, (_, items) => items.Where(i => i.IsVendorOfTheMonth).OrderBy(i => i.NormalizedDescription)));

        // The customer's most often invoiced items, most invoices first.
        item.MapGet("GetFrequentlyPurchased", (StoreData store, string? customerNo, string? priceFile, bool? specialtyCustomer) =>
            ItemList(store, customerNo, priceFile, specialtyCustomer, (customer, items) =>
            {
                var ranked = store.Invoices
                    .Where(i => i.CustomerNo == customer.CustomerNo && i.InvoiceType == "IN")
                    .SelectMany(i => i.Lines)
                    .GroupBy(l => l.ItemCode)
                    .OrderByDescending(g => g.Count()).ThenByDescending(g => g.Sum(l => l.Quantity))
                    .Select(g => g.Key).ToList();
                return items.Where(i => ranked.Contains(i.ItemCode)).OrderBy(i => ranked.IndexOf(i.ItemCode)).Take(FrequentlyPurchasedCount);
            }));

        item.MapGet("GetFeaturedProducts", (StoreData store, string? customerNo, string? priceLevel, bool? specialtyCustomer) =>
            ItemList(store, customerNo, priceLevel, specialtyCustomer, (_, items) => items.Where(i => i.IsFeatured).OrderBy(i => i.NormalizedDescription)));

        item.MapGet("GetFavoriteStoreItems", (StoreData store, string? customerNo, string? priceLevel, bool? specialtyCustomer) =>
            ItemList(store, customerNo, priceLevel, specialtyCustomer, (customer, items) =>
                items.Where(i => store.Favorites.Any(f => f.CustomerNo == customer.CustomerNo && f.ItemCode == i.ItemCode))
                    .OrderBy(i => i.NormalizedDescription)));

        item.MapGet("GetWebCategories", (StoreData store) =>
        {
            lock (store.Sync)
            {
                return Results.Ok(store.Categories.ToList());
            }
        });

        item.MapGet("TrackSuggestedProductAdded", (StoreData store, string? customerNo, string? itemCode, int quantityAdding, decimal price) =>
            Track(store, "suggested", customerNo, itemCode, quantityAdding, price));

        item.MapGet("TrackFeaturedProductAdded", (StoreData store, string? customerNo, string? itemCode, int quantityAdding, decimal price) =>
            Track(store, "featured", customerNo, itemCode, quantityAdding, price));
    }

    /// <summary>The specialty storefront sells the specialty items only.</summary>
    private static bool OnSite(StoreItem item, bool? specialtyCustomer) => specialtyCustomer != true || item.IsSpecialty;

    /// <summary>
    /// Every word in the description, strength, brand or manufacturer; or the term in the item code,
    /// the NDC (dashes ignored) or the UPC.
    /// </summary>
    private static bool Matches(StoreItem item, string searchTerm)
    {
        var term = searchTerm.Trim();
        var text = string.Join(' ', item.NormalizedDescription, item.Strength, item.Brand, item.ManufacturerDescription);
        if (term.Split(' ', StringSplitOptions.RemoveEmptyEntries).All(word => text.Contains(word, StringComparison.OrdinalIgnoreCase)))
        {
            return true;
        }

        var digits = term.Replace("-", "");
        return item.ItemCode.Contains(term, StringComparison.OrdinalIgnoreCase) ||
               (digits.Length >= 3 && digits.All(char.IsDigit) &&
                (item.NDC.Replace("-", "").Contains(digits) || (item.UPC ?? "").Contains(digits)));
    }

    private static List<WebItem> Priced(StoreData store, IEnumerable<StoreItem> items, StoreCustomer customer, string? priceLevel) =>
        items.Select(i => store.ToWebItem(i, customer.CustomerNo, string.IsNullOrWhiteSpace(priceLevel) ? customer.PriceLevel : priceLevel))
            .ToList();

    private static IResult ItemList(StoreData store, string? customerNo, string? priceLevel, bool? specialtyCustomer,
        Func<StoreCustomer, IEnumerable<StoreItem>, IEnumerable<StoreItem>> select)
    {
        lock (store.Sync)
        {
            var customer = store.Customer(customerNo);
            if (customer == null)
            {
                return Results.NotFound();
            }

            return Results.Ok(Priced(store, select(customer, store.Items.Where(i => OnSite(i, specialtyCustomer))), customer, priceLevel));
        }
    }

    private static IResult Track(StoreData store, string kind, string? customerNo, string? itemCode, int quantity, decimal price)
    {
        lock (store.Sync)
        {
            var customer = store.Customer(customerNo);
            var item = store.Item(itemCode);
            if (customer == null || item == null)
            {
                return Results.NotFound();
            }

            store.TrackedAdds.Add(new TrackedAdd(kind, customer.CustomerNo, item.ItemCode, quantity, price, StoreData.Now));
            Log.Information("Store API stand-in: {Customer} added {Quantity} of {Kind} item {Item} at {Price}",
                customer.CustomerNo, quantity, kind, item.ItemCode, price);
            return Results.Ok();
        }
    }
}
