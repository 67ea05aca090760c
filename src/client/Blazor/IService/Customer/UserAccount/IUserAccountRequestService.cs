/*
 * Contract to submit a new account request; UserAccountRequestService implements it and gives null
 * when the request cannot be sent or is refused.
 */
using MitaLix.ClockWorksClientPortal.Entity.Customer.UserAccount;

namespace MitaLix.ClockWorksClientPortal.Client.IService.Customer.UserAccount
{
    public interface IUserAccountRequestService
    {
        Task<CreateUserAccountRequestResultModel> CreateUserAccountRequestAsync(CreateAccountRequestModel createAccountRequest);
    }
}
