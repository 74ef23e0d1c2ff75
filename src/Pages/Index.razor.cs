/*
 * Serves the site root by choosing between two landing components, depending on whether the base
 * URI marks a specialty site, and sends some hosts to a store address. OnInitialized sets the flag
 * on the shared cascaded WebAppState, and BuildRenderTree then reads it. After each render,
 * OnAfterRenderAsync loads the signed-in user if needed. For an authorized user with a selected
 * customer, it then navigates to the catalog, records last-login and last-seen times through the
 * API client, sets up carts and the item cache together, and refreshes the layout. IsVisible is
 * passed to the chosen child and switched around that work.
 */
using KeyHubShared;
using KeyHubShared.Models;
using CaltaBex.Classes;
using CaltaBex.Utilities.HttpClientCustomProvider;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Serilog;
using System;
using System.Threading.Tasks;

namespace CaltaBex.Pages
{
    [Route("/")]
    public class Index : ComponentBase
    {
        [CascadingParameter]
        public WebAppState WebAppState { get; set; }
        [Inject]
        NavigationManager NavigationManager { get; set; }
        [CascadingParameter]
        private Task<AuthenticationState> AuthenticationStateTask { get; set; }
        [Inject]
        public AuthorizedKeyApiHttpClient HttpClient { get; set; }
        public bool IsVisible { get; set; } = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The two branches use separate sequence ranges (0–5 and 6–11), so frames from one
            // branch never reuse a number from the other.
            if (WebAppState.IsSpecialtySite)
            {
                AddHead(builder, 0, "RenlaLix Specialty");
                builder.OpenComponent<SpecialtyIndex>(4);
                // IsVisible is read only when this tree is built, so later changes reach the child
                // only on a later render.
                builder.AddAttribute(5, "IsVisible", IsVisible);
                builder.CloseComponent();
                return;
            }

            AddHead(builder, 6, "RenlaLix");
            builder.OpenComponent<RenlaLixIndex>(10);
            builder.AddAttribute(11, "IsVisible", IsVisible);
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses four consecutive sequence numbers starting at sequence. With 6, for example, it
        /// uses 6 through 9, and the caller continues at 10.
        /// </summary>
        private static void AddHead(RenderTreeBuilder builder, int sequence, string title)
        {
            builder.OpenComponent<PageTitle>(sequence);
            builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(content => content.AddContent(0, title)));
            builder.CloseComponent();

            builder.OpenComponent<HeadContent>(sequence + 2);
            // Emits keywords, Open Graph and Twitter title meta tags, all holding the same title
            // text.
            builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0,
                $"<meta Name=\"keywords\" Content=\"{title}\">\n<meta Property=\"og:title\" Content=\"{title}\">\n<meta Name=\"twitter:title\" Content=\"{title}\">")));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // Runs before the first render, so BuildRenderTree already sees the right flag. The
            // test is a case-sensitive substring check on the whole base URI.
            WebAppState.IsSpecialtySite = NavigationManager.BaseUri.Contains("specialty");

            if (NavigationManager.BaseUri.Contains("renlalix.example") || NavigationManager.BaseUri.Contains("renlalixusa.example"))
            {
                // The check for "store." stops the store host from redirecting to itself.
                if (!NavigationManager.BaseUri.Contains("store."))
                {
                    NavigationManager.NavigateTo("https://store.renlalix.example/");
                }
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Set to true at the start of each after-render pass, including the first.
            IsVisible = true;
            var authenticationState = await AuthenticationStateTask;
            // Loads the user only when an identity exists, no email is loaded yet, the user is
            // authenticated, and no load is running. The IsGettingUser check stops overlapping
            // loads, since this method runs after every render.
            if (authenticationState.User.Identity != null && string.IsNullOrWhiteSpace(WebAppState.LoggedInUser.Email) && authenticationState.User.Identity.IsAuthenticated && !WebAppState.IsGettingUser)
            {
                await WebAppState.GetUser(AuthenticationStateTask);
            }

            // Navigation starts before the API updates, which still run afterwards. Each failure
            // is logged and rethrown, so an error in the first update skips the second update and
            // the cart and cache setup.
            if (WebAppState.LoggedInUser != null && WebAppState.LoggedInUser.IsAuthorized && WebAppState.SelectedCustomer != null)
            {
                NavigationManager.NavigateTo("/catalog");
                try
                {
                    await HttpClient.UpdateWebCustomerLastLogin(WebAppState.SelectedCustomer.WebLoginCustomerID);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Error trying to UpdateWebCustomerLastLogin");
                    throw;
                }
                try
                {
                    await HttpClient.UpdateWebLoginLastSeen(WebAppState.LoggedInUser.WebLoginID);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Error trying to UpdateWebLoginLastSeen");
                    throw;
                }
                IsVisible = false;
                // Both tasks start before either is awaited, so they run at the same time. WhenAll
                // waits for both and passes on any failure.
                var setupCartTask = WebAppState.SetupCarts();
                var setupItemCacheTask = WebAppState.SetupItemCache();
                await Task.WhenAll(setupCartTask, setupItemCacheTask);
                // Called only after carts and cache are ready, so the layout reflects the loaded
                // data.
                WebAppState.RefreshLayout();
            }
            // Reset on every path through the method, whether or not the user branch ran.
            IsVisible = false;
        }
    }
}
