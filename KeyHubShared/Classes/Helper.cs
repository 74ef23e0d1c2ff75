/*
 * Implements IHelper's split of a search term; a null term gives ("", "") and runs of spaces
 * collapse to one.
 */
using KeyHubShared.Interfaces;

namespace KeyHubShared.Classes;

public class Helper : IHelper
{
    public (string, string) SearchTermProcessor(string searchTerm)
    {
        var words = (searchTerm ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A lone word is never split off, so "25" gives ("25", "").
        if (words.Length > 1 && char.IsDigit(words[^1][0]))
        {
            return (string.Join(' ', words[..^1]).ToLower(), words[^1]);
        }

        return (string.Join(' ', words).ToLower(), "");
    }
}
