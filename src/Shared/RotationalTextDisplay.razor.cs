/*
 * Shows one marketing message at a time and moves to the next every 7.5 seconds. On initialization
 * the timer starts first, then messages are fetched and filtered for the selected customer. Each
 * tick finds the displayed message's position by comparing its HTML and shows the following one,
 * wrapping to the first. The timer is released when the component is removed.
 */
using KeyHubShared.Models;
using CaltaBex.Classes;
using CaltaBex.Utilities;
using Microsoft.AspNetCore.Components;
using System.Timers;
using Timer = System.Timers.Timer;

namespace CaltaBex.Shared;

public partial class RotationalTextDisplay : IDisposable
{
    [CascadingParameter]
    public WebAppState WebAppState { get; set; }
    [Inject] Utilities.HttpClientCustomProvider.AuthorizedKeyApiHttpClient HttpClient { get; set; }
    Timer timer = new Timer();
    List<MarketingMessage> _rotationalMessages = new List<MarketingMessage>();
    string _displayingMessage = "";
    protected override async Task OnInitializedAsync()
    {
        timer.Interval = 7500;
        timer.Elapsed += TimerTick;
        timer.Start();

        await GetMessages();

        await base.OnInitializedAsync();
    }

    private async Task GetMessages()
    {
        try
        {
            // Without a selected customer and salesperson, nothing is fetched and the list stays
            // empty.
            if (WebAppState.SelectedCustomer is not null && WebAppState.SelectedCustomer.SalesPerson is not null)
            {
                var messages = await HttpClient.GetMarketingMessages();
                // Keeps messages whose division list contains the salesperson's division and whose
                // live window contains the current local time, with both bounds exclusive.
                _rotationalMessages = messages.Where(message =>  message is not null &&
                    message.CustomerDivision.Contains(WebAppState.SelectedCustomer.SalesPerson.UDF_SALES_DIV) && 
                    DateTime.Now > message.GoLiveTime &&
                        DateTime.Now < message.EndTime).ToList();
                _displayingMessage = _rotationalMessages.FirstOrDefault() is null ? "" : _rotationalMessages.FirstOrDefault()?.MessageHTML;
            }
        }
        catch (Exception ex)
        {
            // Failures are only logged; the list and the displayed text are set only after
            // filtering succeeds, so both stay as they were.
            Serilog.Log.Error(ex, "Error Getting Marketing Messages");
        }
    }

    void TimerTick(object sender, ElapsedEventArgs e)
    {
        // Example: with three messages and the second showing, FindIndex gives 1, so the next
        // index is 2. With the last showing it gives 3, which wraps to 0. Unmatched text gives -1
        // + 1 = 0, the first message. With no messages there is nothing to show.
        if (_rotationalMessages.Count == 0)
        {
            return;
        }

        var nextIndex = _rotationalMessages.FindIndex(x => x.MessageHTML == _displayingMessage) + 1;
        if (nextIndex >= _rotationalMessages.Count)
        {
            _displayingMessage = _rotationalMessages[0].MessageHTML;
        }
        else
        {
            _displayingMessage = _rotationalMessages[nextIndex].MessageHTML;
        }

        StateHasChanged();
    }

    public void Dispose() => timer.Dispose();
}
