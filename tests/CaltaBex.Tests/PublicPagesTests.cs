/*
 * Renders the public pages in bUnit: the reload page's handling of a returnUrl, the page behind
 * each footer link, the landing page chosen by host name, the multi-stage signup form, and the
 * payment confirmation page fed by query-string results. Routes are resolved by reflection over
 * RouteAttribute. Navigation is observed through BunitNavigationManager or through a small
 * NavigationManager based on the specialty host. Effects are read back from the store host's
 * StoreData: applications, sent emails, invoices and payments.
 */
using System.Reflection;
using Bunit;
using Bunit.TestDoubles;
using CaltaBex.Pages;
using CaltaBex.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using StoreApi;
using Xunit;

namespace CaltaBex.Tests;

public class PublicPagesTests : StoreTestContext
{
    [Fact]
    public void Reload_ForwardsAReturnUrlInsideTheApp()
    {
        var navigation = Services.GetRequiredService<BunitNavigationManager>();

        // A relative returnUrl is resolved against the app's base, so Catalog becomes the Catalog
        // page under localhost.
        navigation.NavigateTo(navigation.GetUriWithQueryParameter("returnUrl", "Catalog"));

        Render<Reload>();

        Assert.Equal("http://localhost/Catalog", navigation.Uri);
    }

    [Fact]
    public void Reload_SendsAnOffSiteReturnUrlToTheBaseAddress()
    {
        var navigation = Services.GetRequiredService<BunitNavigationManager>();

        // An absolute URL on another host is not followed, so Reload goes to the base address
        // instead.
        navigation.NavigateTo(navigation.GetUriWithQueryParameter("returnUrl", "https://elsewhere.example/steal"));

        Render<Reload>();

        Assert.Equal(navigation.BaseUri, navigation.Uri);
    }

    [Fact]
    public void EveryFooterLink_OpensAPageThatRenders()
    {
        // Maps each route template to the component types declaring it, ignoring case, across
        // FooterBar's assembly.
        var pages = typeof(FooterBar).Assembly.GetTypes()
            .SelectMany(type => type.GetCustomAttributes<RouteAttribute>().Select(route => (route.Template, type)))
            .ToLookup(page => page.Template, page => page.type, StringComparer.OrdinalIgnoreCase);

        // Assert.Single requires each href to equal exactly one template, so a link that differs
        // from its route in anything other than case fails here.
        foreach (var link in Render<FooterBar>().FindAll("a").Select(a => a.GetAttribute("href")))
        {
            var layout = RenderInLayout(page =>
            {
                // Opens the page type alone, with no route parameters.
                page.OpenComponent(0, Assert.Single(pages[link]));
                page.CloseComponent();
            });

            // No ErrorPage means the page did not throw, and the main content area must hold at
            // least one element.
            Assert.Empty(layout.FindComponents<ErrorPage>());
            Assert.NotEqual(0, layout.Find(".mud-main-content").ChildElementCount);
        }
    }

    [Fact]
    public void SpecialtyAddress_ShowsTheSpecialtyLandingPageAndLoadsSpecialtyItems()
    {
        const string email = "buyer@pharmacy.example";
        // Replacing NavigationManager puts the app on the specialty host, and that host decides
        // which landing page Index shows.
        Services.AddSingleton<NavigationManager>(new SpecialtyNavigation());
        AuthorizeAsync(email).GetAwaiter().GetResult();

        var layout = RenderInLayout<CaltaBex.Pages.Index>();

        // FindComponent throws if SpecialtyIndex is absent.
        layout.FindComponent<SpecialtyIndex>();
        Assert.Empty(layout.FindComponents<RenlaLixIndex>());
        var state = layout.FindComponent<CaltaBex.Pages.Index>().Instance.WebAppState;
        // ItemCacheRecords may be null while it loads, so it is treated as empty until filled.
        layout.WaitForAssertion(() => Assert.NotEmpty(state.ItemCacheRecords ?? new()), TimeSpan.FromSeconds(10));
        Assert.All(state.ItemCacheRecords, record => Assert.True(StoreData.Item(record.ItemCode).IsSpecialty));
    }

    [Fact]
    public async Task Signup_SendsTheEnteredApplicationAndItsEmailToTheStore()
    {
        var layout = RenderInLayout<SignupForm>();
        layout.Find("button.intro-hover-expand").Click();
        Fill(layout, "Company Name", "Acme ~~~ Pharmacy"); // "~~~" puts a '+' into the e-mail's base64 body
        Fill(layout, "Email *", "buyer@acme.example");
        Next(layout);
        Fill(layout, "DEA #", "AB1234567");
        Next(layout);
        // Ticks the Retail business type through the input inside its label.
        layout.FindAll("label").First(label => label.TextContent.Contains("Retail")).QuerySelector("input").Change(true);
        // Two more stages pass without filling anything.
        Next(layout);
        Next(layout);
        Fill(layout, "Authorized Signer", "Pat Owner");
        // ClickAsync starts the submit but is not awaited yet, because submission waits on a
        // confirmation dialog. The dialog's filled button is clicked first, and only then is the
        // task awaited.
        var submit = layout.FindAll("button").First(button => button.TextContent == "Submit").ClickAsync(new MouseEventArgs());
        layout.WaitForElement(".mud-dialog .mud-button-filled").Click();
        await submit;

        var application = Assert.Single(StoreData.Applications);
        Assert.Equal(("Acme ~~~ Pharmacy", "buyer@acme.example", "AB1234567", true),
            (application.BusinessName, application.Email, application.DEANo, application.BTRetail));
        var email = Assert.Single(StoreData.SentEmails).Body;
        Assert.Contains("Company Name: Acme ~~~ Pharmacy", email);
        Assert.Contains("Company Email: buyer@acme.example", email);
        Assert.Contains("Retail: Yes", email);
        Assert.Contains("Successfully Submitted Application!", layout.Markup);
        // After success the page navigates back to the base address.
        Assert.Equal(Navigation.BaseUri, Navigation.Uri);
    }

