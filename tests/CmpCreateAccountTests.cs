extern alias ApiServer;
using Blazored.Modal;
using Bunit;
using Microsoft.AspNetCore.Components;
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
        private readonly HttpClient api = new WebApplicationFactory<ApiServer::Program>().CreateClient();

        private IRenderedComponent<CmpCreateAccount> RenderPage(HttpClient requestApi = null, HttpClient resendApi = null)
        {
            JSInterop.Mode = JSRuntimeMode.Loose;
            Services.AddSingleton<ISchoolService>(new SchoolService(api));
            Services.AddSingleton<IUserAccountRequestService>(new UserAccountRequestService(requestApi ?? api));
            Services.AddSingleton<ICreateAccountService>(new CreateAccountService(resendApi ?? api));
            Services.AddBlazoredModal();
            Services.GetRequiredService<NavigationManager>().NavigateTo("/user/auth/createaccount?redirectUri=/home");
            return Render<CmpCreateAccount>();
        }

        [Fact]
        public void OpeningThePageShowsTheFormFocusesFirstNameAndCarriesRedirectUri()
        {
            var cut = RenderPage();

            Assert.Single(cut.FindAll("form#createAccountForm"));
            Assert.Equal("createAccountFirstName", JSInterop.VerifyInvoke("jsFunctionsCore.focusInput").Arguments[0]);
            Assert.Equal("/user/auth/login?redirectUri=%2Fhome", cut.FindAll("a").Single(a => a.TextContent == "Sign in").GetAttribute("href"));
        }

        [Fact]
        public void TypingInYourSchoolListsTheMatchingSchoolsAndAClickPicksOne()
        {
            var cut = RenderPage();
            cut.Find("form").Submit();
            Assert.Equal("Please select your school.", cut.Find("div.validation-message").TextContent);

            cut.Find("#schools").Input("NORTH");
            cut.WaitForAssertion(() => Assert.Equal(new[] { "Northfield University", "Northfield Community College" },
                cut.FindAll(".blazored-typeahead__result").Select(r => r.TextContent)), TimeSpan.FromSeconds(5));
            cut.FindAll(".blazored-typeahead__result")[1].Click();
            Assert.Equal("Northfield Community College", cut.Find(".blazored-typeahead__input-mask-wrapper").TextContent);
            Assert.Empty(cut.FindAll("div.validation-message"));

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

            Assert.Equal(new[] { "Please enter your first name.", "Please enter your last name.", "Please enter your email.",
                "Please enter a password.", "Please select your school." }, cut.FindAll(".validation-errors li").Select(li => li.TextContent));
            JSInterop.VerifyNotInvoke("showLoading");
        }
    }
}
