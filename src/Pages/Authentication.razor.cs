/*
 * Serves the authentication callback routes by handing the route's action to
 * RemoteAuthenticatorView, recording sign-out state first for logout and redirecting to a
 * configured logout address afterward.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

namespace CaltaBex.Pages
{
    [Route("/authentication/{action}")]
    public class Authentication : ComponentBase
    {
        [Inject]
        NavigationManager? NavigationManager { get; set; }
        [Inject]
        IWebAssemblyHostEnvironment? HostEnvironment { get; set; }
        [Inject]
        SignOutSessionStateManager SignOutManager { get; set; }
        [Inject]
        IConfiguration Configuration { get; set; }

        [Parameter]
        public string? Action { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RemoteAuthenticatorView>(0);
            builder.AddAttribute(1, "Action", Action);
            builder.AddAttribute(2, "OnLogOutSucceeded",
                EventCallback.Factory.Create<RemoteAuthenticationState>(this, LogoutSucceeded));
            builder.CloseComponent();
        }

        /// <inheritdoc />
        protected override async Task OnInitializedAsync()
        {
            // The comparison is exact and case-sensitive; sign-out state is recorded before the
            // view runs so the library's logout flow accepts the request as started by this app.
            if (Action == "logout")
            {
                await SignOut();
            }
        }

        private async Task SignOut()
        {
            await SignOutManager.SetSignOutState();
        }

        private void LogoutSucceeded()
        {
            var hostUrl = "https://localhost:44370";
            // The return address stays the local development host unless the app runs as
            // Production and its base URI lacks "localhost"; both checks must pass.
            if (HostEnvironment.IsProduction() && !NavigationManager.BaseUri.Contains("localhost"))
            {
                hostUrl = "https://store.example/";
            }

            // forceLoad true leaves the app for the external address; a missing LogoutAddress
            // concatenates as empty, leaving only the query string.
            NavigationManager.NavigateTo(
                Configuration["LogoutAddress"] + "?post_logout_redirect_uri=" +
                hostUrl, true);
        }
    }
}
