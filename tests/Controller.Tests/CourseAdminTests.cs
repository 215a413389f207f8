/*
 * Covers course-admin sign-in and account recovery through the anonymous client. Each test inserts
 * its own admin with a BCrypt-hashed password and an OTP preference row, then works only through
 * the API. Codes and reset ids are read from the mails the factory captures, and each mail is
 * taken with NextMessage in the order it was sent. A test that triggers a mail must consume it, so
 * that a later test does not read it by mistake.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Controller.Tests;

[Collection("api")]
public class CourseAdminTests(ApiFactory factory)
{
    /// <summary>
    /// This client has no role, because login, OTP and reset routes are reached before any token
    /// exists.
    /// </summary>
    private readonly HttpClient _client = factory.CreateClient();

    private void AddCourseAdmin(string email, string password)
    {
        // isdeleted is the string 'No' here, and the second insert finds the new admin by email to
        // link its OTP preference row.
        factory.Sql("INSERT INTO admins (admname, email, admpassword, isdeleted) VALUES ('Ann', @email, @hash, 'No');" +
                    "INSERT INTO apmotppreferencecourseadmins (admid) SELECT admid FROM admins WHERE email = @email",
            ("email", email), ("hash", BCrypt.Net.BCrypt.HashPassword(password)));
    }

    private Task<HttpResponseMessage> Post(string route, object body) =>
        _client.PostAsJsonAsync("api/CourseAdmin/" + route, body);

    private async Task<JsonElement> Json(HttpResponseMessage response) =>
        await response.Content.ReadFromJsonAsync<JsonElement>();

    [Fact]
    public async Task LoginGivesATokenThatTheApiAccepts()
    {
        AddCourseAdmin("login@example.com", "Secret1!");
        // The email is sent in a different case from the stored one, so login must match emails
        // without regard to case.
        var login = await Json(await Post("login", new { Email = "LOGIN@example.com", Password = "Secret1!" }));
        var expiresAtUtc = new JwtSecurityTokenHandler().ReadJwtToken(login.GetProperty("access_token").GetString()).ValidTo;
        // The response gives the expiry five and a half hours after the token's UTC ValidTo,
        // formatted to the second.
        Assert.Equal(expiresAtUtc.AddHours(5.5).ToString("yyyy-MM-dd HH:mm:ss"), login.GetProperty("expires_at_ist").GetString());

        var request = new HttpRequestMessage(HttpMethod.Put, "api/CourseAdmin/update_termcondition")
        {
            Content = JsonContent.Create(new { course_admin_id = login.GetProperty("course_admin_id").GetInt32(), termcondition = 1 })
        };
        // The token returned by login itself authorises the protected PUT, so the API accepts the
        // tokens it issues.
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", login.GetProperty("access_token").GetString());
        Assert.Equal(HttpStatusCode.OK, (await _client.SendAsync(request)).StatusCode);
    }

    [Fact]
    public async Task LoginWithAWrongPasswordIsRefused()
    {
        AddCourseAdmin("wrong@example.com", "Secret1!");
        var response = await Post("login", new { Email = "wrong@example.com", Password = "Secret2!" });
        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Equal("Invalid email or password.", (await Json(response)).GetProperty("message").GetString());
    }

    [Fact]
    public async Task TheMailedCodeVerifiesAndAWrongOneDoesNot()
    {
        AddCourseAdmin("otp@example.com", "Secret1!");
        Assert.Equal(HttpStatusCode.OK, (await Post("request_otp", new { Email = "otp@example.com" })).StatusCode);
        // Removing "=\r\n" joins quoted-printable soft line breaks, so a code split across lines
        // becomes one run of digits again.
        var mail = (await factory.Mail.NextMessage()).Replace("=\r\n", "");
        Assert.Contains("To: otp@example.com", mail);
        var code = Regex.Match(mail, @"\d{32}").Value;

        // Only the first digit is changed: if it is 1 it becomes 2, otherwise 1, so 1234… becomes
        // 2234… and always differs from the real code.
        var wrong = await Post("verify_otp", new { email = "otp@example.com", otp = (code[0] == '1' ? "2" : "1") + code[1..] });
        Assert.Equal("OTP DO NOT MATCHED !", (await Json(wrong)).GetProperty("message").GetString());
        var right = await Post("verify_otp", new { email = "otp@example.com", otp = code });
        Assert.Equal("OTP Verified Successfully !", (await Json(right)).GetProperty("message").GetString());

        // One more code may be asked for; a third within half an hour waits.
        Assert.Equal(0, (await Json(await Post("request_otp", new { Email = "otp@example.com" }))).GetProperty("wait_time").GetInt32());
        // Consumes the mail sent for the second request so that it is not left in the queue.
        await factory.Mail.NextMessage();
        Assert.True((await Json(await Post("request_otp", new { Email = "otp@example.com" }))).GetProperty("wait_time").GetInt32() > 0);
    }

    [Fact]
    public async Task TheMailedResetRequestReplacesThePasswordOnce()
    {
        AddCourseAdmin("reset@example.com", "Secret1!");
        Assert.Equal(HttpStatusCode.OK, (await Post("forgot_password", new { email = "reset@example.com" })).StatusCode);
        var mail = (await factory.Mail.NextMessage()).Replace("=\r\n", "");
        Assert.Contains("To: reset@example.com", mail);
        // The reset request id is a run of 32 lowercase hex characters found in the mail.
        var reset = new { email = "reset@example.com", request_id = Regex.Match(mail, "[0-9a-f]{32}").Value, password = "NewPass2!" };

        Assert.Equal(HttpStatusCode.OK, (await Post("reset_password", reset)).StatusCode);
        // Reusing the same request id is refused, so a reset can be used only once.
        Assert.Equal(HttpStatusCode.BadRequest, (await Post("reset_password", reset)).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await Post("login", new { Email = "reset@example.com", Password = "Secret1!" })).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await Post("login", new { Email = "reset@example.com", Password = "NewPass2!" })).StatusCode);
        // Asking for a reset for an unknown email answers 401.
        Assert.Equal(HttpStatusCode.Unauthorized, (await Post("forgot_password", new { email = "nobody@example.com" })).StatusCode);
    }

    [Fact]
    public async Task UpdateTermconditionStoresTheFlag()
    {
        AddCourseAdmin("terms@example.com", "Secret1!");
        // Updating the flag needs a CourseAdmin client, while login itself stays anonymous.
        var client = factory.ClientWithRole("CourseAdmin");
        var id = (await Json(await Post("login", new { Email = "terms@example.com", Password = "Secret1!" }))).GetProperty("course_admin_id").GetInt32();

        await client.PutAsJsonAsync("api/CourseAdmin/update_termcondition", new { course_admin_id = id, termcondition = 1 });
        var login = await Json(await Post("login", new { Email = "terms@example.com", Password = "Secret1!" }));
        // Login reports the stored termcondition value, so logging in again shows the update.
        Assert.Equal(1, login.GetProperty("termcondition").GetInt32());
    }
}
