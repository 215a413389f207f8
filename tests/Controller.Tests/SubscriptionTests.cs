/*
 * Integration tests for subscription plans, plan and course payments, subscriber records and
 * certificates, sent through a client that the factory builds with the "User" role. Send issues
 * any HTTP method with an optional JSON body and reads the reply as a JsonElement whatever its
 * status. Plans are made through the API, while users, course admins and courses are inserted
 * straight into the database through factory.Sql, which is also used afterwards to count saved
 * rows. Payment calls get intent ids from BillingStandIn: PaidIntent marks one succeeded for the
 * calls that save payments, and the last test uses an unpaid intent to check that nothing is
 * saved.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Stubs.Billing;

namespace Controller.Tests;

[Collection("api")]
public class SubscriptionTests(ApiFactory factory)
{
    private readonly HttpClient _client = factory.ClientWithRole("User");

    private const string Plans = "api/Subscriptionplan/", Subscribers = "api/Subscribers/";

    /// <summary>
    /// The content stays null when no body is given, so GET requests send none.
    /// </summary>
    private async Task<JsonElement> Send(HttpMethod method, string route, object body = null) =>
        await (await _client.SendAsync(new HttpRequestMessage(method, route) { Content = body == null ? null : JsonContent.Create(body) }))
            .Content.ReadFromJsonAsync<JsonElement>();

    /// <summary>
    /// Every plan lasts 30 days, and the new plan id comes back in "data".
    /// </summary>
    private async Task<int> CreatePlan(string name, decimal amount, decimal discount = 0) =>
        (await Send(HttpMethod.Post, Plans + "create_subscriptionpriceplan", new { plan_name = name, amount, discount_percent = discount, duration_days = 30 })).GetProperty("data").GetInt32();

    /// <summary>
    /// The name is also used as the email, and RETURNING id hands back the id of the new row.
    /// </summary>
    private int User(string name) => (int)factory.Sql("INSERT INTO caraiusers (name, email, isdeleted) VALUES (@name, @name, 0) RETURNING id", ("name", name))!;

    /// <summary>An intent that the test itself marks paid; the stand-in never does.</summary>
    private static string PaidIntent()
    {
        var intent = BillingStandIn.CreateIntent(99, "aud");
        intent.Status = "succeeded";
        return intent.Id;
    }

    /// <summary>
    /// Callers use this with Single to require exactly one match and with Empty to require none.
    /// </summary>
    private static IEnumerable<JsonElement> Having(JsonElement list, string property, int id) =>
        list.EnumerateArray().Where(e => e.GetProperty(property).GetInt32() == id);

    [Fact]
    public async Task APlanSwitchedOffLeavesTheAppListButNotTheWebList()
    {
        var kept = await CreatePlan("Kept", 20);
        var off = await CreatePlan("Off", 30);
        // Status 0 switches the plan off.
        await Send(HttpMethod.Put, Plans + "update_subscriptionplanstatus", new { id = off, status = 0 });
        await Send(HttpMethod.Put, Plans + "update_subscriptionpriceplan", new { sub_id = kept, plan_name = "Kept", amount = 25, duration_days = 60 });

        // The app list is read without a role, through a fresh client from the factory.
        var app = (await factory.CreateClient().GetFromJsonAsync<JsonElement>(Plans + "get_subscriptionpriceplan")).GetProperty("data");
        var web = (await Send(HttpMethod.Get, Plans + "get_subscriptionpriceplanweb")).GetProperty("data");
        Assert.Empty(Having(app, "id", off));
        // The plan that was switched off is missing from the app list but appears exactly once in
        // the web list.
        Assert.Single(Having(web, "id", off));
        // The updated duration of 60 days is read back, and sub_id 0 gives status 0.
        Assert.Equal(60, (await Send(HttpMethod.Post, Plans + "get_subscriptionplanbyid", new { sub_id = kept })).GetProperty("data").GetProperty("durationdays").GetInt32());
        Assert.Equal(0, (await Send(HttpMethod.Post, Plans + "get_subscriptionplanbyid", new { sub_id = 0 })).GetProperty("status").GetInt32());
    }

    [Fact]
    public async Task AHeldPlanIsMarkedWithItsDiscountAndPricesDifferFromTheCheapest()
    {
        // Cheap costs 40 with 10% off, which is 36 after the discount and is the amount paid
        // below.
        var cheap = await CreatePlan("Cheap", 40, 10);
        var dear = await CreatePlan("Dear", 100);
        var driver = User("market-driver");
        await Send(HttpMethod.Post, Subscribers + "save-payment_opregistration", new { user_id = driver, plan_id = cheap, amount = 36, payment_intent_id = PaidIntent() });

        var market = await Send(HttpMethod.Get, Plans + $"GetmarketSubscription?opdriver_id={driver}");
        var held = Having(market, "plan_id", cheap).Single();
        Assert.True(held.GetProperty("is_subscribed").GetBoolean());
        // The plan that is held reports 36 = 40 − 4 as its discounted amount, and only it is
        // marked subscribed.
        Assert.Equal(36m, held.GetProperty("discounted_amount").GetDecimal());
        Assert.False(Having(market, "plan_id", dear).Single().GetProperty("is_subscribed").GetBoolean());

        var differences = (await Send(HttpMethod.Get, Plans + "GetAmountDifferences")).GetProperty("differences");
        // Whatever base the differences are measured from, Dear's minus Cheap's is 100 − 40 = 60,
        // which uses the amounts before discount.
        Assert.Equal(60m, Having(differences, "plan_id", dear).Single().GetProperty("difference").GetDecimal() - Having(differences, "plan_id", cheap).Single().GetProperty("difference").GetDecimal());

        // A page size of 1000 keeps the new driver on the single page that is read.
        var operators = (await Send(HttpMethod.Get, Plans + "get_owneroperatordetails?page_size=1000")).GetProperty("data").GetProperty("items");
        // The subscription saved through save-payment_opregistration is reported with source
        // opregistration.
        Assert.Equal("opregistration", Having(operators, "user_id", driver).Single().GetProperty("subscriptions")[0].GetProperty("source").GetString());
        // Even with a paid intent, plan id 0 gets 404.
        var unknownPlan = await _client.PostAsJsonAsync(Subscribers + "save-payment_marketplace", new { user_id = driver, plan_id = 0, payment_intent_id = PaidIntent() });
        Assert.Equal(HttpStatusCode.NotFound, unknownPlan.StatusCode);
    }

    [Fact]
    public async Task SavedCoursePaymentsArePagedMovedAndDeleted()
    {
        var user = User("subscriber");
        var admin = (int)factory.Sql("INSERT INTO courseadmin (courseadminname) VALUES ('Academy') RETURNING courseadminid")!;
        var course = (int)factory.Sql("INSERT INTO coursemaster (courseadminid, coursename) VALUES (@a, 'Load Restraint') RETURNING id", ("a", admin))!;
        // The payment is saved with course_id 0, and update_subscriber then sets the course
        // through form fields.
        var id = (await Send(HttpMethod.Post, Subscribers + "save-payment", new { user_id = user, course_admin_id = admin, course_id = 0, amount = 99, domain_id = "web", payment_intent_id = PaidIntent() })).GetProperty("data").GetInt32();

        var form = new MultipartFormDataContent { { new StringContent(user.ToString()), "userid" }, { new StringContent(admin.ToString()), "course_admin_id" }, { new StringContent(course.ToString()), "course_id" } };
        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsync(Subscribers + "update_subscriber", form)).StatusCode);
        var page = (await Send(HttpMethod.Get, Subscribers + $"subscribers_paging?course_admin_id={admin}")).GetProperty("data");
        Assert.Equal("Load Restraint", page.GetProperty("items")[0].GetProperty("course_name").GetString());
        Assert.Single((await Send(HttpMethod.Get, Subscribers + $"subscriber_byid?courseAdminId={admin}&userId={user}")).GetProperty("data").EnumerateArray());
        Assert.Equal(course, (await Send(HttpMethod.Get, Subscribers + $"subscribercourse_byid?courseAdminId={admin}&userId={user}")).GetProperty("data")[0].GetProperty("id").GetInt32());
        // The payment was saved with domain_id web, and a query for the app domain for the same
        // user returns nothing.
        Assert.Empty((await Send(HttpMethod.Get, Subscribers + $"get_driver_subscriptions?userId={user}&domainId=app")).GetProperty("data").EnumerateArray());

        var certificateRoute = $"api/Certificate/GenerateCertificate?userId={user}&courseAdminId={admin}";
        var certificate = await factory.ClientWithRole("Driver", user.ToString()).GetByteArrayAsync(certificateRoute);
        // Latin-1 maps each byte to one character, so the PDF header and its text can be searched
        // as a string.
        Assert.StartsWith("%PDF", Encoding.Latin1.GetString(certificate));
        // Tj is the PDF operator that draws a string, and here the string is the user's name given
        // to User.
        Assert.Contains("(subscriber) Tj", Encoding.Latin1.GetString(certificate));
        Assert.Equal(HttpStatusCode.Unauthorized, (await factory.CreateClient().GetAsync(certificateRoute)).StatusCode);
        // With no role the request gets 401, and as a Driver with an id other than the user's it
        // gets 403.
        Assert.Equal(HttpStatusCode.Forbidden, (await factory.ClientWithRole("Driver", (user + 1).ToString()).GetAsync(certificateRoute)).StatusCode);
        // A CourseAdmin asking for user 0 gets 500.
        Assert.Equal(HttpStatusCode.InternalServerError, (await factory.ClientWithRole("CourseAdmin").GetAsync($"api/Certificate/GenerateCertificate?userId=0&courseAdminId={admin}")).StatusCode);

        Assert.Equal(HttpStatusCode.OK, (await _client.DeleteAsync(Subscribers + $"delete_course_subscriber?id={id}&deleted_by=1")).StatusCode);
        // Deleting the same subscriber row twice gives 200 and then 404.
        Assert.Equal(HttpStatusCode.NotFound, (await _client.DeleteAsync(Subscribers + $"delete_course_subscriber?id={id}&deleted_by=1")).StatusCode);
    }

    [Fact]
    public async Task NothingIsPaidSoTransferProcessSaveAndSuccessAreRefused()
    {
        Assert.Equal(HttpStatusCode.OK, (await factory.CreateClient().GetAsync(Subscribers + "setup-payment-intent")).StatusCode);
        // The intent is never paid, so its status stays requires_payment_method.
        var intent = (await Send(HttpMethod.Post, Subscribers + "create-payment-intent-no-commission", new { amount = 50 })).GetProperty("data");
        Assert.Equal("requires_payment_method", intent.GetProperty("status").GetString());
        var intentId = intent.GetProperty("payment_intent_id").GetString();
        var session = (await Send(HttpMethod.Post, Subscribers + "create-checkout-session", new { amount = 50 })).GetProperty("data").GetProperty("session_id").GetString();

        // All five requests are sent in turn while the array is built, and each must then be
        // refused with 400 and the same message.
        foreach (var refused in new[]
        {
            await _client.PostAsJsonAsync(Subscribers + "transfer-commission", new { payment_intent_id = intentId, amount = 5 }),
            await _client.PostAsJsonAsync(Subscribers + "ProcessPaymentIntentId", new { payment_intent_id = intentId, user_id = 1 }),
            await _client.PostAsJsonAsync(Subscribers + "save-payment", new { payment_intent_id = intentId, user_id = 1 }),
            await _client.PostAsJsonAsync(Subscribers + "save-payment_companyreg", new { payment_intent_id = intentId, user_id = 1, plan_id = 1 }),
            await _client.GetAsync(Subscribers + $"success?session_id={session}")
        })
        {
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            Assert.Equal("Payment not completed.", (await refused.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("message").GetString());
        }
        // No course or plan subscription row may carry the unpaid intent id, and the count is
        // compared with 0L because it comes back as a long.
        Assert.Equal(0L, factory.Sql("SELECT count(*) FROM coursesubscribers WHERE paymentintentid = @i", ("i", intentId)));
        Assert.Equal(0L, factory.Sql("SELECT count(*) FROM plansubscriptions WHERE paymentintentid = @i", ("i", intentId)));
        // An intent id that was never created gets 404 with its own message, which is separate
        // from the unpaid case.
        var unknown = await _client.PostAsJsonAsync(Subscribers + "save-payment_marketplacefleet", new { payment_intent_id = "pi_manual1", user_id = 1, plan_id = 1 });
        Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
        Assert.Equal("Payment intent not found.", (await unknown.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("message").GetString());
    }
}
