/*
 * Message handler that attaches access tokens only to requests whose URL falls under one of the
 * listed API base addresses. ConfigureHandler sets that list in the constructor, before any
 * request is sent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace CaltaBex.Utilities.HttpClientCustomProvider;

public class CustomAuthorizationMessageHandler : AuthorizationMessageHandler
{
    public CustomAuthorizationMessageHandler(IAccessTokenProvider provider, NavigationManager navigationManager)
        : base(provider, navigationManager)
    {
        ConfigureHandler(
            authorizedUrls: new[] { "https://localhost:44365", "https://store-api.example", "https://store-api-test.example"}
        );
    }
}
