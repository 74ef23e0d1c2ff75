namespace KeyHubShared.Classes;

/// <summary>
/// The state sales tax of the 50 states and the District of Columbia, by postal abbreviation.
/// </summary>
public class States
{
    /// <summary>
    /// State-level sales tax rate in percent; 0 where the state has no sales tax.
    /// </summary>
    private static readonly Dictionary<string, decimal> StateTaxRates = new()
    {
        ["AL"] = 4m, ["AK"] = 0m, ["AZ"] = 5.6m, ["AR"] = 6.5m, ["CA"] = 7.25m, ["CO"] = 2.9m,
        ["CT"] = 6.35m, ["DE"] = 0m, ["DC"] = 6m, ["FL"] = 6m, ["GA"] = 4m, ["HI"] = 4m,
        ["ID"] = 6m, ["IL"] = 6.25m, ["IN"] = 7m, ["IA"] = 6m, ["KS"] = 6.5m, ["KY"] = 6m,
        ["LA"] = 5m, ["ME"] = 5.5m, ["MD"] = 6m, ["MA"] = 6.25m, ["MI"] = 6m, ["MN"] = 6.875m,
        ["MS"] = 7m, ["MO"] = 4.225m, ["MT"] = 0m, ["NE"] = 5.5m, ["NV"] = 6.85m, ["NH"] = 0m,
        ["NJ"] = 6.625m, ["NM"] = 4.875m, ["NY"] = 4m, ["NC"] = 4.75m, ["ND"] = 5m, ["OH"] = 5.75m,
        ["OK"] = 4.5m, ["OR"] = 0m, ["PA"] = 6m, ["RI"] = 7m, ["SC"] = 6m, ["SD"] = 4.2m,
        ["TN"] = 7m, ["TX"] = 6.25m, ["UT"] = 6.1m, ["VT"] = 6m, ["VA"] = 5.3m, ["WA"] = 6.5m,
        ["WV"] = 6m, ["WI"] = 5m, ["WY"] = 4m
    };

    /// <summary>
    /// The state for an upper-case abbreviation such as "OH"; null for an unknown one.
    /// </summary>
    public State GetStateByAbbreviation(string abbreviation)
    {
        if (abbreviation == null || !StateTaxRates.TryGetValue(abbreviation, out var rate))
        {
            return null;
        }

        return new State { StateTaxAmount = rate };
    }
}
