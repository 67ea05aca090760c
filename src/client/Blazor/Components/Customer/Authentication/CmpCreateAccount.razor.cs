/*
 * Renders a sign-up form as a Blazor component, sends it as an account request and shows the
 * outcome in place. BuildRenderTree always emits three alert panels, whose visibility follows
 * failureResult. Below them it renders either the EditForm, whose content comes from
 * BuildCreateAccountForm with AddTextInput and a Blazored typeahead fed by SearchSchools, or a
 * thank-you message once done is set. OnInitializedAsync prepares the encoded redirectUri for the
 * sign-in link. A valid submit runs CreateAccountFormValidSubmit, which navigates away on success
 * or stores the failure kind and ID that the alerts and ResendEmailClick later read.
 */
using MitaLix.ClockWorksClientPortal.Entity.Customer.UserAccount;
using System;
using System.Threading.Tasks;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Collections.Generic;
using MitaLix.ClockWorksClientPortal.Entity.Common;
using MitaLix.Common.Client.Blazor.Components.Helpers;
using Blazored.Modal.Services;
using Blazored.Typeahead;
using MitaLix.Common.Client.Blazor.Components.Modal;
using MitaLix.ClockWorksClientPortal.Client.IService.Common.Schools;
using MitaLix.ClockWorksClientPortal.Client.IService.Customer.UserAccount;
using System.Net;
using MitaLix.ClockWorksClientPortal.Entity.Common.Adapters;

namespace MitaLix.ClockWorksClientPortal.Client.Blazor.Components.Customer.Authentication
{
    /// <summary>
    /// The markup is built by hand in BuildRenderTree rather than from a template. Every frame
    /// therefore carries a literal sequence number that must stay the same across renders so the
    /// diff can match frames. Adding an element means picking numbers that do not reuse ones
    /// already in the same method.
    /// </summary>
    public class CmpCreateAccount : ComponentBase
    {
        #region - inject services -

        /// <summary>
        /// The container sets these [Inject] properties before OnInitializedAsync runs, so any
        /// lifecycle method or handler can use them without null checks.
        /// </summary>
        [Inject]
        private ISchoolService schoolService { get; set; }
        [Inject]
        private IJSRuntime jsInterop { get; set; }

        [Inject]
        private IModalService Modal { get; set; }

        [Inject]
        private ICreateAccountService createAccountService { get; set; }

        [Inject]
        private IUserAccountRequestService userAccountRequestService { get; set; }

        [Inject]
        private NavigationManager navManager { get; set; }

        #endregion

        #region - local variables -

        /// <summary>
        /// These attributes are spread onto the EditForm through AddMultipleAttributes, so the form
        /// element gets autocomplete="new-password". AddTextInput gives each input the same value,
        /// which asks browsers not to fill the fields from saved logins.
        /// </summary>
        private IReadOnlyDictionary<string, object> editFormAttributes = new Dictionary<string, object>()
        {
            { "autocomplete", "new-password" }
        };

        /// <summary>
        /// Set once in OnInitializedAsync to the URL-encoded redirectUri query value, or "" when
        /// absent. It is appended unchanged to the sign-in link's href.
        /// </summary>
        private string redirectUri;

        /// <summary>
        /// When true, BuildRenderTree replaces the form with the thank-you message. It is set only
        /// when the service reports no success but a fail result of NoError, and nothing in this
        /// component sets it back.
        /// </summary>
        private bool done = false;

        /// <summary>
        /// null hides every alert panel. AlreadyHasAccount and AlreadyHasAccountRequest each reveal
        /// their own panel, and any other value reveals the generic "could not be submitted" panel.
        /// </summary>
        private eCreateUserAccountRequestFailResultModel? failureResult;

