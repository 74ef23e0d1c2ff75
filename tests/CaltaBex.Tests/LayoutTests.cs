/*
 * Tests the shared layout in bUnit: a page that throws while initializing is replaced by an error
 * view that names the error and offers a reload, and the link table menu fills its rows once
 * hovered.
 */
using Bunit;
using CaltaBex.Shared;
using Microsoft.AspNetCore.Components;
using Xunit;

namespace CaltaBex.Tests;

public class LayoutTests : StoreTestContext
{
    [Fact]
    public void AnUncaughtPageError_ShowsErrorPage()
    {
        var layout = RenderInLayout<ThrowingPage>();

        Assert.Contains("The page broke", layout.Markup);
        Assert.Contains("Reload", layout.Markup);
    }

    [Fact]
    public void LinkTableMenu_OnHover_PutsColumnsLinksInEachRow()
    {
        var menu = Render<LinkTableMenu>(p => p
            .Add(m => m.LinkNames, new List<string> { "e", "d", "c", "b", "a" })
            .Add(m => m.ConvertLink, name => "/" + name));

        menu.Find("div").MouseOver();

        var rows = menu.FindAll("tr");
        // With five names, the first row gets four cells and the second gets one. The first link
        // is /a although "a" came last, so the names are sorted before ConvertLink builds each
        // href.
        Assert.Equal([4, 1], rows.Select(row => row.QuerySelectorAll("td").Length));
        Assert.Equal("/a", rows[0].QuerySelector("a")!.GetAttribute("href"));
    }

    private class ThrowingPage : ComponentBase
    {
        protected override void OnInitialized() => throw new InvalidOperationException("The page broke");
    }
}
