/*
 * Calls the customer signup endpoints through the injected HttpClient. Each method catches every
 * exception and logs it through Serilog instead of throwing. Signup reports success as a bool,
 * while the email post returns nothing, so its failures show only in the log.
 */
using System.Net.Http.Json;
using KeyHubShared.Models;
using Serilog;
using Serilog.Context;

namespace CaltaBex.Utilities.HttpClientCustomProvider;

public class PublicClient
{
    public HttpClient Client { get; }

    public PublicClient(HttpClient httpClient)
    {
        Client = httpClient;
    }
    public async Task<bool> AddNewCustomerToProcess(SignupInfo data)
    {
        try
        {
            var response = await Client.PostAsJsonAsync("Customer/AddNewCustomerToProcess", data);
            // Only exactly 200 counts as success, so a 201 or 204 returns false, unlike the email
            // call's IsSuccessStatusCode check.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // With destructuring set to true, the response and request are logged as
                // structured properties on the following Error.
                LogContext.PushProperty("Response", response, true);
                LogContext.PushProperty("Request", data, true);
                Log.Error("Problem Calling Add New Customer To Process");
                return false;
            }
        }
        catch (Exception e)
        {
            Log.Error(e, "Error Calling Add New Customer To Process");
            return false;
        }

        return true;
    }

    public async Task SendNewCustomerApplicationEmail(string body)
    {
        try
        {
            // The body is escaped into the query string, and the request carries no content.
            var response =
                await Client.PostAsync("Customer/SendNewCustomerApplicationEmail?customerInfo=" + Uri.EscapeDataString(body), null);
            if (!response.IsSuccessStatusCode)
            {
                Log.Error("Error Sending New Customer Application Email To AR.");
            }
        }
        catch (Exception e)
        {
            Log.Error(e, "Error Sending New Customer Application Email To AR.");
        }
    }
}
