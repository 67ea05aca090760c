/*
 * Drives the create-account page through bUnit against the stub API server, which
 * WebApplicationFactory hosts in memory, using the real HTTP services. RenderPage registers those
 * services and sets the starting URI before the first render, FillAndSubmit completes a valid form
 * and picks a school, and the tests then check alerts, navigation and recorded JavaScript calls.
 * Outcomes follow the stub server's seeded data: a northfield.edu address succeeds, other
 * addresses leave a pending request, and a seeded email hits an existing account. Timed waits
 * allow for the typeahead's 300 ms debounce and the asynchronous HTTP round trips.
 */
extern alias ApiServer;
using Blazored.Modal;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using MitaLix.ClockWorksClientPortal.Client.Blazor.Components.Customer.Authentication;
using MitaLix.ClockWorksClientPortal.Client.IService.Common.Schools;
using MitaLix.ClockWorksClientPortal.Client.IService.Customer.UserAccount;
using MitaLix.ClockWorksClientPortal.Client.Service.Common.Schools;
using MitaLix.ClockWorksClientPortal.Client.Service.Customer.UserAccount;
using Xunit;

namespace MitaLix.ClockWorksClientPortal.Tests
{
    public class CmpCreateAccountTests : BunitContext
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own server with
        /// fresh random school ids and an empty request store; the extern alias tells the stub
        /// server's Program apart from the client's.
        /// </summary>
        private readonly HttpClient api = new WebApplicationFactory<ApiServer::Program>().CreateClient();

        private IRenderedComponent<CmpCreateAccount> RenderPage(HttpClient requestApi = null, HttpClient resendApi = null)
        {
            // In Loose mode, JavaScript calls the test has not set up return defaults instead of
            // throwing, and they are still recorded for VerifyInvoke and Invocations.
            JSInterop.Mode = JSRuntimeMode.Loose;
            Services.AddSingleton<ISchoolService>(new SchoolService(api));
            Services.AddSingleton<IUserAccountRequestService>(new UserAccountRequestService(requestApi ?? api));
            Services.AddSingleton<ICreateAccountService>(new CreateAccountService(resendApi ?? api));
            Services.AddBlazoredModal();
            // This runs before Render, so the page starts at this URI with redirectUri=/home in
            // the query, which the tests later expect back escaped as %2Fhome.
            Services.GetRequiredService<NavigationManager>().NavigateTo("/user/auth/createaccount?redirectUri=/home");
            return Render<CmpCreateAccount>();
        }

        private static void FillAndSubmit(IRenderedComponent<CmpCreateAccount> cut, string email)
        {
            cut.Find("#createAccountFirstName").Change("Ann");
            cut.Find("#createAccountLastName").Change("Lee");
            cut.Find("#createAccountEmail").Change(email);
            cut.Find("#createAccountPassword").Change("Secret1");
            cut.Find("#createAccountPassword2").Change("Secret1");
            // Only "Northfield University" contains this text, so the first result is that school,
            // whose domain is northfield.edu.
            cut.Find("#schools").Input("Northfield University");
            // The wait covers the typeahead's debounce and the search call; the mask wrapper then
            // appears, because Value is set and editing is off.
            cut.WaitForElement(".blazored-typeahead__result", TimeSpan.FromSeconds(5)).Click();
            cut.WaitForElement(".blazored-typeahead__input-mask-wrapper");
            cut.Find("form").Submit();
        }

        private static void AssertShown(IRenderedComponent<CmpCreateAccount> cut, string alertId)
        {
            // "display: block;" is the style CssAdapter gives for a visible element, so this waits
            // until the named alert becomes visible.
            cut.WaitForAssertion(() => Assert.Equal("display: block;", cut.Find("#" + alertId).GetAttribute("style")), TimeSpan.FromSeconds(5));
        }

        [Fact]
        public void OpeningThePageShowsTheFormFocusesFirstNameAndCarriesRedirectUri()
        {
            var cut = RenderPage();

            Assert.Single(cut.FindAll("form#createAccountForm"));
            Assert.Equal("createAccountFirstName", JSInterop.VerifyInvoke("jsFunctionsCore.focusInput").Arguments[0]);
            // The link keeps the redirect target, escaped, on the way to the login page.
            Assert.Equal("/user/auth/login?redirectUri=%2Fhome", cut.FindAll("a").Single(a => a.TextContent == "Sign in").GetAttribute("href"));
        }

        [Fact]
        public void TypingInYourSchoolListsTheMatchingSchoolsAndAClickPicksOne()
        {
            var cut = RenderPage();
            // An empty submit makes the school message appear, so the later pick can be shown to
            // clear it.
            cut.Find("form").Submit();
            Assert.Equal("Please select your school.", cut.Find("div.validation-message").TextContent);

            // The server matches ignoring case and keeps its seeded order, so both Northfield
            // schools match and Lakeside does not.
            cut.Find("#schools").Input("NORTH");
            cut.WaitForAssertion(() => Assert.Equal(new[] { "Northfield University", "Northfield Community College" },
                cut.FindAll(".blazored-typeahead__result").Select(r => r.TextContent)), TimeSpan.FromSeconds(5));
            // Picking the second result notifies the EditContext, which is why the validation
            // message disappears.
            cut.FindAll(".blazored-typeahead__result")[1].Click();
            Assert.Equal("Northfield Community College", cut.WaitForElement(".blazored-typeahead__input-mask-wrapper").TextContent);
            Assert.Empty(cut.FindAll("div.validation-message"));

            // A click on the mask sets editing, which brings the input back; a search with no
            // match gives an empty list, which shows the not-found text.
            cut.Find(".blazored-typeahead__input-mask-wrapper").Click();
            cut.Find("#schools").Input("no such school");
            cut.WaitForAssertion(() => Assert.Equal("Sorry, there weren't any search results.",
                cut.Find(".blazored-typeahead__results").TextContent), TimeSpan.FromSeconds(5));
        }

