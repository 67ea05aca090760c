/*
 * Runs DataAnnotations validation over a CreateAccountRequestModel that is valid apart from the
 * fields each case varies, under a policy of 6 characters with at least one lower-case letter, one
 * upper-case letter and one digit. Each row names the one member expected in error, or null for
 * none, and a Password error must also carry the message built from that policy.
 */
using System.ComponentModel.DataAnnotations;
using MitaLix.ClockWorksClientPortal.Entity.Authentication;
using MitaLix.ClockWorksClientPortal.Entity.Common;
using MitaLix.ClockWorksClientPortal.Entity.Customer.UserAccount;
using Xunit;

namespace MitaLix.ClockWorksClientPortal.Tests
{
    public class CreateAccountRequestModelTests
    {
        /// <summary>
        /// Worked cases: "Sec1t" has 5 characters, under 6; "secret1" has no upper-case letter;
        /// "SECRET1" has no lower-case letter; "Secrets" has no digit; "abc" passes because the
        /// policy is off for that row; "Secret1" meets all four minimums.
        /// </summary>
        [Theory]
        [InlineData("Secret1", "Secret1", true, true, "ann@northfield.edu", null)]
        [InlineData("Sec1t", "Sec1t", true, true, "ann@northfield.edu", "Password")]
        [InlineData("secret1", "secret1", true, true, "ann@northfield.edu", "Password")]
        [InlineData("SECRET1", "SECRET1", true, true, "ann@northfield.edu", "Password")]
        [InlineData("Secrets", "Secrets", true, true, "ann@northfield.edu", "Password")]
        [InlineData("abc", "abc", false, true, "ann@northfield.edu", null)]
        [InlineData("Secret1", "Secret2", true, true, "ann@northfield.edu", "ConfirmedPassword")]
        [InlineData("Secret1", "Secret1", true, false, "ann@northfield.edu", "IAgreeToTermsAndPrivacy")]
        [InlineData("Secret1", "Secret1", true, true, "not-an-email", "Email")]
        public void ValidationRulesOfTheRequest(string password, string confirmedPassword, bool enforcePolicy, bool agree, string email, string memberInError)
        {
            var model = new CreateAccountRequestModel()
            {
                FirstName = "Ann",
                LastName = "Lee",
                Email = email,
                Password = password,
                ConfirmedPassword = confirmedPassword,
                IAgreeToTermsAndPrivacy = agree,
                SelectedSchool = new SchoolModel(),
                PasswordPolicy = new PasswordPolicyModel()
                {
                    EnforcePasswordPolicy = enforcePolicy,
                    MinimumLengthTotal = 6,
                    MinimumLengthLowercase = 1,
                    MinimumLengthUppercase = 1,
                    MinimumLengthNumeric = 1
                }
            };
            var results = new List<ValidationResult>();

            // Passing true makes the Validator run every attribute, not just Required, so Compare,
            // Range, EmailAddress and the custom password check all take part.
            Validator.TryValidateObject(model, new ValidationContext(model), results, true);

            // The member names of all results are flattened, so a case passes only if exactly that
            // one member fails, or, when none is named, nothing fails.
            Assert.Equal(memberInError == null ? new string[0] : new[] { memberInError }, results.SelectMany(r => r.MemberNames));
            // The number 6 in the message comes from MinimumLengthTotal in this row's policy.
            if (memberInError == "Password")
                Assert.StartsWith("Your password must be a minimum of 6 characters", results[0].ErrorMessage);
        }
    }
}
