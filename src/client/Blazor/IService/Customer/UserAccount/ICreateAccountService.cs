/*
 * Contract to re-send the verification email for a user or account request id, giving true when
 * the API accepts it.
 */
namespace MitaLix.ClockWorksClientPortal.Client.IService.Customer.UserAccount
{
    public interface ICreateAccountService
    {
        Task<bool> ResendVerificationEmailAsync(Guid userIdOrUserAccountRequestId);
    }
}
