/*
 * Starts the server-rendered Blazor app, with modals and one HttpClient per scope aimed at the
 * configured API, and binds each service interface to its HTTP implementation so components
 * receive them by injection.
 */
using Blazored.Modal;
using MitaLix.ClockWorksClientPortal.Client.Blazor.Components;
using MitaLix.ClockWorksClientPortal.Client.IService.Common.Schools;
using MitaLix.ClockWorksClientPortal.Client.IService.Customer.UserAccount;
using MitaLix.ClockWorksClientPortal.Client.Service.Common.Schools;
using MitaLix.ClockWorksClientPortal.Client.Service.Customer.UserAccount;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddBlazoredModal();
// The services pass relative paths such as "api/schools/search", which resolve against this
// BaseAddress; if ApiBaseUrl is missing, new Uri throws when the first client is resolved.
builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.Configuration["ApiBaseUrl"]) });
builder.Services.AddScoped<ISchoolService, SchoolService>();
builder.Services.AddScoped<IUserAccountRequestService, UserAccountRequestService>();
builder.Services.AddScoped<ICreateAccountService, CreateAccountService>();

var app = builder.Build();

app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();
