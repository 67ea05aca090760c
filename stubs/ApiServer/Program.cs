// Stand-in for the ClockWorks portal API server: the school search and the user account requests of the API
// contract, over a few schools and accounts seeded here and the requests kept in memory.
using System.Collections.Concurrent;
using MitaLix.ClockWorksClientPortal.Entity.Common;
using MitaLix.ClockWorksClientPortal.Entity.Customer.UserAccount;

var schools = new (SchoolModel School, string EmailDomain)[]
{
    (new SchoolModel { SchoolId = Guid.NewGuid(), SchoolName = "Northfield University" }, "northfield.edu"),
    (new SchoolModel { SchoolId = Guid.NewGuid(), SchoolName = "Northfield Community College" }, "nfcc.edu"),
    (new SchoolModel { SchoolId = Guid.NewGuid(), SchoolName = "Lakeside Institute of Technology" }, "lakeside.edu")
};
var accounts = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase)
{
    { "jane.doe@northfield.edu", Guid.NewGuid() },
    { "sam.lee@lakeside.edu", Guid.NewGuid() }
};
var requests = new ConcurrentDictionary<Guid, CreateAccountRequestModel>();

var app = WebApplication.Create(args);

app.MapGet("api/schools/search", (string searchText, int maxResults) => schools
    .Select(s => s.School)
    .Where(s => s.SchoolName.Contains(searchText, StringComparison.OrdinalIgnoreCase))
    .Take(maxResults));

app.MapPost("api/useraccountrequests", (CreateAccountRequestModel request) =>
{
    if (accounts.TryGetValue(request.Email, out var userId))
        return Results.Ok(new CreateUserAccountRequestResultModel
        {
            FailResult = eCreateUserAccountRequestFailResultModel.AlreadyHasAccount,
            UserIdOrUserAccountRequestId = userId
        });

    var stored = requests.FirstOrDefault(r => string.Equals(r.Value.Email, request.Email, StringComparison.OrdinalIgnoreCase));
    if (stored.Value != null)
        return Results.Ok(new CreateUserAccountRequestResultModel
        {
            FailResult = eCreateUserAccountRequestFailResultModel.AlreadyHasAccountRequest,
            UserIdOrUserAccountRequestId = stored.Key
        });

    var school = schools.FirstOrDefault(s => s.School.SchoolId == request.SelectedSchool?.SchoolId);
    if (school.School == null)
        return Results.BadRequest();

    var id = Guid.NewGuid();
    requests[id] = request;
    var isSchoolEmail = request.Email.EndsWith("@" + school.EmailDomain, StringComparison.OrdinalIgnoreCase);
    if (isSchoolEmail)
        SendVerificationEmail(id, request);
    return Results.Ok(new CreateUserAccountRequestResultModel { IsSuccess = isSchoolEmail, UserIdOrUserAccountRequestId = id });
});

app.MapPost("api/useraccountrequests/{id:guid}/resendemail", (Guid id) =>
{
    if (!requests.TryGetValue(id, out var request))
        return Results.NotFound();
    SendVerificationEmail(id, request);
    return Results.Ok();
});

app.Run();

void SendVerificationEmail(Guid id, CreateAccountRequestModel request)
{
    Console.WriteLine($"Verification email to {request.Email}: please confirm your account request {id} (redirectUri {request.RedirectUri}).");
}
