namespace KeyHubShared.Interfaces;

public interface IHelper
{
    /// <summary>
    /// Splits a search into its name part, in lower case, and its strength part: a last word that
    /// starts with a digit ("Levo 25" gives ("levo", "25")), or "" when there is none ("levo" gives ("levo", "")).
    /// </summary>
    (string, string) SearchTermProcessor(string searchTerm);
}
