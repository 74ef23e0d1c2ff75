/*
 * Stands in for the store API server's database, which can't be had here: the logins, customers,
 * items, carts, orders, invoices, stock notifiers, messages and promos the store API routes work on,
 * kept in memory and seeded at start from seed.json (its dates are given in days before or after
 * today). One instance serves the whole app; a route holds Sync while it reads or changes the data.
 * What the routes "e-mail" and receive (codes, applications, payments, search terms) is kept here too.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;
using KeyHubShared.Models;
using KeyHubShared.Classes;
using Serilog;

namespace StoreApi;

public class StoreData
{
    private static readonly JsonSerializerOptions SeedOptions = new(JsonSerializerDefaults.Web)
    {
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
        Converters = { new JsonStringEnumConverter() }
    };

    public StoreData()
    {
        var seed = JsonSerializer.Deserialize<SeedFile>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), SeedOptions)!;
        var today = Today;

        Logins = seed.WebLogins;
        SalesPeople = seed.SalesPeople;
        Customers = seed.Customers;
        foreach (var customer in Customers)
        {
            customer.DispenseReportDate = customer.DispenseReportDaysAgo == null ? null : today.AddDays(-customer.DispenseReportDaysAgo.Value);
        }
        Items = seed.Items;
        foreach (var item in Items.Where(i => i.ExpiresInDays != null))
        {
            item.ExpirationDate = today.AddDays(item.ExpiresInDays!.Value);
        }
        Categories = seed.Categories;
        Favorites = seed.Favorites;
        Promos = seed.Promos;
        MarketingMessages = seed.MarketingMessages.Select(m => new MarketingMessage
        {
            MessageHTML = m.MessageHTML,
            CustomerDivision = m.CustomerDivision,
            GoLiveTime = today.AddDays(-m.GoLiveDaysAgo),
            EndTime = today.AddDays(m.EndsInDays)
        }).ToList();
        Invoices = seed.Invoices;
        foreach (var invoice in Invoices)
        {
            invoice.InvoiceDate = today.AddDays(-invoice.DaysAgo);
            invoice.Balance = invoice.OpenBalance ?? invoice.OrderTotal;
        }
        Orders = seed.SalesOrders;
        foreach (var order in Orders)
        {
            order.OrderDate = today.AddDays(-order.DaysAgo).AddHours(7);
        }
        Carts = seed.ShoppingCarts;
        StockNotifiers = seed.StockNotifiers.Select(n =>
        {
            var notifier = Clone<StockNotifier>(n);
            notifier.DateAdded = today.AddDays(-n.AddedDaysAgo);
            notifier.WhenNotified = n.NotifiedDaysAgo == null ? null : today.AddDays(-n.NotifiedDaysAgo.Value);
            notifier.WhenReceived = notifier.WhenNotified;
            return notifier;
        }).ToList();

        _nextCartId = Carts.Select(c => c.ShoppingCartHeaderID).DefaultIfEmpty(5000).Max() + 1;
        _nextNotifierId = StockNotifiers.Select(n => n.StockNotifierID).DefaultIfEmpty(100).Max() + 1;
        _nextOrderNo = Orders.Select(o => int.Parse(o.SalesOrderNo.TrimStart('S'))).DefaultIfEmpty(215000).Max() + 1;
    }

    /// <summary>Dates travel without an offset, so the browser shows them as the day they name.</summary>
    public static DateTime Today => DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);

    public static DateTime Now => DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);

    private int _nextCartId;
    private int _nextNotifierId;
    private int _nextOrderNo;

    /// <summary>Held by a route while it reads or changes the data below.</summary>
    public object Sync { get; } = new();

    public List<StoreLogin> Logins { get; }
    public List<SalesPerson> SalesPeople { get; }
    public List<StoreCustomer> Customers { get; }
    public List<StoreItem> Items { get; }
    public List<string> Categories { get; }
    public List<FavoriteStoreItem> Favorites { get; }
    public List<Promo> Promos { get; }
    public List<MarketingMessage> MarketingMessages { get; }
    public List<StoreInvoice> Invoices { get; }
    public List<StoreOrder> Orders { get; }
    public List<StoreCart> Carts { get; }
    public List<StockNotifier> StockNotifiers { get; }
    public List<SentEmail> SentEmails { get; } = new();
    public List<SignupInfo> Applications { get; } = new();
    public List<WebPaymentTransaction> Payments { get; } = new();
    public List<LoggedSearchTerm> SearchTerms { get; } = new();
    public List<TrackedAdd> TrackedAdds { get; } = new();

    /// <summary>The multi-factor code last "e-mailed" to each address (case-insensitive), readable without Sync.</summary>
    public ConcurrentDictionary<string, MultiFactorCode> MultiFactorCodes { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>The hashes handed out for each address; each one lets a browser skip the code.</summary>
    public ConcurrentDictionary<string, ConcurrentDictionary<string, bool>> AuthHashes { get; } = new(StringComparer.OrdinalIgnoreCase);

    public int NewCartId() => _nextCartId++;
    public int NewNotifierId() => _nextNotifierId++;
    public string NewSalesOrderNo() => "S" + _nextOrderNo++.ToString("D7");

    public StoreLogin? Login(string? email) =>
        Logins.FirstOrDefault(l => string.Equals(l.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

    public StoreCustomer? Customer(string? customerNo) =>
        Customers.FirstOrDefault(c => string.Equals(c.CustomerNo, customerNo?.Trim(), StringComparison.OrdinalIgnoreCase));

    public StoreItem? Item(string? itemCode) =>
        Items.FirstOrDefault(i => string.Equals(i.ItemCode, itemCode?.Trim(), StringComparison.OrdinalIgnoreCase));

    public StoreCart? Cart(int shoppingCartHeaderID) => Carts.FirstOrDefault(c => c.ShoppingCartHeaderID == shoppingCartHeaderID);

    public StoreInvoice? Invoice(string? customerNo, string? invoiceNo) =>
        Invoices.FirstOrDefault(i => string.Equals(i.CustomerNo, customerNo?.Trim(), StringComparison.OrdinalIgnoreCase) &&
                                     string.Equals(i.InvoiceNo, invoiceNo?.Trim(), StringComparison.OrdinalIgnoreCase));

    /// <summary>The quantity of the item on the customer's orders of today (submitted carts count from their submit).</summary>
    public int BoughtToday(string customerNo, string itemCode) =>
        Orders.Where(o => o.CustomerNo == customerNo && o.OrderDate.Date == Today)
            .SelectMany(o => o.Lines).Where(l => l.ItemCode == itemCode).Sum(l => l.Quantity);

    public void SendEmail(string to, string subject, string body)
    {
        SentEmails.Add(new SentEmail(to, subject, body, Now));
        Log.Information("Store API stand-in: e-mail to {To}, subject {Subject}:\n{Body}", to, subject, body);
    }

    public WebCustomer ToWebCustomer(StoreCustomer customer, WebLoginLink link) => new()
    {
        WebLoginCustomerID = link.WebLoginCustomerID,
        CustomerNo = customer.CustomerNo,
        ARDivisionNo = customer.ARDivisionNo,
        CustomerName = customer.CustomerName,
        ShipToAddress1 = customer.ShipToAddress1,
        ShipToAddress2 = customer.ShipToAddress2,
        ShipToAddress3 = customer.ShipToAddress3,
        ShipToCity = customer.ShipToCity,
        ShipToState = customer.ShipToState,
        PriceLevel = customer.PriceLevel,
        AllocationGroup = customer.AllocationGroup,
        Chain = customer.Chain,
        SalespersonNo = customer.SalespersonNo,
        SalesPerson = SalesPeople.FirstOrDefault(s => s.SalesPersonNo == customer.SalespersonNo),
        CanViewWebProducts = customer.CanViewWebProducts,
        CanViewWebPayments = customer.CanViewWebPayments,
        CanPurchaseC2 = customer.CanPurchaseC2,
        CanPurchaseC3To5 = customer.CanPurchaseC3To5,
        DispenseReportDate = customer.DispenseReportDate
    };

    /// <summary>The customer's rules over the item (AllowedItemType) need only the customer's approvals.</summary>
    public WebCustomer ToWebCustomer(StoreCustomer customer) =>
        ToWebCustomer(customer, customer.WebLogins.FirstOrDefault() ?? new WebLoginLink());

    /// <summary>
    /// The item as the customer sees it: priced by the price level, with the customer's favorite mark and
    /// the quantity the customer's carts hold.
    /// </summary>
    public WebItem ToWebItem(StoreItem item, string customerNo, string? priceLevel)
    {
        var webItem = ToWebItem(item, priceLevel);
        webItem.IsFavorite = Favorites.Any(f => f.CustomerNo == customerNo && f.ItemCode == item.ItemCode);
        webItem.QuantityInCart = Carts.Where(c => c.CustomerNo == customerNo)
            .SelectMany(c => c.Lines).Where(l => l.ItemCode == item.ItemCode).Sum(l => l.Quantity);
        return webItem;
    }

    public WebItem ToWebItem(StoreItem item, string? priceLevel) => new()
    {
        ItemCode = item.ItemCode,
        NDC = item.NDC,
        UPC = item.UPC,
        NormalizedDescription = item.NormalizedDescription,
        Brand = item.Brand,
        ManufacturerDescription = item.ManufacturerDescription,
        Size = item.Size,
        Strength = item.Strength,
        Form = item.Form,
        Color = item.Color,
        ImageFileURL = item.ImageFileURL,
        DiscountMarkup1 = item.PriceFor(priceLevel),
        SalePrice = item.SalePrice ?? 0,
        IsOnSale = item.SalePrice != null,
        SuggestedRetailPrice = item.SuggestedRetailPrice,
        QuantityAvailable = item.QuantityAvailable,
        DailyLimit = item.DailyLimit,
        DEASchedule = item.DEASchedule,
        Refrigerated = item.Refrigerated,
        IsGroundOnly = item.IsGroundOnly,
        IsOTC = item.IsOTC,
        IsCallRep = item.IsCallRep,
        AllowReturns = item.AllowReturns,
        ExpirationDate = item.ExpirationDate
    };

    /// <summary>A cart's lines are charged the price the customer pays (the sale price while on sale).</summary>
    public WebShoppingCart ToWebCart(StoreCart cart, string? priceLevel) => new()
    {
        ShoppingCartHeaderID = cart.ShoppingCartHeaderID,
        CustomerNo = cart.CustomerNo,
        ShoppingCartType = cart.ShoppingCartType,
        Items = cart.Lines.Select(line =>
        {
            var item = Item(line.ItemCode)!;
            var webItem = ToWebItem(item, cart.CustomerNo, priceLevel);
            webItem.DiscountMarkup1 = item.PayPrice(priceLevel);
            webItem.QuantityInCart = line.Quantity;
            return webItem;
        }).ToList(),
        PromoCode = cart.PromoCode,
        Discount = cart.Discount,
        CustomerPoNo = cart.CustomerPoNo,
        OrderNote = cart.OrderNote
    };

    /// <summary>
    /// The invoice with its lines when asked; a line is priced at today's price for currentPriceLevel, or,
    /// without one, at the price invoiced (as the invoice documents show it).
    /// </summary>
    public Invoice ToInvoice(StoreInvoice invoice, bool withLines, string? currentPriceLevel) => new()
    {
        InvoiceNo = invoice.InvoiceNo,
        InvoiceType = invoice.InvoiceType,
        CustomerNo = invoice.CustomerNo,
        CustomerPONo = invoice.CustomerPONo,
        InvoiceDate = invoice.InvoiceDate,
        InvoiceDueDate = invoice.InvoiceDate.AddDays(invoice.TermsDays),
        OrderTotal = invoice.OrderTotal,
        Balance = invoice.Balance,
        TrackingNos = invoice.TrackingNos.ToList(),
        Items = !withLines ? new List<InvoiceLine>() : invoice.Lines.Select(line =>
        {
            var item = Item(line.ItemCode)!;
            return new InvoiceLine
            {
                ItemCode = item.ItemCode,
                NDC = item.NDC,
                NormalizedDescription = item.NormalizedDescription,
                Size = item.Size,
                QuantityShipped = line.Quantity,
                DiscountMarkup1 = currentPriceLevel == null ? line.Price : item.PayPrice(currentPriceLevel),
                QuantityAllowed = line.Quantity
            };
        }).ToList()
    };

    public SalesOrder ToSalesOrder(StoreOrder order, string? currentPriceLevel) => new()
    {
        SalesOrderNo = order.SalesOrderNo,
        CustomerPONo = order.CustomerPONo,
        OrderDate = order.OrderDate,
        Items = order.Lines.Select(line =>
        {
            var item = Item(line.ItemCode)!;
            return new SalesOrderLine
            {
                ItemCode = item.ItemCode,
                NDC = item.NDC,
                NormalizedDescription = item.NormalizedDescription,
                Size = item.Size,
                QuantityOrdered = line.Quantity,
                DiscountMarkup1 = item.PayPrice(currentPriceLevel),
                QuantityAllowed = line.Quantity
            };
        }).ToList()
    };

    /// <summary>A copy holding only T's own properties (so a seed record answers as the model).</summary>
    public static T Clone<T>(T value) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value))!;
}

/// <summary>seed.json: the data the stand-in starts with.</summary>
public class SeedFile
{
    public List<StoreLogin> WebLogins { get; set; } = new();
    public List<SalesPerson> SalesPeople { get; set; } = new();
    public List<StoreCustomer> Customers { get; set; } = new();
    public List<string> Categories { get; set; } = new();
    public List<StoreItem> Items { get; set; } = new();
    public List<FavoriteStoreItem> Favorites { get; set; } = new();
    public List<Promo> Promos { get; set; } = new();
    public List<SeedMarketingMessage> MarketingMessages { get; set; } = new();
    public List<StoreInvoice> Invoices { get; set; } = new();
    public List<StoreOrder> SalesOrders { get; set; } = new();
    public List<StoreCart> ShoppingCarts { get; set; } = new();
    public List<SeedStockNotifier> StockNotifiers { get; set; } = new();
}

public class StoreLogin
{
    public int WebLoginID { get; set; }
    public string Email { get; set; } = "";
    public bool HasSeenPopup { get; set; }
    public DateTime? LastSeen { get; set; }

    /// <summary>Never authorized here: the storefront's multi-factor check sets IsAuthorized.</summary>
    public WebLogin ToWebLogin() => new() { WebLoginID = WebLoginID, Email = Email, HasSeenPopup = HasSeenPopup };
}

/// <summary>One web login's access to a customer; WebLoginCustomerID names the pair.</summary>
public class WebLoginLink
{
    public int WebLoginCustomerID { get; set; }
    public int WebLoginID { get; set; }
    public DateTime? LastLogin { get; set; }
}

public class StoreCustomer
{
    public string CustomerNo { get; set; } = "";
    public string ARDivisionNo { get; set; } = "";
    public string CustomerName { get; set; } = "";
    public string? ShipToAddress1 { get; set; }
    public string? ShipToAddress2 { get; set; }
    public string? ShipToAddress3 { get; set; }
    public string? ShipToCity { get; set; }
    public string ShipToState { get; set; } = "";
    public string PriceLevel { get; set; } = "";
    public string? AllocationGroup { get; set; }
    public string? Chain { get; set; }
    public string SalespersonNo { get; set; } = "";
    public bool CanViewWebProducts { get; set; }
    public bool CanViewWebPayments { get; set; }
    public bool CanPurchaseC2 { get; set; }
    public bool CanPurchaseC3To5 { get; set; }
    public int? DispenseReportDaysAgo { get; set; }
    public DateTime? DispenseReportDate { get; set; }
    public decimal CreditLimit { get; set; }
    public List<WebLoginLink> WebLogins { get; set; } = new();
}

public class StoreItem
{
    public string ItemCode { get; set; } = "";
    public string NDC { get; set; } = "";
    public string? UPC { get; set; }
    public string NormalizedDescription { get; set; } = "";
    public string? Brand { get; set; }
    public string? ManufacturerDescription { get; set; }
    public string? Size { get; set; }
    public string Strength { get; set; } = "";
    public string? Form { get; set; }
    public string? Color { get; set; }
    public string? ImageFileURL { get; set; }
    /// <summary>The price by price level ("A", "B", "C").</summary>
    public Dictionary<string, decimal> Prices { get; set; } = new();
    public decimal? SalePrice { get; set; }
    public decimal SuggestedRetailPrice { get; set; }
    public int QuantityAvailable { get; set; }
    /// <summary>99999 means no limit.</summary>
    public int DailyLimit { get; set; } = 99999;
    public int DEASchedule { get; set; }
    public bool Refrigerated { get; set; }
    public bool IsGroundOnly { get; set; }
    public bool IsOTC { get; set; }
    public bool IsCallRep { get; set; }
    public string AllowReturns { get; set; } = "Y";
    public int? ExpiresInDays { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public List<string> Categories { get; set; } = new();
    /// <summary>Sold on the specialty storefront.</summary>
    public bool IsSpecialty { get; set; }
    public bool IsFeatured { get; set; }
    public bool IsVendorOfTheMonth { get; set; }

    /// <summary>The price of the level; an unknown level pays the highest price.</summary>
    public decimal PriceFor(string? priceLevel) =>
        Prices.TryGetValue(priceLevel ?? "", out var price) ? price : Prices.Values.DefaultIfEmpty(0).Max();

    public decimal PayPrice(string? priceLevel) =>
        SalePrice is { } sale && sale < PriceFor(priceLevel) ? sale : PriceFor(priceLevel);
}

public class Promo
{
    public string PromoCode { get; set; } = "";
    public string Description { get; set; } = "";
    /// <summary>Percent off the cart total, or else AmountOff.</summary>
    public decimal PercentOff { get; set; }
    public decimal AmountOff { get; set; }
    public decimal MinimumTotal { get; set; }

    /// <summary>The discount on a cart of this total: nothing below the minimum, never more than the total.</summary>
    public decimal DiscountFor(decimal total) =>
        total < MinimumTotal || total <= 0 ? 0 : Math.Min(total, Math.Round(PercentOff > 0 ? total * PercentOff / 100 : AmountOff, 2));
}

public class SeedMarketingMessage
{
    public string MessageHTML { get; set; } = "";
    public List<string> CustomerDivision { get; set; } = new();
    public int GoLiveDaysAgo { get; set; }
    public int EndsInDays { get; set; }
}

public class StoreInvoice
{
    public string InvoiceNo { get; set; } = "";
    /// <summary>"IN" invoice, "CM" credit memo, "FC" finance charge.</summary>
    public string InvoiceType { get; set; } = "IN";
    public string CustomerNo { get; set; } = "";
    public string? CustomerPONo { get; set; }
    public int DaysAgo { get; set; }
    public DateTime InvoiceDate { get; set; }
    public int TermsDays { get; set; } = 30;
    /// <summary>A finance charge's amount (it has no lines).</summary>
    public decimal ChargeAmount { get; set; }
    /// <summary>The seed's open balance; null when nothing is paid yet.</summary>
    public decimal? OpenBalance { get; set; }
    public decimal Balance { get; set; }
    public List<string> TrackingNos { get; set; } = new();
    public List<StoreLine> Lines { get; set; } = new();

    /// <summary>A credit memo's lines count negative.</summary>
    public decimal OrderTotal => InvoiceType switch
    {
        "FC" => ChargeAmount,
        "CM" => -Lines.Sum(l => l.Quantity * l.Price),
        _ => Lines.Sum(l => l.Quantity * l.Price)
    };
}

/// <summary>A line of an invoice or order: the quantity at the price charged.</summary>
public class StoreLine
{
    public string ItemCode { get; set; } = "";
    public int Quantity { get; set; }
    public decimal Price { get; set; }
}

public class StoreOrder
{
    public string SalesOrderNo { get; set; } = "";
    public string CustomerNo { get; set; } = "";
    public string? CustomerPONo { get; set; }
    public int DaysAgo { get; set; }
    public DateTime OrderDate { get; set; }
    public string? OrderNote { get; set; }
    public string? PromoCode { get; set; }
    public decimal Discount { get; set; }
    public int SubmittedByUserID { get; set; }
    public List<StoreLine> Lines { get; set; } = new();
}

public class StoreCart
{
    public int ShoppingCartHeaderID { get; set; }
    public string CustomerNo { get; set; } = "";
    public WebShoppingCartType ShoppingCartType { get; set; }
    public List<StoreCartLine> Lines { get; set; } = new();
    public string? PromoCode { get; set; }
    public decimal Discount { get; set; }
    public string? CustomerPoNo { get; set; }
    public string? OrderNote { get; set; }
}

public class StoreCartLine
{
    public string ItemCode { get; set; } = "";
    public int Quantity { get; set; }
}

public class SeedStockNotifier : StockNotifier
{
    public int AddedDaysAgo { get; set; }
    public int? NotifiedDaysAgo { get; set; }
}

public record SentEmail(string To, string Subject, string Body, DateTime Sent);

public record MultiFactorCode(string Code, DateTime Expires);

public record LoggedSearchTerm(string CustomerNo, string SearchTerm, DateTime When);

/// <summary>An add to cart from a suggested or featured item.</summary>
public record TrackedAdd(string Kind, string CustomerNo, string ItemCode, int Quantity, decimal Price, DateTime When);
