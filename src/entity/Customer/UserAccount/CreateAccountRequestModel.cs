/*
 * Holds what the create-account form collects and posts to the API, with DataAnnotations rules
 * that supply the form's error messages. Most fields carry plain Required or format checks.
 * Password also passes through ValidatePassword, which reads the PasswordPolicy set on the same
 * instance, so that policy must be in place before validation for it to take effect.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using MitaLix.ClockWorksClientPortal.Entity.Authentication;
using MitaLix.ClockWorksClientPortal.Entity.Common;

namespace MitaLix.ClockWorksClientPortal.Entity.Customer.UserAccount
{
    public class CreateAccountRequestModel
    {
        [Required(ErrorMessage = "Please enter your first name.")]
        public string FirstName { get; set; }
        [Required(ErrorMessage = "Please enter your last name.")]
        public string LastName { get; set; }
        [Required(ErrorMessage = "Please enter your email."), EmailAddress(ErrorMessage = "Please enter a valid email address.")]
        public string Email { get; set; }
        public string MobilePhoneNumber { get; set; }
        public string Department { get; set; }
        public string JobTitle { get; set; }
        [Required(ErrorMessage = "Please enter a password.")]
        [CustomValidation(typeof(CreateAccountRequestModel), nameof(ValidatePassword))]
        public string Password { get; set; }
        /// <summary>
        /// The comparison is by equality with Password, so two null values count as matching.
        /// </summary>
        [Compare(nameof(Password), ErrorMessage = "The passwords do not match.")]
        public string ConfirmedPassword { get; set; }
        /// <summary>
        /// Since the minimum and the maximum are both true, only true is in range, and an unticked
        /// box fails.
        /// </summary>
        [Range(typeof(bool), "true", "true", ErrorMessage = "Please accept the Terms of Use and Privacy Policy.")]
        public bool IAgreeToTermsAndPrivacy { get; set; }
        public bool SignUpForNewsletter { get; set; }
        /// <summary>
        /// Required only rejects null here; an empty SchoolModel with an empty Guid passes.
        /// </summary>
        [Required(ErrorMessage = "Please select your school.")]
        public SchoolModel SelectedSchool { get; set; }
        public string RedirectUri { get; set; }
        /// <summary>
        /// When this is null, or its switch is off, ValidatePassword accepts any password.
        /// </summary>
        public PasswordPolicyModel PasswordPolicy { get; set; }

        /// <summary>
        /// DataAnnotations' Validator checks Required first and skips a property's other attributes
        /// when it fails, so a null password does not reach this method through that path. For
        /// example, with a policy of 6 total and 1 of each kind, "Secret1" has 7 characters, 5
        /// lower-case, 1 upper-case and 1 digit, and passes; "Sec1t" fails on length.
        /// </summary>
        public static ValidationResult ValidatePassword(string password, ValidationContext context)
        {
            var policy = ((CreateAccountRequestModel)context.ObjectInstance).PasswordPolicy;
            if (policy?.EnforcePasswordPolicy != true
                || (password.Length >= policy.MinimumLengthTotal
                    && password.Count(char.IsLower) >= policy.MinimumLengthLowercase
                    && password.Count(char.IsUpper) >= policy.MinimumLengthUppercase
                    && password.Count(char.IsDigit) >= policy.MinimumLengthNumeric))
                return ValidationResult.Success;

            // Here the policy is known to be non-null and enforced; the error is attached to the
            // validated member, which is Password, so the form shows it beside that field.
            return new ValidationResult($"Your password must be a minimum of {policy.MinimumLengthTotal} characters and have at least "
                + $"{policy.MinimumLengthUppercase} upper-case, {policy.MinimumLengthLowercase} lower-case, and {policy.MinimumLengthNumeric} digit.",
                new[] { context.MemberName });
        }
    }
}
