/*
 * Password rules for a new account: a switch that turns enforcement on, a minimum total length,
 * and minimum counts of lower-case, upper-case and digit characters, which
 * CreateAccountRequestModel.ValidatePassword checks.
 */
namespace MitaLix.ClockWorksClientPortal.Entity.Authentication
{
    public class PasswordPolicyModel
    {
        public bool EnforcePasswordPolicy { get; set; }
        public int MinimumLengthTotal { get; set; }
        public int MinimumLengthLowercase { get; set; }
        public int MinimumLengthUppercase { get; set; }
        public int MinimumLengthNumeric { get; set; }
    }
}
