/*
 * Searches schools through the API's GET api/schools/search and turns the JSON array it returns
 * into SchoolModel objects.
 */
using System.Net.Http.Json;
using MitaLix.ClockWorksClientPortal.Client.IService.Common.Schools;
using MitaLix.ClockWorksClientPortal.Entity.Common;

namespace MitaLix.ClockWorksClientPortal.Client.Service.Common.Schools
{
    public class SchoolService : ISchoolService
    {
        private HttpClient httpClient { get; set; }

        public SchoolService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<IEnumerable<SchoolModel>> SearchSchoolListAsync(string searchText, int maxResults)
        {
            // EscapeDataString keeps spaces or an ampersand in the text from breaking the query,
            // and it throws on a null searchText; GetFromJsonAsync throws HttpRequestException on
            // a non-success status.
            return await httpClient.GetFromJsonAsync<List<SchoolModel>>(
                $"api/schools/search?searchText={Uri.EscapeDataString(searchText)}&maxResults={maxResults}");
        }
    }
}
