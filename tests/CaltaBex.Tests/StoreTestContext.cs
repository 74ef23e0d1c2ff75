/*
 * Gives sign-in and page tests a bUnit context with the storefront's services, backed by the store
 * API hosted in memory through WebApplicationFactory. Both API client wrappers share one
 * HttpClient from that factory, so every request reaches the in-process server, and tests can
 * inspect the server's StoreData directly. SignIn only sets the authentication state.
 * AuthorizeAsync also runs the real code round trip and seeds local storage with the resulting
 * hash. RenderApp navigates and then renders.
 */
using System.Security.Claims;
using Blazor.Analytics;
using Bunit;
using Bunit.TestDoubles;
using CaltaBex.Classes;
using CaltaBex.Shared;
using CaltaBex.Utilities.HttpClientCustomProvider;
using KeyHubShared.Classes;
using KeyHubShared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;
using StoreApi;

namespace CaltaBex.Tests;

/// <summary>
/// A bUnit context wired as Program.cs wires the storefront, with the store API stand-in hosted in-process.
/// </summary>
public abstract class StoreTestContext : BunitContext
{
    /// <summary>
    /// Tests reach the API's StoreData through Store.Services.
    /// </summary>
    protected readonly WebApplicationFactory<Program> Store = new();
    protected readonly BunitAuthorizationContext Authorization;

    protected StoreTestContext()
    {
        var client = Store.CreateClient();
        // Waits span HTTP calls to the hosted API, so the default timeout is raised.
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        // Loose mode makes unplanned JS calls return defaults instead of throwing; only the local
        // storage module's "get" is set up explicitly.
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddMudServices();
        Services.AddSingleton(new AuthorizedKeyApiHttpClient(client));
        Services.AddSingleton(new PublicClient(client));
        // Any token request throws NotSupportedException, so the storefront must work without
        // access tokens here.
        Services.AddSingleton<IAccessTokenProvider, NoAccessTokenProvider>();
        Services.AddScoped<PageRefreshService>();
        Services.AddScoped<LocalStorageAccessor>();
        Services.AddScoped<MultiFactorAuthHandler>();
        Services.AddScoped<IHelper, Helper>();
        Services.AddAnalytics();
        // Kept so SignIn can set the user and claims after construction.
        Authorization = AddAuthorization();
    }

    protected BunitNavigationManager Navigation => Services.GetRequiredService<BunitNavigationManager>();

    protected void SignIn(string email)
    {
        Authorization.SetAuthorized(email);
        // The storefront reads the address from the "emails" claim.
        Authorization.SetClaims(new Claim("emails", email));
    }

    /// <summary>Signs in and keeps in local storage a hash the stand-in accepts, as after a passed multi-factor check.</summary>
    protected async Task AuthorizeAsync(string email)
    {
        SignIn(email);
        var api = Services.GetRequiredService<AuthorizedKeyApiHttpClient>();
        // The code must be generated before StoreData holds an entry for it; otherwise the lookup
        // below throws.
        await api.GenerateMultiFactorCode(email);
        var code = Store.Services.GetRequiredService<StoreData>().MultiFactorCodes[email].Code;
        var hash = (await api.ValidateMultiFactorCode(email, code)).NewAuthHash;
        // Once rendered, the app's local storage read of AccessKey returns this accepted hash, so
        // no dialog is shown.
        LocalStorage.Setup<string>("get", "AccessKey").SetResult(hash);
    }

    /// <summary>
    /// Used both to set up "get" results and to verify "set" calls on the same module.
    /// </summary>
    protected BunitJSModuleInterop LocalStorage => JSInterop.SetupModule("./js/LocalStorageAccessor.js");

    /// <summary>Renders the whole app (App.razor's router, MainLayout, the page) at the address.</summary>
    protected IRenderedComponent<App> RenderApp(string address = "/")
    {
        // Navigating first lets the router pick the page for that address on the first render.
        Navigation.NavigateTo(address);
        return Render<App>();
    }

    /// <summary>Renders the page in MainLayout, as the router does.</summary>
    protected IRenderedComponent<MainLayout> RenderInLayout<TPage>() where TPage : IComponent =>
        RenderInLayout(page =>
        {
            page.OpenComponent<TPage>(0);
            page.CloseComponent();
        });

    protected IRenderedComponent<MainLayout> RenderInLayout(RenderFragment body) =>
        Render<MainLayout>(layout => layout.Add(p => p.Body, body));

    /// <summary>MudBlazor's services dispose only asynchronously, and xUnit 2 disposes a test class synchronously.</summary>
    protected override void Dispose(bool disposing)
    {
        // The flag makes a re-entrant Dispose(true) during DisposeAsync fall through to
        // base.Dispose instead of starting asynchronous disposal again; the factory is disposed
        // afterwards.
        if (disposing && !_disposing)
        {
            _disposing = true;
            DisposeAsync().AsTask().GetAwaiter().GetResult();
            Store.Dispose();
            return;
        }
        base.Dispose(disposing);
    }

    private bool _disposing;

    private class NoAccessTokenProvider : IAccessTokenProvider
    {
        public ValueTask<AccessTokenResult> RequestAccessToken() => throw new NotSupportedException();
        public ValueTask<AccessTokenResult> RequestAccessToken(AccessTokenRequestOptions options) => throw new NotSupportedException();
    }
}
