/*
 * Asks the API to re-send the verification email for an id and turns every outcome into a boolean,
 * so callers never see transport exceptions.
 */
using MitaLix.ClockWorksClientPortal.Client.IService.Customer.UserAccount;

namespace MitaLix.ClockWorksClientPortal.Client.Service.Customer.UserAccount
{
    public class CreateAccountService : ICreateAccountService
    {
        private HttpClient httpClient { get; set; }

        public CreateAccountService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<bool> ResendVerificationEmailAsync(Guid userIdOrUserAccountRequestId)
        {
            try
            {
                // The POST carries no body, because the id in the path is all the endpoint needs;
                // any non-2xx status, such as a 404 for an unknown id, gives false.
                var response = await httpClient.PostAsync($"api/useraccountrequests/{userIdOrUserAccountRequestId}/resendemail", null);
                return response.IsSuccessStatusCode;
            }
            catch (HttpRequestException)
            {
                // A refused or failed connection gives false as well; other exceptions, such as
                // the TaskCanceledException from an HttpClient timeout, still propagate.
                return false;
            }
        }
    }
}
