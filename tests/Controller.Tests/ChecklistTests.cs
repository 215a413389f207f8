/*
 * End-to-end tests of the checklist and owner-driver inspection endpoints, run through a client
 * holding a User-role token. Each test seeds its own inspection by SQL under a distinct reference,
 * calls the API, and then checks the JSON answers, status codes, files under the web root,
 * database rows or mail caught by the sink. The database is shared across the collection, so
 * counts are compared as differences from a reading taken first.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;

namespace Controller.Tests;

[Collection("api")]
public class ChecklistTests(ApiFactory factory)
{
    /// <summary>
    /// The token carries role User and ref id 1.
    /// </summary>
    private readonly HttpClient _client = factory.ClientWithRole("User");

    /// <summary>
    /// Inserts an inspection with status 0, dated daysAgo days back, and answers its id. A missing
    /// manager is sent as DBNull, the ADO.NET value for SQL NULL.
    /// </summary>
    private int AddInspection(string refId, string? serviceManager = null, int daysAgo = 0) =>
        (int)factory.Sql("INSERT INTO inspections (inspectionrefid, status, servicemanageremail, createddate) " +
                         "VALUES (@refId, 0, @manager, now() - make_interval(days => @days)) RETURNING id",
            ("refId", refId), ("manager", (object?)serviceManager ?? DBNull.Value), ("days", daysAgo))!;

    private static MultipartFormDataContent Media(string refId, int itemId, int subitemId)
    {
        // Field names match the form fields the media endpoints bind. The file is three bytes,
        // named photo.jpg, in the media field.
        var form = new MultipartFormDataContent
        {
            { new StringContent(refId), "InspectionRefId" }, { new StringContent(itemId.ToString()), "itemId" },
            { new StringContent(subitemId.ToString()), "subitemId" }
        };
        form.Add(new ByteArrayContent([1, 2, 3]), "media", "photo.jpg");
        return form;
    }

    /// <summary>
    /// Read from the running host, so the test looks in the same folder where the app wrote the
    /// file.
    /// </summary>
    private string WebRoot => factory.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.IWebHostEnvironment>().WebRootPath;

    private async Task<JsonElement[]> Subitems(string refId, int itemId) =>
        (await _client.GetFromJsonAsync<JsonElement[]>($"api/checklist/checklist_subitem?inspRefId={refId}&itemid={itemId}"))!;

    [Fact]
    public async Task AnsweredSubitemsShowFromMasterDownToSubitem()
    {
        AddInspection("CK-ANSWER");
        await _client.PutAsJsonAsync("api/checklist/update_subitems", new[]
        {
            new { InspectionRefId = "CK-ANSWER", itemId = 1, subitemId = 1, status = 1, comment = "fine", Odometer = (double?)1200.5 },
            new { InspectionRefId = "CK-ANSWER", itemId = 1, subitemId = 2, status = 2, comment = "lamp on", Odometer = (double?)null }
        });

        // After the two answers above, the first master reports 2 of 2 subitems answered.
        var masters = await _client.GetFromJsonAsync<JsonElement[]>("api/checklist/checklist_master?inspRefId=CK-ANSWER");
        Assert.Equal((2, 2), (masters![0].GetProperty("total_subitems").GetInt32(), masters[0].GetProperty("answered_subitems").GetInt32()));
        // The first item of master 2, Tyres, has none answered, which shows that answers stay with
        // their own item.
        var items = await _client.GetFromJsonAsync<JsonElement[]>("api/checklist/checklist_item?inspRefId=CK-ANSWER&ckId=2");
        Assert.Equal(("Tyres", 0), (items![0].GetProperty("name").GetString(), items[0].GetProperty("answered_subitems").GetInt32()));
        var subitems = await Subitems("CK-ANSWER", 1);
        // The odometer 1200.5 comes back as a float, and the second subitem keeps its comment.
        Assert.Equal((1200.5f, "lamp on"), (subitems[0].GetProperty("odometer").GetSingle(), subitems[1].GetProperty("comment").GetString()));
        // An unknown reference answers 204 No Content rather than an empty list.
        Assert.Equal(HttpStatusCode.NoContent, (await _client.GetAsync("api/checklist/checklist_master?inspRefId=CK-UNKNOWN")).StatusCode);
    }

    [Fact]
    public async Task UploadedMediaLandsUnderTheWebRootUntilDeleted()
    {
        AddInspection("CK-MEDIA");
        await _client.PutAsync("api/checklist/update_media", Media("CK-MEDIA", 2, 3));
        var media = (await Subitems("CK-MEDIA", 2))[0].GetProperty("media").GetString()!;
        // The media value is a path relative to the web root.
        Assert.True(File.Exists(Path.Combine(WebRoot, media)));

        await _client.PutAsJsonAsync("api/checklist/delete_media", new { InspRefId = "CK-MEDIA", item_id = 2, subItemId = 3 });
        Assert.False(File.Exists(Path.Combine(WebRoot, media)));
        // Once the media is gone, the owner-driver delete endpoint answers 404.
        var again = await _client.PutAsJsonAsync("api/InspectionOwnDriver/opdelete_media", new { InspRefId = "CK-MEDIA", item_id = 2, subItemId = 3 });
        Assert.Equal(HttpStatusCode.NotFound, again.StatusCode);
        // An upload for item 1, subitem 3, is expected to be refused with 406 Not Acceptable.
        Assert.Equal(HttpStatusCode.NotAcceptable, (await _client.PutAsync("api/InspectionOwnDriver/opupdate_media", Media("CK-MEDIA", 1, 3))).StatusCode);
    }

    [Fact]
    public async Task AStartedAndCommentedInspectionIsListedAndFetched()
    {
        var id = AddInspection("CK-START");
        await _client.PutAsJsonAsync("api/checklist/update_inspectionstatus", new { InspectionRefId = "CK-START", InspectionId = id });
        // The comment travels in the query string, so its space is URL-encoded.
        await _client.PutAsync("api/checklist/update_overallcomment?inspectionRefId=CK-START&newComment=All%20good", null);

        var inspection = await _client.GetFromJsonAsync<JsonElement>($"api/checklist/get_Inspectiobyid?Insp_id={id}");
        Assert.Equal((1, "All good"), (inspection.GetProperty("status").GetInt32(), inspection.GetProperty("overall_comment").GetString()));
        // With a page size of 1, the first entry of page 1 is expected to be this inspection.
        var page = await _client.GetFromJsonAsync<JsonElement>("api/checklist/webinspection_list?page_number=1&page_size=1");
        Assert.Equal(id, page.GetProperty("items")[0].GetProperty("inspection_id").GetInt32());
        // An unknown inspection id answers 204 No Content.
        Assert.Equal(HttpStatusCode.NoContent, (await _client.GetAsync("api/checklist/get_Inspectiobyid?Insp_id=99999")).StatusCode);
    }

    [Fact]
    public async Task AdminCountsTakeThisMonthsInspectionsAndTheirResults()
    {
        // Read before seeding, so inspections from other tests cancel out in the differences.
        var before = await _client.GetFromJsonAsync<JsonElement>("api/checklist/admin_weeklycounts");
        int Count(JsonElement counts, string name) => counts.GetProperty(name).GetInt32();
        AddInspection("CK-PASS");
        AddInspection("CK-FAIL");
        // Sixty days back always falls before the start of the current month, and so outside both
        // the week and the month.
        AddInspection("CK-OLD", daysAgo: 60);
        // In these counts, subitem status 1 is expected to mark a pass and status 2 a fail.
        await _client.PutAsJsonAsync("api/InspectionOwnDriver/opupdate_subitems", new[]
        {
            new { InspectionRefId = "CK-PASS", itemId = 2, subitemId = 3, status = 1 },
            new { InspectionRefId = "CK-FAIL", itemId = 2, subitemId = 3, status = 2 },
            new { InspectionRefId = "CK-OLD", itemId = 2, subitemId = 3, status = 2 }
        });

        var after = await _client.GetFromJsonAsync<JsonElement>("api/checklist/admin_weeklycounts");
        // Both recent inspections count for the week and the month, with one pass and one fail.
        // The old failing one adds nothing.
        Assert.Equal(new[] { 2, 2, 1, 1 }, new[] { "weekly_count", "monthly_count", "pass_count", "fail_count" }
            .Select(name => Count(after, name) - Count(before, name)));
    }

    [Fact]
    public async Task OwnDriverChecklistAnswersAndRefusesUnknownInspections()
    {
        var id = AddInspection("CK-OWN");
        // The owner-driver variant wraps its list in a data property.
        var subitems = await _client.GetFromJsonAsync<JsonElement>("api/InspectionOwnDriver/opchecklist_subitem?inspRefId=CK-OWN&itemid=2");
        Assert.Equal("Tread depth above 1.5 mm", subitems.GetProperty("data")[0].GetProperty("name").GetString());
        // Here an unknown reference answers 404, where the checklist endpoints answer 204.
        Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync("api/InspectionOwnDriver/opchecklist_item?inspRefId=CK-NONE&ckId=1")).StatusCode);
        var unknown = await _client.PutAsJsonAsync("api/InspectionOwnDriver/opupdate_subitems", new[] { new { InspectionRefId = "CK-NONE", itemId = 2, subitemId = 3 } });
        Assert.Equal(HttpStatusCode.NotAcceptable, unknown.StatusCode);

        var start = await _client.PutAsJsonAsync("api/InspectionOwnDriver/opupdate_inspectionstatus", new { InspectionRefId = "CK-OWN", InspectionId = id });
        Assert.Equal(HttpStatusCode.OK, start.StatusCode);
        // Checked in the database directly: starting the inspection sets its status to 1.
        Assert.Equal(1, (int)factory.Sql("SELECT status FROM inspections WHERE id = @id", ("id", id))!);
    }

    [Fact]
    public async Task ABreakdownIsRecordedOnlyForAKnownInspection()
    {
        AddInspection("CK-BREAK");
        var reported = await _client.PostAsJsonAsync("api/InspectionOwnDriver/opreport-breakdown", new { inspection_refid = "CK-BREAK", description = "Flat tyre" });
        // The new breakdown id comes back under data.
        var id = (await reported.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("data").GetInt32();
        Assert.Equal("Flat tyre", factory.Sql("SELECT description FROM breakdowns WHERE id = @id", ("id", id)));
        var unknown = await _client.PostAsJsonAsync("api/InspectionOwnDriver/opreport-breakdown", new { inspection_refid = "CK-NONE", description = "x" });
        Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
    }

    [Fact]
    public async Task TheThreeMailsReachTheirAddresses()
    {
        // The inspection is seeded with the service manager address that the first mail must
        // reach.
        AddInspection("CK-MAIL", "manager@example.com");
        // A status-2 answer on item 1, subitem 2, comes before the send; the manager mail is then
        // expected to contain Warning lamps off.
        await _client.PutAsJsonAsync("api/checklist/update_subitems", new[] { new { InspectionRefId = "CK-MAIL", itemId = 1, subitemId = 2, status = 2 } });
        // This client has no token, for the two enquiry endpoints.
        var anonymous = factory.CreateClient();
        var enquiry = new { name = "Bo", email = "bo@example.com", phone = "0400", message = "Hello" };

        Assert.Equal(HttpStatusCode.OK, (await _client.PostAsync("api/InspectionOwnDriver/opsent_servicemanager?inspectionRefId=CK-MAIL", null)).StatusCode);
        // Quoted-printable soft line breaks are removed, so text split across lines can be
        // matched.
        var toManager = (await factory.Mail.NextMessage()).Replace("=\r\n", "");
        Assert.Contains("To: manager@example.com", toManager);
        Assert.Contains("Warning lamps off", toManager);
        await anonymous.PostAsJsonAsync("api/InspectionOwnDriver/landingpage_email", enquiry);
        // The landing-page mail goes back to the enquirer's own address.
        Assert.Contains("To: bo@example.com", await factory.Mail.NextMessage());
        await anonymous.PostAsJsonAsync("api/InspectionOwnDriver/Quick_email", enquiry);
        // The quick mail goes to a fixed enquiries address instead of the enquirer.
        Assert.Contains("To: enquiries@incheck.local", await factory.Mail.NextMessage());
    }
}
