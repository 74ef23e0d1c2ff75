/*
 * Stands in for the store API server, which can't be had here. It serves, on https://localhost:44365
 * (appsettings.json), the sign-in service stand-in (SignIn.cs), PayTrace's protect.js stand-in
 * (wwwroot/protect.js) and the store API routes, with CORS for the two storefront origins.
 */
using Serilog;
using StoreApi;

Log.Logger = new LoggerConfiguration()
    .WriteTo.Console()
    .CreateLogger();

var builder = WebApplication.CreateBuilder(args);

var storefrontOrigins = builder.Configuration.GetSection("StorefrontOrigins").Get<string[]>()!;
builder.Services.AddCors(options => options.AddDefaultPolicy(policy => policy
    .WithOrigins(storefrontOrigins)
    .AllowCredentials()
    .AllowAnyHeader()
    .AllowAnyMethod()));

builder.Services.AddSingleton<StoreData>();

var app = builder.Build();

app.UseCors();
app.UseStaticFiles();

app.MapSignIn(storefrontOrigins);
// The store API routes (Customer, Item, ShoppingCart, Invoice, Payment, ...) are mapped here, each group from its own file.
app.MapCustomerRoutes();
app.MapMultiFactorAuthRoutes();
app.MapItemRoutes();
app.MapShoppingCartRoutes();
app.MapFavoriteStoreItemRoutes();
app.MapInvoiceRoutes();
app.MapStockNotifierRoutes();

app.Run();

public partial class Program { }
