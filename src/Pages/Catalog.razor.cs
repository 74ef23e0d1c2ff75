/*
 * Loads the data for the catalog start page of the selected customer and warns about the age of
 * the customer's dispense report. During initialization the page loads the user if needed, starts
 * three item fetches that write the item lists, and either redirects customers who cannot view web
 * products or shows the tutorial once. After the first render it compares the dispense report date
 * with today and may show one warning dialog. Each fetch redraws the page when it finishes, and
 * two of them then reload a carousel that the markup binds through @ref.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Threading.Tasks;
using KeyHubShared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using CaltaBex.Classes;
using CaltaBex.Dialogs;
using CaltaBex.Shared;
using CaltaBex.Utilities.HttpClientCustomProvider;
using MudBlazor;

namespace CaltaBex.Pages;

public partial class Catalog
{
	// default containers used to show nothing until the services are called and redraw
	private List<WebItem> _vomItems = new List<WebItem>();
	/// <summary>
	/// Items come from the customer's frequently purchased list; the markup shows only those that
	/// are not out of stock, under the title "Suggested Products".
	/// </summary>
	private List<WebItem> _frequentlyPurchased = new List<WebItem>();
	private List<WebItem> _featuredProducts = new List<WebItem>();

	private ItemCarousel _vomCarousel;
	private ItemCarousel _frequentlyPurchasedCarousel;

	[CascadingParameter]
	public WebAppState WebAppState { get; set; }
	
	[CascadingParameter]
	private Task<AuthenticationState> AuthenticationStateTask { get; set; }
	
	[Inject]
	public AuthorizedKeyApiHttpClient HttpClient { get; set; }

	[Inject]
	private IDialogService DialogService { get; set; }

	[Inject]
	private NavigationManager NavigationManager { get; set; }

	protected override async Task OnInitializedAsync()
	{
		// A blank email means the logged-in user is not loaded yet, so it is loaded from the
		// authentication state first.
		if (string.IsNullOrWhiteSpace(WebAppState.LoggedInUser.Email))
		{
			await WebAppState.GetUser(AuthenticationStateTask);

			StateHasChanged();
		}

		// Every fetch reads the customer number and sales person, so fetching needs a selected
		// customer with a number and web-product access. The three calls are not awaited, so they
		// run alongside the rest of initialization.
		if (WebAppState != null && WebAppState.SelectedCustomer != null && !string.IsNullOrWhiteSpace(WebAppState.SelectedCustomer.CustomerNo) && WebAppState.SelectedCustomer.CanViewWebProducts)
		{
			GetVOMItems(); // get the vendor of the month
			GetFrequentlyPurchased(); // get the customers most frequently purchased
			GetFeaturedProducts(); // gets the featured products

			WebAppState.UpdateCategories();
		}

		// Redirects to order history because the markup shows nothing to customers without
		// web-product access.
		if (WebAppState != null && WebAppState.SelectedCustomer != null && !WebAppState.SelectedCustomer.CanViewWebProducts)
		{
			// customer cannot view web products and needs to redirect to order history because there is nothing on this page
			NavigationManager.NavigateTo("/OrderHistory");
		}

		// Marks the popup as seen in memory before the server call, so the tutorial opens once per
		// user.
		if (WebAppState != null && WebAppState.SelectedCustomer != null && WebAppState.SelectedCustomer.CanViewWebProducts && !WebAppState.LoggedInUser.HasSeenPopup)
		{
			WebAppState.LoggedInUser.HasSeenPopup = true;

			// update the web user in the database
			await HttpClient.UpdateHasSeenPopup(WebAppState.LoggedInUser.WebLoginID);
			var options = new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true };
			// Opens the tutorial on the panel named SaturdayShipping.
			var parameters = new DialogParameters { { "OpenPanel", "SaturdayShipping" } };
			DialogService.Show<TutorialDialog>(String.Empty, parameters, options);
		}
	}

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		// Without a selected customer there is no report date to check.
		if(WebAppState?.SelectedCustomer == null)
		{
			return;
		}

		if (firstRender)
		{
			//let the AutoComplete render
			await Task.Delay(300); 

			// Days between today and the report date choose the dialog. At 400 days the report has
			// expired, at 320 days it is about to expire, and at 100 days no dialog appears. A
			// null date shows neither dialog.
			if (WebAppState.SelectedCustomer.DispenseReportDate != null && (DateTime.Today - WebAppState.SelectedCustomer.DispenseReportDate).Value.TotalDays >= 365)
			{
				//show expired message
				var parameters = new DialogParameters();
				parameters.Add("ContentText", "Your dispense data has expired. Please email a complete 90-Day dispense report to compliance@supplier.example or your Account Manager to resume your controlled substance access.");
				parameters.Add("ButtonText", "Continue");
				parameters.Add("Color", Color.Primary);

				var options = new DialogOptions
				{
					CloseButton = true,
					MaxWidth = MaxWidth.ExtraSmall,
				};

				var dialog = await DialogService.ShowAsync<DispenseReportDialog>("Dispense Report Expired", parameters, options);
				// Waits until the user closes the dialog before the method continues.
				var result = await dialog.Result;

				if (!result.Canceled)
				{
					Console.WriteLine("WOW");
				}
			}
			else if (WebAppState.SelectedCustomer.DispenseReportDate != null && (DateTime.Today - WebAppState.SelectedCustomer.DispenseReportDate).Value.TotalDays >= 305)
			{

				//show about to expire
				var parameters = new DialogParameters();
				parameters.Add("ContentText", "Your dispense data is set to expire soon. Please email a complete 90-Day dispense report to compliance@supplier.example or your Account Manager to avoid any disruptions in your controlled substance access");
				parameters.Add("ButtonText", "Continue");
				parameters.Add("Color", Color.Primary);

				var options = new DialogOptions
				{
					CloseButton = true,
					MaxWidth = MaxWidth.ExtraSmall
				};

				var dialog = await DialogService.ShowAsync<DispenseReportDialog>("Dispense Report Expiring Soon", parameters, options);
				var result = await dialog.Result;

				if (!result.Canceled)
				{
					Console.WriteLine("WOW");
				}
			}

			// Runs only on the first render, after any dialog has been closed.
			await base.OnAfterRenderAsync(false);
		}
	}

	private async Task GetVOMItems()
	{
		_vomItems = await HttpClient.GetVendorOfTheMonthItems(WebAppState.SelectedCustomer.CustomerNo, WebAppState.SelectedCustomer.PriceLevel, AuthorizedKeyApiHttpClient.Source, WebAppState.SelectedCustomer.AllocationGroup, WebAppState.SelectedCustomer.SalesPerson.SalesPersonNo, WebAppState.SelectedCustomer.Chain, WebAppState.SelectedCustomer.SalesPerson.UDF_SALES_DIV, WebAppState.IsSpecialtySite);
		
		StateHasChanged();
		// Reloads the carousel's options after the fetched items have been assigned and a redraw
		// has been requested.
		_vomCarousel.LoadOptions();
	}

	private async Task GetFrequentlyPurchased()
	{
		_frequentlyPurchased = await HttpClient.GetFrequentlyPurchased(WebAppState.SelectedCustomer.CustomerNo, WebAppState.SelectedCustomer.PriceLevel, AuthorizedKeyApiHttpClient.Source, WebAppState.SelectedCustomer.AllocationGroup, WebAppState.SelectedCustomer.SalesPerson.SalesPersonNo, WebAppState.SelectedCustomer.Chain, WebAppState.SelectedCustomer.SalesPerson.UDF_SALES_DIV, WebAppState.IsSpecialtySite);

		StateHasChanged();
		_frequentlyPurchasedCarousel.LoadOptions();
	}

	private async Task GetFeaturedProducts()
	{
		// Featured products feed the cards beside the representative panel, and unlike the other
		// two fetches no source value is passed.
		_featuredProducts = await HttpClient.GetFeaturedProducts(WebAppState.SelectedCustomer.CustomerNo, WebAppState.SelectedCustomer.PriceLevel, WebAppState.SelectedCustomer.AllocationGroup, WebAppState.SelectedCustomer.SalesPerson.SalesPersonNo, WebAppState.SelectedCustomer.Chain, WebAppState.SelectedCustomer.SalesPerson.UDF_SALES_DIV, WebAppState.IsSpecialtySite);
		
		StateHasChanged();
	}
}