        [Fact]
        public void SubmittingTheEmptyFormListsEachBrokenRuleAndSendsNothing()
        {
            var cut = RenderPage();

            cut.Find("form").Submit();

            // The expected list holds the five Required messages, in the order of the properties.
            Assert.Equal(new[] { "Please enter your first name.", "Please enter your last name.", "Please enter your email.",
                "Please enter a password.", "Please select your school." }, cut.FindAll(".validation-errors li").Select(li => li.TextContent));
            // No recorded showLoading call means the submit stopped before any loading step or
            // request.
            JSInterop.VerifyNotInvoke("showLoading");
        }

        [Fact]
        public void SubmittingASchoolEmailGoesToTheEmailSentPageWithLoadingShownAndHidden()
        {
            var cut = RenderPage();
            var navManager = Services.GetRequiredService<NavigationManager>();

            FillAndSubmit(cut, "ann@northfield.edu");

            // A northfield.edu address gets IsSuccess with a new request id (a 36-character Guid),
            // which appears in the path along with the escaped redirect.
            cut.WaitForAssertion(() => Assert.Matches("/user/auth/createaccountemailsent/regid/[0-9a-f-]{36}\\?redirectUri=%2Fhome$", navManager.Uri),
                TimeSpan.FromSeconds(5));
            // showLoading is called exactly twice, with true first and then false.
            Assert.Equal(new object[] { true, false }, JSInterop.Invocations["showLoading"].Select(i => i.Arguments[0]));
        }

        [Fact]
        public void SubmittingAnotherEmailShowsTheThankYouPanelInPlaceOfTheForm()
        {
            var cut = RenderPage();

            // example.org is not the picked school's domain, so the stub stores the request but
            // answers IsSuccess false.
            FillAndSubmit(cut, "ann@example.org");

            cut.WaitForAssertion(() => Assert.Contains("Thank you for submitting your new account request!", cut.Markup), TimeSpan.FromSeconds(5));
            Assert.Empty(cut.FindAll("form"));
        }

        [Fact]
        public void SubmittingTheEmailOfAnAccountShowsItsAlertWhoseButtonGoesToLogin()
        {
            var cut = RenderPage();

            // The stub looks up accounts without regard to case, so this upper-case address
            // matches the seeded account.
            FillAndSubmit(cut, "JANE.DOE@northfield.edu");

            AssertShown(cut, "failAlreadyHasAccount");
            cut.FindAll("button").Single(b => b.TextContent == "Login to your account").Click();
            // EndsWith shows that this button's navigation carries no redirectUri query.
            Assert.EndsWith("/user/auth/login", Services.GetRequiredService<NavigationManager>().Uri);
        }

        /// <summary>
        /// In both cases UserAccountRequestService returns null: port 1 refuses the connection,
        /// which raises HttpRequestException, and a 400 is not a success status.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ARequestThatCannotBeSubmittedShowsItsAlert(bool apiUnreachable)
        {
            // a restarted API server no longer knows the school that was picked, and answers 400
            var cut = RenderPage(apiUnreachable
                ? new HttpClient() { BaseAddress = new Uri("http://localhost:1/") }
                : new WebApplicationFactory<ApiServer::Program>().CreateClient());

            FillAndSubmit(cut, "ann@northfield.edu");

            AssertShown(cut, "failUnknownReason");
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task SubmittingAStoredRequestAgainShowsItsAlertAndReSendsTheEmail(bool apiRestarted)
        {
            // After a restart, the re-send goes to a second server whose request store is empty,
            // so it answers 404 and ResendVerificationEmailAsync gives false.
            var cut = RenderPage(resendApi: apiRestarted ? new WebApplicationFactory<ApiServer::Program>().CreateClient() : null);
            // The container is rendered before any Show, so it has already subscribed to the modal
            // service it shares with the page through this context's services.
            var modal = Render<BlazoredModal>();
            // A non-school email stores the request, and the test waits until the form gives way
            // to the thank-you panel.
            FillAndSubmit(cut, "bob@example.org");
            cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("form")), TimeSpan.FromSeconds(5));
            // A fresh page on the same services and server, so the same email now matches the
            // stored request.
            var again = Render<CmpCreateAccount>();

            FillAndSubmit(again, "bob@example.org");
            AssertShown(again, "failAlreadyHasAccountRequest");
            // The click is awaited so the re-send call finishes before the modal is checked.
            await again.FindAll("button").Single(b => b.TextContent == "Re-send verification email").ClickAsync(new MouseEventArgs());

            if (apiRestarted)
            {
                Assert.Equal("Failed to re-send email", modal.Find(".blazored-modal h3").TextContent);
                modal.Find(".blazored-modal button").Click();
            }
            // On failure the Close button clears the content and the container renders nothing; on
            // success no modal was ever shown, so this holds in both cases.
            Assert.Empty(modal.FindAll(".blazored-modal"));
        }
    }
}
