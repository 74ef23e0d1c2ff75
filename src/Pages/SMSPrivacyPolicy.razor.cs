/*
 * Serves a fixed SMS privacy policy at its route: one render call emits a title element and a
 * container holding a heading and a paragraph that links to the SMS terms page.
 */
using MudBlazor;
using System.Reflection.Metadata;
using Microsoft.AspNetCore.Components;

namespace CaltaBex.Pages
{
    [Route("/SMSPrivacyPolicy")]
    public class SMSPrivacyPolicy : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<title>Terms and Conditions</title>\n\n");
            // The text is added as markup, so the HTML is inserted as written without encoding,
            // and the link is an absolute URL to the terms page's route.
            __builder.AddMarkupContent(1, "<div class=\"container\"><h2 align=\"center\">SMS Privacy Policy</h2>\n        <br>\n        <p>\n            We use your information to send order updates, marketing offers, and review requests via SMS. We\n            don’t share your mobile information with third parties for marketing. Opt-in data and consent for\n            messaging are never shared outside our SMS provider. To unsubscribe, reply STOP. For more\n            information, see our <a href=\"https://store.example/SMSTermsAndConditions\">Terms of Service</a></p></div>");
        }
    }
}
