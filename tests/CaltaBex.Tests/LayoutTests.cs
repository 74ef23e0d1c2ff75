using Bunit;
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

    private class ThrowingPage : ComponentBase
    {
        protected override void OnInitialized() => throw new InvalidOperationException("The page broke");
    }
}
