/*
 * Starts the WebAssembly client with a Serilog console logger, the App and head root components,
 * MudBlazor and app services, two HTTP clients on the configured API address, and OIDC sign-in. It
 * then tells the JavaScript side the ProtectJS address before running.
 */
using CaltaBex;
using CaltaBex.Classes;
using Blazor.Analytics;
using CaltaBex.Utilities.HttpClientCustomProvider;
using KeyHubShared.Classes;
using KeyHubShared.Interfaces;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.JSInterop;
using MudBlazor.Services;
using Serilog;

Log.Logger = new LoggerConfiguration()
    .WriteTo.Console()
    .CreateLogger();

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// ApiBaseAddress must be set; a missing value makes the Uri constructor throw before the services
// are registered.
var apiBaseAddress = new Uri(builder.Configuration["ApiBaseAddress"]!);

builder.Services.AddMudServices();
builder.Services.AddScoped<CustomAuthorizationMessageHandler>();
// Only the authorized client passes requests through CustomAuthorizationMessageHandler; the public
// client shares the base address without it.
builder.Services.AddHttpClient<AuthorizedKeyApiHttpClient>(client => client.BaseAddress = apiBaseAddress)
    .AddHttpMessageHandler<CustomAuthorizationMessageHandler>();
builder.Services.AddHttpClient<PublicClient>(client => client.BaseAddress = apiBaseAddress);
builder.Services.AddScoped<PageRefreshService>();
builder.Services.AddScoped<LocalStorageAccessor>();
builder.Services.AddScoped<MultiFactorAuthHandler>();
builder.Services.AddScoped<IHelper, Helper>();
builder.Services.AddAnalytics();

// Provider settings come from the Oidc section, the API scope is requested along with the
// defaults, and the user's name is read from the emails claim.
builder.Services.AddOidcAuthentication(options =>
{
    builder.Configuration.Bind("Oidc", options.ProviderOptions);
    options.ProviderOptions.DefaultScopes.Add(builder.Configuration["Oidc:ApiScope"]!);
    options.UserOptions.NameClaim = "emails";
});

// The host is built first because the JavaScript call needs its IJSRuntime, and that call
// completes before RunAsync starts the app.
var host = builder.Build();
// ProtectJSSetup (wwwroot/js/site.js) loads PayTrace's protect.js from the address that the settings name.
await host.Services.GetRequiredService<IJSRuntime>().InvokeVoidAsync("SetProtectJSAddress", builder.Configuration["ProtectJSAddress"]);
await host.RunAsync();
