/*
 * Holds the injected HttpClient and exposes it unchanged through Client.
 */
namespace CaltaBex.Utilities.HttpClientCustomProvider;

public class KeyApiHttpClient
{
    public HttpClient Client { get; }

    public KeyApiHttpClient(HttpClient httpClient)
    {
        Client = httpClient;
    }
}