        /// <summary>
        /// This is the single EditForm model: every input binds to one of its properties, and
        /// DataAnnotationsValidator checks it. The policy here requires at least 6 characters in
        /// total, with at least one lower-case letter, one upper-case letter and one digit. This
        /// matches the help text rendered under the password field, so changing one means changing
        /// the other.
        /// </summary>
        private CreateAccountRequestModel _createAccountRequest = new CreateAccountRequestModel()
        {
            PasswordPolicy = new Entity.Authentication.PasswordPolicyModel()
            {
                EnforcePasswordPolicy = true,
                MinimumLengthLowercase = 1,
                MinimumLengthTotal = 6,
                MinimumLengthUppercase = 1,
                MinimumLengthNumeric = 1
            },
            ConfirmedPassword = "",
            Password = "",
            FirstName = "",
            LastName = "",
            Email = "",
            IAgreeToTermsAndPrivacy = true,
            MobilePhoneNumber = "",
            SignUpForNewsletter = true
        };

        /// <summary>
        /// Guards CreateAccountFormValidSubmit against running twice while the service call is
        /// awaited. It is cleared in that method's finally block.
        /// </summary>
        private bool _isSubmitting = false;

        private SchoolModel SelectedSchool;

        /// <summary>
        /// Holds the ID returned with a failed request. ResendEmailClick needs a non-empty value
        /// here before it asks the service to re-send.
        /// </summary>
        private Guid? failureUserIdOrUserAccountRequestId;

        #endregion

        #region - layout -

        /// <summary>
        /// All three alert panels are always emitted, and only their style changes. For example,
        /// with failureResult = AlreadyHasAccountRequest, the first and third panels get the hidden
        /// style and the second gets the visible one. The done branch uses sequences 43–49 for the
        /// form and 50 for the message, so the two cases never share a frame number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sizes the typeahead's input to match the large form-control inputs and shrinks the
            // labels. It is emitted as raw markup on every render.
            builder.AddMarkupContent(0,
                "<style type=\"text/css\">\n" +
                "    #schools {\n" +
                "        height: calc(1.5em + 1rem);\n" +
                "        padding: .5rem 1rem;\n" +
                "        font-size: 1.25rem;\n" +
                "        line-height: 1.5;\n" +
                "        border-radius: .3rem;\n" +
                "    }\n" +
                "    .blazored-typeahead__input-mask-wrapper {\n" +
                "        height: calc(1.5em + 1rem);\n" +
                "        padding: .5rem 1rem;\n" +
                "        font-size: 1.25rem;\n" +
                "        line-height: 1.5;\n" +
                "        border-radius: .3rem;\n" +
                "    }\n" +
                "    label {\n" +
                "        font-size: .8em;\n" +
                "        font-weight: bold;\n" +
                "        margin-bottom: 2px;\n" +
                "    }\n" +
                "</style>");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "style", "padding-top: 0; padding-bottom: 18px;");
            builder.AddAttribute(3, "class", "row");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-md-8 offset-md-2 shadow");
            builder.AddAttribute(6, "style", "padding-top: 36px;");

