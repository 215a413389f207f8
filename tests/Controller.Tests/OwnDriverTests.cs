/*
 * Integration tests drive the own-driver API over HTTP through a client made by the shared
 * ApiFactory, covering registration, login, mailed one-time codes, password reset, trips, operator
 * records and user deletion. Small helpers post JSON or multipart forms and read each response
 * body as a JsonElement whatever its status code, so tests check status and message fields inside
 * the body as well as HTTP codes. SignedIn registers, logs in and puts the bearer token on the
 * client's default headers, so it must run before calls that need a signed-in user. Steps that
 * rely on mail read codes from factory.Mail, taking messages in the order they were sent.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Controller.Tests;

/// <summary>
/// Under xUnit, tests in the "api" collection run one at a time rather than in parallel with each
/// other.
/// </summary>
[Collection("api")]
public class OwnDriverTests(ApiFactory factory)
{
    private readonly HttpClient _client = factory.CreateClient();

    private const string Users = "api/Userlogin_Carai/", Trips = "api/TripOwnDriver/";

    private static async Task<JsonElement> Json(HttpResponseMessage response) => await response.Content.ReadFromJsonAsync<JsonElement>();

    private async Task<JsonElement> Post(string route, object body) => await Json(await _client.PostAsJsonAsync(route, body));

    private static MultipartFormDataContent Form(params (string Name, string Value)[] fields)
    {
        var form = new MultipartFormDataContent();
        foreach (var (name, value) in fields)
            form.Add(new StringContent(value), name);
        return form;
    }

    /// <summary>
    /// The default password is the one SignedIn logs in with, and the reply carries the new user id
    /// in "data".
    /// </summary>
    private async Task<JsonElement> Register(string email, string password = "Secret1!") =>
        await Json(await _client.PostAsync(Users + "register_user", Form(("name", "Dan"), ("email", email), ("password", password))));

    /// <summary>Registers and signs in a user; the client then carries their token.</summary>
    private async Task<int> SignedIn(string email)
    {
        await Register(email);
        var login = (await Post(Users + "user_login", new { Email = email, Password = "Secret1!" })).GetProperty("data");
        // Later requests from this client carry the token until the header is replaced.
        _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", login.GetProperty("access_token").GetString());
        return login.GetProperty("user_id").GetInt32();
    }

    [Fact]
    public async Task RegistrationNeedsTheRequiredFieldsAndAFreshEmail()
    {
        Assert.Equal(1, (await Register("reg@example.com")).GetProperty("status").GetInt32());
        // Registering the same address again in upper case is rejected, so the duplicate check
        // ignores case.
        Assert.Equal("Email is already registered.", (await Register("REG@example.com")).GetProperty("message").GetString());
        // Leaving out only the email is enough to get the required-fields message.
        var missing = await Json(await _client.PostAsync(Users + "register_user", Form(("name", "Eve"), ("password", "x"))));
        Assert.Equal("Name, email and password are required.", missing.GetProperty("message").GetString());
    }

    [Fact]
    public async Task AWrongPasswordGetsNoToken()
    {
        await Register("pw@example.com");
        var login = await Post(Users + "user_login", new { Email = "pw@example.com", Password = "Secret2!" });
        Assert.Equal("Invalid email or password.", login.GetProperty("message").GetString());
    }

    [Fact]
    public async Task TheMailedCodeVerifiesAndAMailedRequestIdResetsThePassword()
    {
        await Register("code@example.com");
        await Post(Users + "userrequest_otp", new { Email = "code@example.com" });
        // NextMessage waits up to 20 seconds for the next mail, and the six digits after "code is"
        // are taken as the code.
        var code = Regex.Match(await factory.Mail.NextMessage(), @"code is (\d{6})").Groups[1].Value;
        // This picks a code that cannot equal the mailed one: 123456, or 654321 when the mail
        // itself said 123456.
        var wrong = await Post(Users + "userverify_otp", new { email = "code@example.com", otp = code == "123456" ? "654321" : "123456" });
        Assert.Equal("OTP DO NOT MATCHED !", wrong.GetProperty("message").GetString());
        Assert.Equal(1, (await Post(Users + "userverify_otp", new { email = "code@example.com", otp = code })).GetProperty("status").GetInt32());

        await Post(Users + "userforgot_password", new { email = "code@example.com" });
        // Wrapped mail lines end in "=" plus CRLF, and removing those rejoins a 32-character hex
        // request id that was split across lines before it is matched.
        var requestId = Regex.Match((await factory.Mail.NextMessage()).Replace("=\r\n", ""), "[0-9a-f]{32}").Value;
        var reset = new { email = "code@example.com", request_id = requestId, password = "Changed1!" };
        Assert.Equal(1, (await Post(Users + "userreset_password", reset)).GetProperty("status").GetInt32());
        // Sending the same request id a second time gives status 0, so an id resets the password
        // only once, and the login that follows proves the new password works.
        Assert.Equal(0, (await Post(Users + "userreset_password", reset)).GetProperty("status").GetInt32());
        Assert.Equal(1, (await Post(Users + "user_login", new { Email = "code@example.com", Password = "Changed1!" })).GetProperty("status").GetInt32());
    }

    [Fact]
    public async Task AStartedAndEndedTripShowsOnTheDashboardAndList()
    {
        var userId = await SignedIn("trip@example.com");
        // The create_trip body is the bare trip id as a JSON number.
        var tripId = await Post(Trips + "create_trip", new { user_id = userId, source = "Perth", destination = "Albany" });
        await _client.PutAsJsonAsync(Trips + "update_owndriverstartdate", new { trip_id = tripId.GetInt32() });
        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsJsonAsync(Trips + "update_owndriverenddate", new { trip_id = tripId.GetInt32() })).StatusCode);
        // Ending trip id 0 gets 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await _client.PutAsJsonAsync(Trips + "update_owndriverenddate", new { trip_id = 0 })).StatusCode);

        var dashboard = await _client.GetFromJsonAsync<JsonElement>(Trips + $"get_dashboardowndriver?id={userId}");
        // One trip that was started and then ended counts as one completed trip and is listed with
        // status Completed.
        Assert.Equal(1, dashboard.GetProperty("completed_trips").GetInt32());
        var trips = await _client.GetFromJsonAsync<JsonElement>(Trips + $"get_tripallowndriver?userid={userId}");
        Assert.Equal("Completed", trips.GetProperty("trips")[0].GetProperty("status").GetString());
        Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync(Trips + "get_dashboardowndriver?id=0")).StatusCode);
    }

    [Fact]
    public async Task ServiceManagerDriverAndVehicleAreUpdatedAndRead()
    {
        var userId = await SignedIn("op@example.com");
        await _client.PostAsJsonAsync(Trips + "create_opservicemanager", new { user_id = userId, name = "Sam", email = "sam@example.com" });
        var managerId = (await _client.GetFromJsonAsync<JsonElement>(Trips + $"get_opservicemanagerdetail?user_id={userId}")).GetProperty("id").GetInt32();
        await _client.PutAsJsonAsync(Trips + "update_opservicemanager", new { id = managerId, name = "Samuel" });

        await _client.PutAsync(Trips + "update_opdriver", Form(("user_id", userId.ToString()), ("licence_no", "L-9")));
        // With vc_id 0 and a registration number, the vehicle then shows up first in the driver's
        // vehicle list read below.
        var vehicle = Form(("vc_id", "0"), ("user_id", userId.ToString()), ("registration_no", "ABC123"));
        // A two-byte file with a name fills the image part, and its content is never checked.
        vehicle.Add(new ByteArrayContent([1, 2]), "vehicle_image", "truck.jpg");
        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsync(Trips + "update_opvehicle", vehicle)).StatusCode);

        var driver = await Post(Trips + "get_opdriverdetail", new { user_id = userId });
        Assert.Equal("L-9", driver.GetProperty("licence_no").GetString());
        // The driver detail nests the service manager, which shows the name from the earlier
        // update.
        Assert.Equal("Samuel", driver.GetProperty("service_manager").GetProperty("name").GetString());
        var vehicleId = driver.GetProperty("vehicles")[0].GetProperty("id").GetInt32();
        var stored = await _client.GetFromJsonAsync<JsonElement>(Trips + $"get_opvehicledetail?vc_id={vehicleId}&user_id={userId}");
        Assert.Equal("ABC123", stored.GetProperty("registrationno").GetString());
        // The same vehicle requested under user id 0 gets 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await _client.GetAsync(Trips + $"get_opvehicledetail?vc_id={vehicleId}&user_id=0")).StatusCode);
    }

    [Fact]
    public async Task ADeletedUserLeavesTheListOnce()
    {
        var gone = (await Register("gone@example.com")).GetProperty("data").GetInt32();
        // A second user signs in so that the delete is sent with the token of someone other than
        // the deleted user.
        await SignedIn("stays@example.com");
        // The reply is the array of users left, which must not hold the deleted id, and deleting
        // the same user again gets 400.
        var remaining = await Json(await _client.PutAsync(Trips + $"opdeleteuser?id={gone}", null));
        Assert.DoesNotContain(remaining.EnumerateArray(), u => u.GetProperty("user_id").GetInt32() == gone);
        Assert.Equal(HttpStatusCode.BadRequest, (await _client.PutAsync(Trips + $"opdeleteuser?id={gone}", null)).StatusCode);
    }
}
