/*
 * On initialization, loads authentication/login with the escaped app base address as returnUrl,
 * through a full browser page load rather than in-app navigation.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace CaltaBex.Shared;

public class RedirectToLogin : ComponentBase
{
    protected override async Task OnInitializedAsync() {
        var returnUrl = Uri.EscapeDataString(Navigation.BaseUri);
        await JSRuntime.InvokeVoidAsync("window.location.assign", "authentication/login?returnUrl=" + returnUrl);
    }

    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private NavigationManager Navigation { get; set; }
}
