/*
 * Stands in for the store API server's ShoppingCart routes, which can't be had here: a customer's
 * carts, one per cart type, created, filled, changed, cleared and submitted (a submitted cart
 * becomes an open sales order dated now, which counts toward today's purchases), their PO and note,
 * and promo codes whose discount is computed from the cart handed in, over StoreData.
 */
using KeyHubShared.Models;
using Serilog;

namespace StoreApi;

public static class ShoppingCartRoutes
{
    public static void MapShoppingCartRoutes(this WebApplication app)
    {
        var shoppingCart = app.MapGroup("/ShoppingCart");

        shoppingCart.MapGet("GetWebShoppingCarts", (StoreData store, string? customerNo, string? priceFile) =>
        {
            lock (store.Sync)
            {
                var customer = store.Customer(customerNo);
                if (customer == null)
                {
                    return Results.NotFound();
                }

                var level = string.IsNullOrWhiteSpace(priceFile) ? customer.PriceLevel : priceFile;
                return Results.Ok(store.Carts.Where(c => c.CustomerNo == customer.CustomerNo)
                    .OrderBy(c => c.ShoppingCartType).Select(c => store.ToWebCart(c, level)).ToList());
            }
        });

        // The cart's id: the customer's cart of that type, made when there is none.
        shoppingCart.MapPost("CreateShoppingCart", (StoreData store, string? customerNo, int shoppingCartType) =>
        {
            lock (store.Sync)
            {
                var customer = store.Customer(customerNo);
                if (customer == null || !Enum.IsDefined((WebShoppingCartType)shoppingCartType))
                {
                    return Results.NotFound();
                }

                var cart = store.Carts.FirstOrDefault(c => c.CustomerNo == customer.CustomerNo && c.ShoppingCartType == (WebShoppingCartType)shoppingCartType);
                if (cart == null)
                {
                    cart = new StoreCart
                    {
                        ShoppingCartHeaderID = store.NewCartId(),
                        CustomerNo = customer.CustomerNo,
                        ShoppingCartType = (WebShoppingCartType)shoppingCartType
                    };
                    store.Carts.Add(cart);
                }

                return Results.Ok(cart.ShoppingCartHeaderID);
            }
        });

        shoppingCart.MapPut("AddItemToCart", (StoreData store, int shoppingCartHeaderID, string? itemCode, int quantity, string? customerNo) =>
            ChangeLine(store, shoppingCartHeaderID, itemCode, customerNo, line => line.Quantity += quantity));

        shoppingCart.MapPut("UpdateItemQuantity", (StoreData store, int shoppingCartHeaderID, string? itemCode, int quantity, string? customerNo, string? reason) =>
            ChangeLine(store, shoppingCartHeaderID, itemCode, customerNo, line => line.Quantity = quantity, reason));

        // Each entry sets its item's quantity in its cart to WebItem.QuantityAdding.
        shoppingCart.MapPost("UpdateItemQuantities", (StoreData store, string? customerNo, string? reason, List<WebCartAddUpdateItem> items) =>
        {
            lock (store.Sync)
            {
                if (items.Any(i => Find(store, i.WebCart?.ShoppingCartHeaderID ?? 0, i.WebItem?.ItemCode, customerNo) == null))
                {
                    return Results.NotFound();
                }

                foreach (var update in items)
                {
                    ChangeLine(store, update.WebCart.ShoppingCartHeaderID, update.WebItem.ItemCode, customerNo,
                        line => line.Quantity = update.WebItem.QuantityAdding, reason);
                }
                return Results.Ok();
            }
        });

        shoppingCart.MapDelete("RemoveItemFromCart", (StoreData store, int shoppingCartHeaderID, string? itemCode, string? customerNo, string? reason) =>
            ChangeLine(store, shoppingCartHeaderID, itemCode, customerNo, line => line.Quantity = 0, reason));

        // The body maps item code to cart id.
        shoppingCart.MapPost("RemoveItemsFromCart", (StoreData store, string? customerNo, string? reason, Dictionary<string, int> items) =>
        {
            lock (store.Sync)
            {
                if (items.Any(i => Find(store, i.Value, i.Key, customerNo) == null))
                {
                    return Results.NotFound();
                }

                foreach (var (itemCode, cartId) in items)
                {
                    ChangeLine(store, cartId, itemCode, customerNo, line => line.Quantity = 0, reason);
                }
                return Results.Ok();
            }
        });

        shoppingCart.MapDelete("ClearCartOfAllItems", (StoreData store, int shoppingCartHeaderID, string? customerNo) =>
        {
            lock (store.Sync)
            {
                var cart = Cart(store, shoppingCartHeaderID, customerNo);
                if (cart == null)
                {
                    return Results.NotFound();
                }

                cart.Lines.Clear();
                cart.Discount = 0;
                return Results.Ok();
            }
        });

        shoppingCart.MapPut("UpdatePOAndNote", (StoreData store, int shoppingCartHeaderID, POAndNoteUpdate update) =>
        {
            lock (store.Sync)
            {
                var cart = store.Cart(shoppingCartHeaderID);
                if (cart == null)
                {
                    return Results.NotFound();
                }

                cart.CustomerPoNo = update.PO;
                cart.OrderNote = update.Note;
                return Results.Ok();
            }
        });

        // An unknown code answers no code and no discount; a known one its discount on the cart's total
        // (none below its minimum). With updateCart the stored cart keeps the code and discount.
        shoppingCart.MapPost("ValidateWebPromo", (StoreData store, string? promoCode, bool updateCart, WebShoppingCart webCart) =>
        {
            lock (store.Sync)
            {
                var promo = store.Promos.FirstOrDefault(p => p.PromoCode.Equals(promoCode?.Trim(), StringComparison.OrdinalIgnoreCase));
                var response = new PromoValidationResponse
                {
                    PromoCode = promo?.PromoCode,
                    DiscountAmount = promo?.DiscountFor(webCart.Total) ?? 0
                };

                var cart = store.Cart(webCart.ShoppingCartHeaderID);
                if (updateCart && cart != null)
                {
                    cart.PromoCode = response.PromoCode;
                    cart.Discount = response.DiscountAmount;
                }
                return Results.Ok(response);
            }
        });

        shoppingCart.MapPut("SubmitCart", (StoreData store, int shoppingCartHeaderID, int submittedByUserID, string? customerNo) =>
        {
            lock (store.Sync)
            {
                var cart = Cart(store, shoppingCartHeaderID, customerNo);
                if (cart == null)
                {
                    return Results.NotFound();
                }
                if (cart.Lines.Count == 0)
                {
                    return Results.BadRequest("The cart is empty");
                }

                var customer = store.Customer(cart.CustomerNo)!;
                var order = new StoreOrder
                {
                    SalesOrderNo = store.NewSalesOrderNo(),
                    CustomerNo = cart.CustomerNo,
                    CustomerPONo = cart.CustomerPoNo,
                    OrderDate = StoreData.Now,
                    OrderNote = cart.OrderNote,
                    PromoCode = cart.PromoCode,
                    Discount = cart.Discount,
                    SubmittedByUserID = submittedByUserID,
                    Lines = cart.Lines.Select(l => new StoreLine
                    {
                        ItemCode = l.ItemCode,
                        Quantity = l.Quantity,
                        Price = store.Item(l.ItemCode)!.PayPrice(customer.PriceLevel)
                    }).ToList()
                };
                foreach (var line in order.Lines)
                {
                    var item = store.Item(line.ItemCode)!;
                    item.QuantityAvailable = Math.Max(0, item.QuantityAvailable - line.Quantity);
                }
                store.Orders.Add(order);
                store.Carts.Remove(cart);
                Log.Information("Store API stand-in: {Customer} submitted {Type} cart {Cart} as order {Order}, total {Total} less discount {Discount} (promo {Promo}), PO {PO}, note {Note}",
                    order.CustomerNo, cart.ShoppingCartType, cart.ShoppingCartHeaderID, order.SalesOrderNo,
                    order.Lines.Sum(l => l.Quantity * l.Price), order.Discount, order.PromoCode, order.CustomerPONo, order.OrderNote);
                return Results.Ok();
            }
        });
    }

