namespace KeyHubShared.Classes;

/// <summary>
/// A state's sales tax, as <see cref="States.GetStateByAbbreviation"/> gives it.
/// </summary>
public class State
{
    /// <summary>
    /// The rate in percent, e.g. 5.75 for 5.75 %.
    /// </summary>
    public decimal StateTaxAmount { get; set; }

    public bool IsStateTaxExempt => StateTaxAmount == 0;
}
