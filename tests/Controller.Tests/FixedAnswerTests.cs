/*
 * Checks routes whose answers do not depend on stored data: role gates, empty replies, echoes and
 * fixed values. Clients are made per request, either anonymous or with a role from the factory.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Controller.Tests;

[Collection("api")]
public class FixedAnswerTests(ApiFactory factory)
{
    [Fact]
    public async Task AdminUsersNeedsTheAdminRole()
    {
        // No token gives 401, a token with the wrong role gives 403, and the Admin role receives a
        // fixed two-value list.
        Assert.Equal(HttpStatusCode.Unauthorized, (await factory.CreateClient().GetAsync("api/admin/users")).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await factory.ClientWithRole("CourseAdmin").GetAsync("api/admin/users")).StatusCode);
        var users = await factory.ClientWithRole("Admin").GetFromJsonAsync<string[]>("api/admin/users");
        Assert.Equal(new[] { "value1", "value2" }, users);
    }

    [Fact]
    public async Task RoutesWithoutAllowAnonymousNeedAToken()
    {
        // An empty JSON object is enough, because only authorisation is being checked.
        var body = JsonContent.Create(new { });
        Assert.Equal(HttpStatusCode.Unauthorized,
            (await factory.CreateClient().PutAsync("api/authentication/update_termcondition_fleetmanager", body)).StatusCode);
        Assert.Equal(HttpStatusCode.OK,
            (await factory.ClientWithRole("User").PutAsync("api/authentication/update_termcondition_fleetmanager", body)).StatusCode);
    }

    [Fact]
    public async Task DocumentedEmptyRoutesAnswerOkWithNoBody()
    {
        var anonymous = factory.CreateClient();
        var signedIn = factory.ClientWithRole("User");
        // These routes, whether anonymous or signed in, all answer 200 with an empty body.
        var answers = new[]
        {
            await anonymous.PostAsJsonAsync("api/Superadmin/login", new { Email = "a@b.c", Password = "x" }),
            await anonymous.GetAsync("api/authentication/check-domain?domainName=x"),
            await signedIn.GetAsync("api/Marketplace/coursebyid?courseAdminId=4&typeid=2"),
            await signedIn.GetAsync("api/Notification/user/7"),
            await signedIn.PostAsJsonAsync("api/Trip/create_trip", new { }),
            await signedIn.GetAsync("api/PricingPlan/active-count")
        };
        foreach (var answer in answers)
        {
            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
            Assert.Equal("", await answer.Content.ReadAsStringAsync());
        }
    }

    [Fact]
    public async Task NotificationRejectsANonNumericUserId()
    {
        // A non-numeric user segment is refused with 400, unlike the numeric 7 above, which
        // answers 200.
        var answer = await factory.ClientWithRole("User").GetAsync("api/Notification/user/x");
        Assert.Equal(HttpStatusCode.BadRequest, answer.StatusCode);
    }

    [Fact]
    public async Task CreatePricePlanEchoesThePostedPlan()
    {
        // The reply repeats the posted plan name and amount.
        var answer = await factory.ClientWithRole("User")
            .PostAsJsonAsync("api/PricingPlan/create_priceplan", new { planname = "Gold", amount = 12.5 });
        var plan = await answer.Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal("Gold", plan.GetProperty("planname").GetString());
        Assert.Equal(12.5, plan.GetProperty("amount").GetDouble());
    }

    [Fact]
    public async Task TruckLookupAnswersP()
    {
        var answer = await factory.ClientWithRole("User").PostAsJsonAsync("api/truck/get_truckby_id", new { });
        // The body is exactly the single character p.
        Assert.Equal("p", await answer.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task WeatherForecastReturnsFiveDays()
    {
        var days = await factory.ClientWithRole("User").GetFromJsonAsync<JsonElement[]>("WeatherForecast");
        // The forecast returns five entries.
        Assert.Equal(5, days.Length);
    }
}