            // failure messages
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row");
            builder.AddAttribute(9, "style", "width:100%");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "id", "failAlreadyHasAccount");
            builder.AddAttribute(14, "class", "alert alert-warning");
            // CssAdapter supplies the style value for a flag that is true only when failureResult
            // equals AlreadyHasAccount.
            builder.AddAttribute(15, "style", CssAdapter.GetIsVisibleDisplayStyle(failureResult == eCreateUserAccountRequestFailResultModel.AlreadyHasAccount));
            builder.AddMarkupContent(16, "<h3>You already have an active account in the system.</h3>");
            builder.OpenElement(17, "p");
            builder.OpenElement(18, "button");
            builder.AddAttribute(19, "class", "btn btn-lg btn-primary");
            // The EventCallback is created with this as receiver, so the component re-renders
            // after LoginToYourAccountClick completes.
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoginToYourAccountClick));
            builder.AddContent(21, "Login to your account");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "id", "failAlreadyHasAccountRequest");
            builder.AddAttribute(24, "class", "alert alert-warning");
            builder.AddAttribute(25, "style", CssAdapter.GetIsVisibleDisplayStyle(failureResult == eCreateUserAccountRequestFailResultModel.AlreadyHasAccountRequest));
            builder.AddMarkupContent(26, "<h3>You have already submitted an account request.</h3>");
            builder.AddMarkupContent(27, "<p>Check your email for the verification notice we sent you.  If you cannot find the email use the button below to re-send it.</p>");
            builder.OpenElement(28, "p");
            builder.OpenElement(29, "button");
            builder.AddAttribute(30, "class", "btn btn-lg btn-primary");
            // ResendEmailClick uses the failureUserIdOrUserAccountRequestId stored by the failed
            // submit that made this panel visible.
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResendEmailClick));
            builder.AddContent(32, "Re-send verification email");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "id", "failUnknownReason");
            builder.AddAttribute(35, "class", "alert alert-warning");
            // Catches every fail value other than the two specific ones. When the service returned
            // null, failureResult holds the enum's default value, and this panel shows unless that
            // default is one of the two excluded members.
            builder.AddAttribute(36, "style", CssAdapter.GetIsVisibleDisplayStyle(failureResult.HasValue
                && failureResult.Value != eCreateUserAccountRequestFailResultModel.AlreadyHasAccount
                && failureResult.Value != eCreateUserAccountRequestFailResultModel.AlreadyHasAccountRequest));
            builder.AddMarkupContent(37, "<h3>Your account request could not be submitted at this time.</h3>");
            builder.AddMarkupContent(38, "<p>Please try again or <a href=\"/help/contactus\">contact us</a> directly for assistance.</p>");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(39, "<h1 style=\"text-align: center; color: #666666; margin-bottom: 24px;\">Welcome to ClockWork Portal.</h1>");
            builder.AddMarkupContent(40, "<h2 class=\"subheading\" style=\"color: black; background-color: #e6f7ff; margin-bottom: 24px;\">Create a new account</h2>");

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "container");

            // The form stays rendered on every path except the NoError case in
            // CreateAccountFormValidSubmit. A successful request leaves the page through
            // navigation instead.
            if (!done)
            {
                builder.OpenComponent<EditForm>(43);
                builder.AddAttribute(44, "Model", _createAccountRequest);
                builder.AddMultipleAttributes(45, editFormAttributes);
                builder.AddAttribute(46, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, CreateAccountFormValidSubmit));
                builder.AddAttribute(47, "class", "d-flex flex-column");
                builder.AddAttribute(48, "id", "createAccountForm");
                // The EditContext argument is ignored. BuildCreateAccountForm is returned as the
                // RenderFragment, and its validator and inputs pick up the context that EditForm
                // cascades.
                builder.AddAttribute(49, "ChildContent", (RenderFragment<EditContext>)(context => BuildCreateAccountForm));
                builder.CloseComponent();
            }
            else
            {
                // Once done is true this message stays until the component is created again,
                // because done is never reset.
                builder.AddMarkupContent(50,
                    "<div style=\"height: 50vh;\">" +
                    "<h1 style=\"margin-bottom: 48px; margin-top: 48px;\">Thank you for submitting your new account request!</h1>" +
                    "<div class=\"alert alert-info\" style=\"margin:18px; padding: 32px; line-height: 1.5em;\">" +
                    "Your request has been submitted.  Once it has been approved you will receive an email.  This should happen within 0-2 business days; if you have not heard back from us by then please contact us by sending an email to support@helpdesk.example" +
                    "</div>" +
                    "</div>");
            }

            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs inside EditForm. DataAnnotationsValidator and ValidationSummary must sit within it
        /// to reach the cascaded EditContext. Each field is a form-row with two half-width columns,
        /// built by AddTextInput or by a component opened directly here.
        /// </summary>
        private void BuildCreateAccountForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(1);
            builder.AddAttribute(2, "style", "list-style-type: none; color: #721c24; background-color: #f8d7da; border-color: #f5c6cb; position: relative; padding: .75rem 1.25rem; margin-bottom: 1rem; border: 1px solid transparent; border-radius: .25rem;");
            builder.CloseComponent();

            // name
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "form-row");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-md-6 pr-md-3");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "form-group");
            builder.AddMarkupContent(9, "<label for=\"createAccountFirstName\">First Name</label>");
            // Each call passes the current value, a setter and an expression for the same
            // property. This is the trio that @bind-Value would produce, and the expression lets
            // validation messages be tied to that field.
            AddTextInput(builder, 10, "createAccountFirstName", null, "", _createAccountRequest.FirstName,
                value => _createAccountRequest.FirstName = value, () => _createAccountRequest.FirstName);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "col-md-6 pl-md-3");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "form-group");
            builder.AddMarkupContent(15, "<label for=\"createAccountLastName\">Last Name</label>");
            // A null placeholder omits the attribute, while "" at the calls for first name,
            // department, email and job title renders an empty placeholder attribute.
            AddTextInput(builder, 16, "createAccountLastName", null, null, _createAccountRequest.LastName,
                value => _createAccountRequest.LastName = value, () => _createAccountRequest.LastName);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // school and department
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "form-row");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "col-md-6 pr-md-3");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "form-group");
            builder.AddMarkupContent(23, "<label for=\"schools\">Your school</label>");
            // One template renders a school by SchoolName and is reused for both the selected item
            // and the dropdown results.
            RenderFragment<SchoolModel> schoolNameTemplate = school => schoolBuilder => schoolBuilder.AddContent(0, school.SchoolName);
            builder.OpenComponent<BlazoredTypeahead<SchoolModel, SchoolModel>>(24);
            builder.AddAttribute(25, "id", "schools");
            // The typeahead calls SearchSchools with the typed text. Debounce 500 waits half a
            // second after the last keystroke before searching.
            builder.AddAttribute(26, "SearchMethod", new Func<string, Task<IEnumerable<SchoolModel>>>(SearchSchools));
            builder.AddAttribute(27, "class", "form-control form-control-lg");
            builder.AddAttribute(28, "Debounce", 500);
            // Value, ValueChanged and ValueExpression together bind the picked school to the
            // request model and let EditForm validation track the field.
            builder.AddAttribute(29, "Value", _createAccountRequest.SelectedSchool);
            builder.AddAttribute(30, "ValueChanged", EventCallback.Factory.Create<SchoolModel>(this, value => _createAccountRequest.SelectedSchool = value));
            builder.AddAttribute(31, "ValueExpression", (Expression<Func<SchoolModel>>)(() => _createAccountRequest.SelectedSchool));
            builder.AddAttribute(32, "SelectedTemplate", schoolNameTemplate);
            builder.AddAttribute(33, "ResultTemplate", schoolNameTemplate);
            builder.AddAttribute(34, "NotFoundTemplate", (RenderFragment)(notFoundBuilder => notFoundBuilder.AddContent(0, "Sorry, there weren't any search results.")));
            builder.CloseComponent();
            // Shows validation messages for SelectedSchool under the typeahead, using the same
            // expression as the typeahead's ValueExpression so both refer to one field.
            builder.OpenComponent<ValidationMessage<SchoolModel>>(35);
            builder.AddAttribute(36, "For", (Expression<Func<SchoolModel>>)(() => _createAccountRequest.SelectedSchool));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "col-md-6 pl-md-3");
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "form-group");
            builder.AddMarkupContent(41, "<label for=\"department\">Your department:</label>");
            AddTextInput(builder, 42, "department", null, "", _createAccountRequest.Department,
                value => _createAccountRequest.Department = value, () => _createAccountRequest.Department);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // email and job title
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "form-row");
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "col-md-6 pr-md-3");
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "form-group");
            builder.AddMarkupContent(49, "<label for=\"createAccountEmail\">Your (school) email</label>");
            AddTextInput(builder, 50, "createAccountEmail", null, "", _createAccountRequest.Email,
                value => _createAccountRequest.Email = value, () => _createAccountRequest.Email);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "col-md-6 pl-md-3");
            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "form-group");
            builder.AddMarkupContent(55, "<label for=\"jobTitle\">Your job title:</label>");
            AddTextInput(builder, 56, "jobTitle", null, "", _createAccountRequest.JobTitle,
                value => _createAccountRequest.JobTitle = value, () => _createAccountRequest.JobTitle);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // password
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "form-row");
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "col-md-6 pr-md-3");
            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "form-group");
            builder.AddMarkupContent(63, "<label for=\"createAccountPassword\">Password</label>");
            // Passing "password" as type masks the input. Other text fields pass null and get
            // InputText's default type.
            AddTextInput(builder, 64, "createAccountPassword", "password", null, _createAccountRequest.Password,
                value => _createAccountRequest.Password = value, () => _createAccountRequest.Password);
            // This text restates the policy set on _createAccountRequest.PasswordPolicy.
            builder.AddMarkupContent(65, "<small id=\"passwordHelp\" class=\"form-text text-muted\">Your password must be a minimum of 6 characters and have at least 1 upper-case, 1 lower-case, and 1 digit.</small>");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "col-md-6 pl-md-3");
            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "form-group");
            builder.AddMarkupContent(70, "<label for=\"createAccountPassword2\">Confirm Password</label>");
            AddTextInput(builder, 71, "createAccountPassword2", "password", "Re-enter Password", _createAccountRequest.ConfirmedPassword,
                value => _createAccountRequest.ConfirmedPassword = value, () => _createAccountRequest.ConfirmedPassword);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // terms and newsletter
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "form-row terms-of-use");
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "col");
            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "form-group");

            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", true);
            builder.AddAttribute(80, "style", "padding: 8px;");
            builder.OpenElement(81, "label");
            // The checkbox is bound like the text inputs, with value, change callback and
            // expression. Both checkboxes start checked because the model sets
            // IAgreeToTermsAndPrivacy and SignUpForNewsletter to true.
            builder.OpenComponent<InputCheckbox>(82);
            builder.AddAttribute(83, "id", "createAccountAgree");
            builder.AddAttribute(84, "Value", _createAccountRequest.IAgreeToTermsAndPrivacy);
            builder.AddAttribute(85, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _createAccountRequest.IAgreeToTermsAndPrivacy = value));
            builder.AddAttribute(86, "ValueExpression", (Expression<Func<bool>>)(() => _createAccountRequest.IAgreeToTermsAndPrivacy));
            builder.CloseComponent();
            builder.AddMarkupContent(87, " I accept the ");
            builder.AddMarkupContent(88, "<a href=\"user/policy/terms\" target=\"_blank\" title=\"Terms of use (opens in new window)\">Terms of Use</a> and ");
            builder.AddMarkupContent(89, "<a href=\"user/policy/privacy\" target=\"_blank\" title=\"Privacy policy (opens in new window)\">Privacy Policy</a>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", true);
            builder.AddAttribute(92, "style", "padding: 8px;");
            builder.OpenElement(93, "label");
            builder.OpenComponent<InputCheckbox>(94);
            builder.AddAttribute(95, "id", "signUpForNewsLetter");
            builder.AddAttribute(96, "Value", _createAccountRequest.SignUpForNewsletter);
            builder.AddAttribute(97, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _createAccountRequest.SignUpForNewsletter = value));
            builder.AddAttribute(98, "ValueExpression", (Expression<Func<bool>>)(() => _createAccountRequest.SignUpForNewsletter));
            builder.CloseComponent();
            builder.AddMarkupContent(99, " Subscribe to our newsletter ");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // submit and sign in
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "row form-row");
            builder.AddAttribute(102, "style", "padding-bottom: 18px;");
            // A plain type="submit" button makes EditForm validate on click.
            // CreateAccountFormValidSubmit runs only if validation passes.
            builder.AddMarkupContent(103, "<div class=\"col-md-6 pr-md-3\"><button style=\"max-width:320px\" class=\"btn btn-primary btn-block btn-lg\" type=\"submit\">Submit</button></div>");
            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "col-md-6 pl-md-3");
            builder.AddAttribute(106, "style", "text-align: center; padding-top: 6px;");
            builder.OpenElement(107, "span");
            builder.AddContent(108, "Already have an account? ");
            builder.OpenElement(109, "a");
            builder.AddAttribute(110, "style", "padding-left: 15px;");
            // redirectUri is already URL-encoded in OnInitializedAsync. Concatenating it keeps the
            // whole original value as one query parameter.
            builder.AddAttribute(111, "href", "/user/auth/login?redirectUri=" + redirectUri);
            builder.AddContent(112, "Sign in");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// OpenRegion gives the inner frames their own sequence space, so every call can use 0–8
        /// internally as long as each caller passes a distinct outer sequence (10, 16, 42, 50, 56,
        /// 64, 71). Null type or placeholder skips that attribute. The remaining attributes keep
        /// their fixed numbers, so the diff still lines up.
        /// </summary>
        private void AddTextInput(RenderTreeBuilder builder, int sequence, string id, string type, string placeholder,
            string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<InputText>(0);
            builder.AddAttribute(1, "autocomplete", "new-password");
            if (type != null)
                builder.AddAttribute(2, "type", type);
            builder.AddAttribute(3, "class", "form-control form-control-lg");
            builder.AddAttribute(4, "id", id);
            if (placeholder != null)
                builder.AddAttribute(5, "placeholder", placeholder);
            builder.AddAttribute(6, "Value", value);
            // The setter is wrapped with this as receiver, so each change re-renders this
            // component.
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(8, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        #endregion

        #region - local methods -

        /// <summary>
        /// These helpers call global JavaScript functions by name through IJSRuntime, and those
        /// functions must exist in the page's scripts. A missing function makes the awaited call
        /// throw a JSException.
        /// </summary>
        private async Task AddClassAsync(string elementId, string className)
        {
            await jsInterop.InvokeVoidAsync("jsFunctionsCore.addClass", elementId, className);
        }

        private async Task RemoveClassAsync(string elementId, string className)
        {
            await jsInterop.InvokeVoidAsync("jsFunctionsCore.removeClass", elementId, className);
        }

        private async Task FocusInputAsync(string elementId)
        {
            await jsInterop.InvokeVoidAsync("jsFunctionsCore.focusInput", elementId);
        }

        private async Task FocusFirstEditFormErrorInputAsync()
        {
            await jsInterop.InvokeVoidAsync("jsFunctionsCore.focusFirstEditFormErrorInput");
        }

        /// <summary>
        /// One script function handles both showing and hiding, and the bool argument picks which.
        /// </summary>
        private async Task ShowLoading()
        {
            await jsInterop.InvokeVoidAsync("showLoading", true);
        }

        private async Task HideLoading()
        {
            await jsInterop.InvokeVoidAsync("showLoading", false);
        }

        #endregion

        #region - base methods -

        /// <summary>
        /// Focus is set only after the first render, when the first-name input exists in the DOM.
        /// Later renders leave focus where the user put it.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            if (firstRender)
                await FocusInputAsync("createAccountFirstName");
        }

        /// <summary>
        /// Falls back to "" so UrlEncode always gets a non-null string. For example, "/a b?x=1"
        /// becomes "%2Fa+b%3Fx%3D1", ready to be placed inside another URL's query.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            redirectUri = WebUtility.UrlEncode(navManager.GetQueryStringParameter("redirectUri") ?? "");
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Runs only after EditForm validation passes. It sends the model once and then takes one
        /// of three outcomes: navigate on success, set done for a NoError failure, or record the
        /// fail result so an alert panel shows.
        /// </summary>
        private async Task CreateAccountFormValidSubmit()
        {
            // Runs before the re-entry check, so even a repeated click clears the "invalid" class
            // on the school input.
            await RemoveClassAsync("schools", "invalid");

            if (!_isSubmitting)
            {
                _isSubmitting = true;

                await ShowLoading();

                try
                {
                    // The query parameter is read again and encoded the same way as in
                    // OnInitializedAsync. The same encoded value is sent with the request and used
                    // in the success URL.
                    string localRedirectUri = WebUtility.UrlEncode(navManager.GetQueryStringParameter("redirectUri") ?? "");
                    _createAccountRequest.RedirectUri = localRedirectUri;

                    // The whole bound model goes to the service, including both password fields
                    // and the password policy.
                    var result = await userAccountRequestService.CreateUserAccountRequestAsync(_createAccountRequest);

                    // A null result counts as failure, because the null-conditional yields null
                    // and ?? turns it into false.
                    if (result?.IsSuccess ?? false)
                    {
                        // The returned ID becomes part of the confirmation page path, and the
                        // encoded redirect is carried along. For an ID g and redirect "", the path
                        // is /user/auth/createaccountemailsent/regid/g?redirectUri=.
                        navManager.NavigateTo($"/user/auth/createaccountemailsent/regid/{result.UserIdOrUserAccountRequestId}?redirectUri={localRedirectUri}");
                    }
                    else
                    {
                        // A null result gives a null FailResult, which does not equal NoError, so
                        // a null result falls through to the failure branch rather than to done.
                        if (result?.FailResult == eCreateUserAccountRequestFailResultModel.NoError)
                        {
                            // With IsSuccess false but no error reported, the form is swapped for
                            // the thank-you message instead of navigating.
                            done = true;
                            StateHasChanged();
                        }
                        else
                        {
                            // A null result stores the enum's default value, so failureResult
                            // always has a value after this line and one alert panel becomes
                            // visible.
                            failureResult = result?.FailResult ?? default(eCreateUserAccountRequestFailResultModel);
                            failureUserIdOrUserAccountRequestId = result?.UserIdOrUserAccountRequestId;
                            // Renders the alert now, before the finally block awaits HideLoading.
                            StateHasChanged();
                        }

                    }
                }
                finally
                {
                    // The finally block clears the guard and hides the overlay even when the
                    // service throws. The exception still propagates out of the handler.
                    _isSubmitting = false;

                    await HideLoading();
                }
            }
        }


        /// <summary>
        /// Goes to the sign-in page without the redirectUri that the in-form sign-in link carries.
        /// </summary>
        private void LoginToYourAccountClick()
        {
            navManager.NavigateTo("/user/auth/login");
        }

        /// <summary>
        /// The || chain short-circuits, so the service is called only with a non-empty ID. The
        /// error modal appears when the ID is missing, when it is empty, or when the service
        /// returns false. A successful re-send shows nothing.
        /// </summary>
        private async Task ResendEmailClick()
        {
            if (!failureUserIdOrUserAccountRequestId.HasValue || failureUserIdOrUserAccountRequestId.Value == Guid.Empty
                || !await createAccountService.ResendVerificationEmailAsync(failureUserIdOrUserAccountRequestId.Value))
            {
                ModalHelper.ShowError(Modal, "Failed to re-send email", "Something is wrong and the email cannot be re-sent.  If you cannot find the email in your inbox please contact us for assistance.");
            }
        }

        #endregion

        #region - blazored auto-complete -

        /// <summary>
        /// Forwards the typed text with a result limit of 10. The typeahead renders whatever list
        /// comes back, and shows its not-found template when the list is empty.
        /// </summary>
        private async Task<IEnumerable<SchoolModel>> SearchSchools(string searchText)
        {
            return await schoolService.SearchSchoolListAsync(searchText, 10);
        }

        #endregion
    }
}
