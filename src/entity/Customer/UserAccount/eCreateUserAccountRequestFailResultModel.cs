/*
 * The reasons a request can fail; NoError is the default value, so a result whose FailResult was
 * never set reads as NoError.
 */
namespace MitaLix.ClockWorksClientPortal.Entity.Customer.UserAccount
{
    public enum eCreateUserAccountRequestFailResultModel
    {
        NoError,
        AlreadyHasAccount,
        AlreadyHasAccountRequest
    }
}
