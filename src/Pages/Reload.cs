/*
 * Redirects to the returnUrl query parameter with client-side navigation and renders nothing
 * itself. The target is resolved to an absolute URI and followed only when it lies under the app's
 * base URI; any other target sends the user to the base URI instead.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CaltaBex.Pages
{
    [Route("/Reload")]
    public class Reload : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        }
        [Parameter]
        [SupplyParameterFromQuery(Name = "returnUrl")]
        public string returnURL { get; set; }
        protected override void OnInitialized()
        {
            var target = NavManager.ToAbsoluteUri(returnURL);
            var baseUri = new Uri(NavManager.BaseUri);
            if (!baseUri.IsBaseOf(target))
            {
                NavManager.NavigateTo(NavManager.BaseUri, forceLoad: false, replace: false);
                return;
            }
            NavManager.NavigateTo(returnURL, forceLoad: false, replace: false);
        }

        [Inject]
        private NavigationManager NavManager { get; set; }
    }
}
