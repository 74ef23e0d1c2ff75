using Bunit;
using Bunit.TestDoubles;
using CaltaBex.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;
using Xunit;

namespace CaltaBex.Tests;

public class PublicPagesTests : BunitContext
{
    public PublicPagesTests()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddMudServices();
    }

    [Fact]
    public void Reload_ForwardsAReturnUrlInsideTheApp()
    {
        var navigation = Services.GetRequiredService<BunitNavigationManager>();

        navigation.NavigateTo(navigation.GetUriWithQueryParameter("returnUrl", "Catalog"));

        Render<Reload>();

        Assert.Equal("http://localhost/Catalog", navigation.Uri);
    }

    [Fact]
    public void Reload_SendsAnOffSiteReturnUrlToTheBaseAddress()
    {
        var navigation = Services.GetRequiredService<BunitNavigationManager>();

        navigation.NavigateTo(navigation.GetUriWithQueryParameter("returnUrl", "https://elsewhere.example/steal"));

        Render<Reload>();

        Assert.Equal(navigation.BaseUri, navigation.Uri);
    }

    [Fact]
    public void InformationPage_RendersItsHeading()
    {
        var page = Render<AboutUs>();

        Assert.Contains("About Us", page.Find("h3, h4, h5, h6, .mud-typography").TextContent);
    }
}
