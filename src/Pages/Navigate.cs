/*
 * Renders nothing itself; after each render it navigates to the URL in to, and forces a full page
 * load when forceRedirect is true.
 */
using Microsoft.AspNetCore.Components;

namespace CaltaBex.Pages;

public class Navigate : ComponentBase
{
    #nullable enable
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;
    #nullable disable
    [Parameter]
    public string to { get; set; }
    
    [Parameter]
    public bool forceRedirect { get; set; }

    protected override void OnAfterRender(bool firstRender)
    {
        NavigationManager.NavigateTo(to, forceRedirect);
    }
}
