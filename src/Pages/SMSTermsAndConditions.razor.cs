/*
 * Serves fixed SMS terms and conditions at its route. A single render call emits a title element
 * and a container whose heading and paragraph state the messaging terms. The paragraph links back
 * to the SMS privacy policy page, so the two pages point at each other.
 */
using MudBlazor;
using System.Reflection.Metadata;
using Microsoft.AspNetCore.Components;

namespace CaltaBex.Pages
{
    [Route("/SMSTermsAndConditions")]
    public class SMSTermsAndConditions : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<title>Terms and Conditions</title>\n\n");
            // All wording lives in this one string and is passed as markup, so any HTML written
            // here is rendered rather than shown as text. Quotes inside attributes must stay
            // escaped for C#.
            __builder.AddMarkupContent(1, "<div class=\"container\"><h2 align=\"center\">SMS Terms And Conditions</h2>\n        <br>\n        <p>\n            By subscribing to our SMS marketing, you agree to receive recurring texts, including updates, offers,\n            and review requests, even if on a do-not-call list. Message frequency varies, and consent isn’t needed\n            to purchase. To unsubscribe, reply STOP or use the link in our messages. Carrier message and data\n            rates may apply. We may change our messaging number at any time and aren’t liable for missed\n            messages. Your phone number is collected voluntarily and shared only with our SMS provider, not with\n            third parties. Opt-outs may take up to 10 business days. See our <a href=\"https://store.example/SMSPrivacyPolicy\">Privacy Policy</a> for details.\n        </p></div>");
        }
    }
}