    [Fact]
    public void Signup_StageTwoWithoutAnEmail_StaysWithItsMessage()
    {
        var layout = RenderInLayout<SignupForm>();
        layout.Find("button.intro-hover-expand").Click();
        Fill(layout, "Company Name", "Acme Pharmacy");

        // Next with no email keeps the form on stage 2 of 6, leaves the company name in place, and
        // shows the email message.
        Next(layout);

        layout.WaitForAssertion(() => Assert.Contains("An Email is required to submit an online application.", layout.Markup));
        Assert.Contains("Acme Pharmacy", layout.FindAll("input").Select(input => input.GetAttribute("value")));
        Assert.Contains("2/6", layout.Find(".mud-progress-linear").TextContent);
    }

    [Fact]
    public void Signup_SubmitWithoutASigner_SendsNothing()
    {
        var layout = RenderInLayout<SignupForm>();
        layout.Find("button.intro-hover-expand").Click();
        Fill(layout, "Email *", "buyer@acme.example");
        // Four Next presses, the same number as in the full signup, reach the stage with the
        // signer field and Submit.
        for (var stage = 2; stage < 6; stage++)
        {
            Next(layout);
        }

        layout.FindAll("button").First(button => button.TextContent == "Submit").Click();

        // Validation stops the submit before any confirmation dialog opens.
        Assert.Empty(layout.FindAll(".mud-dialog"));
        Assert.Contains("Required", layout.Find(".mud-input-error").TextContent);
        Assert.Empty(StoreData.Applications);
    }

    [Fact]
    public void PaymentConfirmation_AnApprovedPayment_MarksTheInvoicesOfBothFieldsPaid()
    {
        // ssl_result=0 is the approved case. The paid invoices come from both ssl_description,
        // comma-separated, and udf_description2.
        Navigation.NavigateTo("PaymentConfirmation?ssl_result=0&ssl_amount=180.50&ssl_customer_id=C1000&ssl_txn_id=T1" +
                              "&ssl_card_number=41**11&ssl_description=0104506,0104509&udf_description2=0104510");

        var layout = RenderInLayout<PaymentConfirmation>();

        layout.WaitForAssertion(() => Assert.Contains("Your payment was successful", layout.Markup), TimeSpan.FromSeconds(10));
        Assert.All(new[] { "0104506", "0104509", "0104510" }, no => Assert.Equal(0, StoreData.Invoice("C1000", no).Balance));
        // Exactly one payment is recorded, with Credit as its method.
        Assert.Equal("Credit", Assert.Single(StoreData.Payments).PaymentMethod);
    }

    [Fact]
    public void PaymentConfirmation_ADeclinedPayment_ShowsItsMessageAndRecordsNothing()
    {
        // ssl_result=1 carries a URL-encoded message; the page shows it decoded and records no
        // payment.
        Navigation.NavigateTo("PaymentConfirmation?ssl_result=1&ssl_amount=180.50&ssl_customer_id=C1000" +
                              "&ssl_description=0104506&ssl_result_message=DECLINED%20BY%20ISSUER");

        var layout = RenderInLayout<PaymentConfirmation>();

        layout.WaitForAssertion(() => Assert.Contains("Transaction failed", layout.Markup));
        Assert.Contains("DECLINED BY ISSUER", layout.Markup);
        Assert.Empty(StoreData.Payments);
    }

    /// <summary>
    /// StoreData of the default store host, read to see what the pages stored or sent.
    /// </summary>
    private StoreData StoreData => Store.Services.GetRequiredService<StoreData>();

    /// <summary>
    /// Finds the label with exactly this text, follows its for attribute to the input's id, and
    /// fires Change with the value.
    /// </summary>
    private static void Fill(IRenderedComponent<MainLayout> layout, string label, string value) =>
        layout.Find("#" + layout.FindAll("label").First(l => l.TextContent == label).GetAttribute("for")).Change(value);

    /// <summary>
    /// Presses the first button whose text contains Next Page.
    /// </summary>
    private static void Next(IRenderedComponent<MainLayout> layout) =>
        layout.FindAll("button").First(button => button.TextContent.Contains("Next Page")).Click();

    /// <summary>
    /// A NavigationManager whose base and current address are the specialty host.
    /// </summary>
    private class SpecialtyNavigation : NavigationManager
    {
        public SpecialtyNavigation() => Initialize("https://specialty.localhost:44370/", "https://specialty.localhost:44370/");

        /// <summary>
        /// Only updates Uri, so navigations are recorded without raising location-changed events.
        /// </summary>
        protected override void NavigateToCore(string uri, NavigationOptions options) => Uri = ToAbsoluteUri(uri).ToString();
    }
}
