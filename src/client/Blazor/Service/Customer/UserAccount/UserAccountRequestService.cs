/*
 * Posts a new account request to the API as JSON and returns the API's result model, or null when
 * the call fails.
 */
using System.Net.Http.Json;
using MitaLix.ClockWorksClientPortal.Client.IService.Customer.UserAccount;
using MitaLix.ClockWorksClientPortal.Entity.Customer.UserAccount;

namespace MitaLix.ClockWorksClientPortal.Client.Service.Customer.UserAccount
{
    public class UserAccountRequestService : IUserAccountRequestService
    {
        private HttpClient httpClient { get; set; }

        public UserAccountRequestService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<CreateUserAccountRequestResultModel> CreateUserAccountRequestAsync(CreateAccountRequestModel createAccountRequest)
        {
            try
            {
                // The whole model is serialized, including the password fields, the redirect URI
                // and the policy.
                var response = await httpClient.PostAsJsonAsync("api/useraccountrequests", createAccountRequest);
                // Only a 2xx answer is read as a result; any other status, such as a 400, gives
                // null, which the caller cannot tell apart from an unreachable API; a JSON body of
                // null also gives null.
                return response.IsSuccessStatusCode
                    ? await response.Content.ReadFromJsonAsync<CreateUserAccountRequestResultModel>()
                    : null;
            }
            catch (HttpRequestException)
            {
                // Transport failures such as a refused connection give the same null instead of
                // throwing.
                return null;
            }
        }
    }
}
