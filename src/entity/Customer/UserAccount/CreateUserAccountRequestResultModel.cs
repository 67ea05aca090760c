/*
 * The API's answer to an account request: success or not, the reason for a failure, and the id of
 * the existing user or request, which the re-send call uses.
 */
using System;

namespace MitaLix.ClockWorksClientPortal.Entity.Customer.UserAccount
{
    public class CreateUserAccountRequestResultModel
    {
        public bool IsSuccess { get; set; }
        public eCreateUserAccountRequestFailResultModel FailResult { get; set; }
        public Guid? UserIdOrUserAccountRequestId { get; set; }
    }
}
