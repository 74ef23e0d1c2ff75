/*
 * Renders the /PhoneVerification page. It sets the tab title, adds meta tags to the document head
 * through HeadContent, and embeds an externally hosted SMS form in a full-width, 800-pixel-high
 * iframe.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace CaltaBex.Pages;

[Route("/PhoneVerification")]
public class PhoneVerification : ComponentBase
{
	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<PageTitle>(0);
		__builder.AddAttribute(1, "ChildContent", (RenderFragment)((__builder2) =>
		{
			__builder2.AddContent(2, "Phone Verification");
		}
		));
		__builder.CloseComponent();
		__builder.AddMarkupContent(3, "\n");
		// HeadContent moves its markup into the document head, which shows up only if the app
		// renders a HeadOutlet.
		__builder.OpenComponent<HeadContent>(4);
		__builder.AddAttribute(5, "ChildContent", (RenderFragment)((__builder2) =>
		{
			__builder2.AddMarkupContent(6, "<meta Name=\"keywords\" Content=\"About, RenlaLix, Who We Are\">\n    <meta Property=\"og:title\" Content=\"About Us\">\n    <meta Name=\"twitter:title\" Content=\"About Us\">");
		}
		));
		__builder.CloseComponent();
		__builder.AddMarkupContent(7, "\n<iframe id=\"formIframe\" src=\"https://cr.sabrhub.com/smsform.html\" width=\"100%\" height=\"800\" frameborder=\"0\"></iframe>");
	}
}
