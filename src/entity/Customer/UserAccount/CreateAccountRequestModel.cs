using MitaLix.ClockWorksClientPortal.Entity.Authentication;
using MitaLix.ClockWorksClientPortal.Entity.Common;

namespace MitaLix.ClockWorksClientPortal.Entity.Customer.UserAccount
{
    public class CreateAccountRequestModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobilePhoneNumber { get; set; }
        public string Department { get; set; }
        public string JobTitle { get; set; }
        public string Password { get; set; }
        public string ConfirmedPassword { get; set; }
        public bool IAgreeToTermsAndPrivacy { get; set; }
        public bool SignUpForNewsletter { get; set; }
        public SchoolModel SelectedSchool { get; set; }
        public string RedirectUri { get; set; }
        public PasswordPolicyModel PasswordPolicy { get; set; }
    }
}
