/*
 * Builds the shared app state and cascades it to every page, and applies the store theme. It also
 * logs uncaught page errors. On initialization it creates the state and flags specialty sites from
 * the base URI. It then awaits the authentication state and loads the user's profile only when
 * they are signed in and no email is loaded yet. OnError is called from the error boundary's
 * render path, so it runs each time the error content renders.
 */
#nullable disable

using Blazor.Analytics;
using KeyHubShared;
using CaltaBex.Classes;
using CaltaBex.Pages;
using CaltaBex.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Services;
using Serilog;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;

namespace CaltaBex.Shared;

public partial class MainLayout : LayoutComponentBase
{
	private WebAppState _webAppState;

	[CascadingParameter] private Task<AuthenticationState> AuthenticationStateTask { get; set; }
	[Inject] private NavigationManager NavigationManager { get; set; }
	[Inject] private PageRefreshService PageRefreshService { get; set; }
	[Inject] private IJSRuntime JSRuntime { get; set; }
	[Inject] private LocalStorageAccessor LocalStorageAccessor { get; set; }
	[Inject] private IAccessTokenProvider AccessTokenProvider { get; set; }
	[Inject] private IDialogService DialogService { get; set; }
	[Inject] private MultiFactorAuthHandler MultiFactorAuthHandler { get; set; }
	[Inject] private ISnackbar Snackbar { get; set; }
	[Inject] private Utilities.HttpClientCustomProvider.AuthorizedKeyApiHttpClient HttpClient { get; set; }

	private readonly MudTheme RenlaLixTheme = new()
	{
		PaletteLight = new PaletteLight()
		{
			Primary = "#106DB6",
			Secondary = "#EF7C22",
			Tertiary = "#E9F2FC",
			AppbarBackground = "#106DB6",

		}
	};

	protected override async Task OnInitializedAsync()
	{
		// The guard keeps an existing state, so a repeated initialization does not discard a
		// loaded user; a state lacking an AuthorizedHttpClient is rebuilt.
		if (_webAppState == null || _webAppState.AuthorizedHttpClient == null)
		{
			_webAppState = new WebAppState(this, HttpClient, Snackbar, MultiFactorAuthHandler, DialogService, AccessTokenProvider, LocalStorageAccessor, JSRuntime);

			// this site is also used for specialty stores, which have a minor UI change. For now we are assuming that they will use a /specialty route for their site.
			// The base URI will include /specialty if this
			if (NavigationManager.BaseUri.Contains("specialty"))
			{
				_webAppState.IsSpecialtySite = true;
			}
		}

		//Check if the user is logged in
		var authState = await AuthenticationStateTask;
		var user = authState.User;

		// The empty-email check stops the profile from being refetched once loaded, and relies on
		// LoggedInUser being non-null after construction.
		if (user.Identity is not null && user.Identity.IsAuthenticated && string.IsNullOrWhiteSpace(_webAppState.LoggedInUser.Email))
		{
			// If they are logged in we retrieve their user object.
			await _webAppState.GetUser(AuthenticationStateTask);
		}

		// Replaces the injected PageRefreshService with a new instance bound to this
		// NavigationManager.
		PageRefreshService = new PageRefreshService(NavigationManager);
	}

	public void Refresh()
	{
		this.StateHasChanged();
	}
	private void OnError(Exception e)
	{
		// The JavaScript call is not awaited, so the error is logged without waiting for the cache
		// clear to finish.
		JSRuntime.InvokeVoidAsync("ClearCache");

		Log.Error(e, "Uncaught KeyStore Error. {@WebAppState}", _webAppState);
	}
}