    private static StoreCart? Cart(StoreData store, int shoppingCartHeaderID, string? customerNo)
    {
        var cart = store.Cart(shoppingCartHeaderID);
        return cart != null && (string.IsNullOrWhiteSpace(customerNo) || cart.CustomerNo.Equals(customerNo.Trim(), StringComparison.OrdinalIgnoreCase))
            ? cart
            : null;
    }

    private static (StoreCart Cart, StoreItem Item)? Find(StoreData store, int shoppingCartHeaderID, string? itemCode, string? customerNo)
    {
        var cart = Cart(store, shoppingCartHeaderID, customerNo);
        var item = store.Item(itemCode);
        return cart == null || item == null ? null : (cart, item);
    }

    /// <summary>Changes the item's line in the cart (made when missing); a line left at 0 or less is removed.</summary>
    private static IResult ChangeLine(StoreData store, int shoppingCartHeaderID, string? itemCode, string? customerNo,
        Action<StoreCartLine> change, string? reason = null)
    {
        lock (store.Sync)
        {
            if (Find(store, shoppingCartHeaderID, itemCode, customerNo) is not { } found)
            {
                return Results.NotFound();
            }

            var (cart, item) = found;

            var line = cart.Lines.FirstOrDefault(l => l.ItemCode == item.ItemCode);
            if (line == null)
            {
                line = new StoreCartLine { ItemCode = item.ItemCode };
                cart.Lines.Add(line);
            }
            change(line);
            if (line.Quantity <= 0)
            {
                cart.Lines.Remove(line);
            }
            if (!string.IsNullOrWhiteSpace(reason))
            {
                Log.Information("Store API stand-in: cart {Cart} item {Item} set to {Quantity} {Reason}",
                    cart.ShoppingCartHeaderID, item.ItemCode, Math.Max(line.Quantity, 0), reason);
            }
            return Results.Ok();
        }
    }
}
