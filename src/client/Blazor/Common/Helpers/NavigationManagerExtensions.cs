/*
 * Reads one query-string parameter from the current page URI and gives null when it is absent; a
 * key that repeats comes back with its values joined by commas, as StringValues.ToString joins
 * them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;

namespace MitaLix.Common.Client.Blazor.Components.Helpers
{
    public static class NavigationManagerExtensions
    {
        public static string GetQueryStringParameter(this NavigationManager navManager, string name)
        {
            var query = QueryHelpers.ParseQuery(navManager.ToAbsoluteUri(navManager.Uri).Query);
            return query.TryGetValue(name, out var value) ? value.ToString() : null;
        }
    }
}
