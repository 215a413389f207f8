/*
 * Exercises the company and tutorial endpoints, plus inspection components, through a CourseAdmin
 * client and direct SQL. Companies are inserted straight into the database with a chosen status.
 * Tutorials are created over HTTP as multipart forms that carry a small image. Status counts are
 * always read before and after a change and compared as differences, because the database is
 * shared with other tests and already holds rows. Each test checks its result by reading the data
 * back through list, paging, lookup or count routes.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;

namespace Controller.Tests;

/// <summary>
/// Tests in the same xUnit collection run one after another and receive the shared ApiFactory, so
/// rows written by one test are still there in the next.
/// </summary>
[Collection("api")]
public class CompanyTutorialTests(ApiFactory factory)
{
    private readonly HttpClient _client = factory.ClientWithRole("CourseAdmin");

    /// <summary>
    /// Inserts a live company row and returns the id produced by RETURNING; factory.Sql yields that
    /// scalar as an object, which is cast to int.
    /// </summary>
    private int AddCompany(string name, int status) =>
        (int)factory.Sql("INSERT INTO companydetails (companyname, status, isdeleted) VALUES (@name, @status, 0) RETURNING id",
            ("name", name), ("status", status))!;

    /// <summary>
    /// GetFromJsonAsync throws on a non-success status, so a failing counts route fails the test
    /// here rather than returning zeros.
    /// </summary>
    private async Task<(int active, int inactive)> Counts()
    {
        var counts = await _client.GetFromJsonAsync<JsonElement>("api/Company/counts-active-inactive");
        return (counts.GetProperty("active_count").GetInt32(), counts.GetProperty("inactive_count").GetInt32());
    }

    private static MultipartFormDataContent Form(params (string, string)[] fields)
    {
        var form = new MultipartFormDataContent();
        foreach (var (name, value) in fields)
            form.Add(new StringContent(value), name);
        // Every form gets a three-byte file part named image with a .jpg file name;
        // create_tutorial refuses a form without it.
        form.Add(new ByteArrayContent([1, 2, 3]), "image", "picture.jpg");
        return form;
    }

    private async Task<JsonElement> Tutorial(int id) =>
        await _client.PostAsJsonAsync("api/Tutorial/get_tutorialby_id", new { id }).Result.Content.ReadFromJsonAsync<JsonElement>();

    [Fact]
    public async Task CompaniesAreListedPagedAndCountedByStatus()
    {
        var before = await Counts();
        var first = AddCompany("Acme", 1);
        var second = AddCompany("Bolt", 0);

        // Only the first two entries are compared, since rows from earlier tests follow them.
        var listed = await _client.GetFromJsonAsync<JsonElement[]>("api/Company/get_companies");
        // The list is expected newest first, so Bolt, inserted second, comes before Acme.
        Assert.Equal(new[] { second, first }, listed!.Take(2).Select(c => c.GetProperty("company_id").GetInt32()));
        var page = await _client.GetFromJsonAsync<JsonElement>("api/Company/companypaging?page_number=1&page_size=1");
        Assert.Equal(second, page.GetProperty("items")[0].GetProperty("company_id").GetInt32());
        // Acme has status 1 and Bolt has status 0, so each count grows by exactly one from the
        // snapshot.
        Assert.Equal((before.active + 1, before.inactive + 1), await Counts());
        var active = await _client.GetFromJsonAsync<JsonElement>("api/Company/companyallcount");
        Assert.Equal(before.active + 1, active.GetProperty("active_count").GetInt32());
    }

    [Fact]
    public async Task ACompanyIsUpdatedSwitchedOnAndDeleted()
    {
        // The snapshot is taken after the insert, so the inactive count already includes Crane.
        var id = AddCompany("Crane", 0);
        var before = await Counts();
        await _client.PutAsync("api/Company/update_company", new MultipartFormDataContent
        {
            { new StringContent(id.ToString()), "company_id" }, { new StringContent("Crane Ltd"), "company_name" }
        });
        await _client.PutAsJsonAsync("api/Company/update_status/company/id", new { id, status = 1 });
        var company = await _client.PostAsJsonAsync("api/Company/get_companyby_id", new { company_id = id }).Result.Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal(("Crane Ltd", 1), (company.GetProperty("company_name").GetString(), company.GetProperty("status").GetInt32()));
        // Switching Crane from 0 to 1 moves it between the buckets; for example, counts of (4, 7)
        // become (5, 6).
        Assert.Equal((before.active + 1, before.inactive - 1), await Counts());

        await _client.DeleteAsync($"api/Company/deletecompany?id={id}");
        // After deletion the lookup answers 204 with no body rather than an error.
        Assert.Equal(HttpStatusCode.NoContent, (await _client.PostAsJsonAsync("api/Company/get_companyby_id", new { company_id = id })).StatusCode);
        // A second delete of the same id answers with a JSON message instead of failing.
        var again = await _client.DeleteAsync($"api/Company/deletecompany?id={id}").Result.Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal("Company not found.", again.GetProperty("message").GetString());
    }

    [Fact]
    public async Task TutorialsAreCreatedWithTheirImageListedAndPaged()
    {
        Assert.Equal(HttpStatusCode.OK, (await _client.PostAsync("api/Tutorial/create_tutorial", Form(("tutorial_name", "Pre-start check")))).StatusCode);
        var listed = await _client.GetFromJsonAsync<JsonElement[]>("api/Tutorial/get_tutorial");
        // The newest tutorial is expected first in the list.
        var created = listed!.First();
        Assert.Equal("Pre-start check", created.GetProperty("tutorialname").GetString());
        var image = created.GetProperty("imagepath").GetString()!;
        // The returned imagepath is relative to the web root, so joining the two finds the saved
        // upload.
        Assert.True(File.Exists(Path.Combine(factory.Services.GetRequiredService<IWebHostEnvironment>().WebRootPath, image)));

        var page = await _client.GetFromJsonAsync<JsonElement>("api/Tutorial/tutorial_paging?page_number=1&page_size=1");
        Assert.Equal(created.GetProperty("id").GetInt32(), page.GetProperty("items")[0].GetProperty("id").GetInt32());
        var noImage = new MultipartFormDataContent { { new StringContent("No picture"), "tutorial_name" } };
        // The same form without an image part is refused with 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await _client.PostAsync("api/Tutorial/create_tutorial", noImage)).StatusCode);
    }

    [Fact]
    public async Task ATutorialIsUpdatedSwitchedOffAndDeleted()
    {
        await _client.PostAsync("api/Tutorial/create_tutorial", Form(("tutorial_name", "Loading")));
        // The id is taken from the head of the list, which holds the tutorial just created.
        var id = (await _client.GetFromJsonAsync<JsonElement[]>("api/Tutorial/get_tutorial"))!.First().GetProperty("id").GetInt32();

        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsync("api/Tutorial/update_tutorial", Form(("id", id.ToString()), ("tutorial_name", "Unloading")))).StatusCode);
        await _client.PutAsJsonAsync("api/Tutorial/update_status/tutorial/id", new { id, status = 0 });
        var tutorial = await Tutorial(id);
        Assert.Equal(("Unloading", 0), (tutorial.GetProperty("tutorialname").GetString(), tutorial.GetProperty("status").GetInt32()));

        // The delete route answers with the remaining tutorials, and that list must no longer
        // include the deleted one.
        var remaining = await _client.DeleteAsync($"api/Tutorial/deletetutorial?id={id}").Result.Content.ReadFromJsonAsync<JsonElement[]>();
        Assert.DoesNotContain(remaining!, t => t.GetProperty("id").GetInt32() == id);
        var missing = await _client.PostAsJsonAsync("api/Tutorial/get_tutorialby_id", new { id });
        // Looking up a deleted tutorial gives 400 with the plain body Not Found.
        Assert.Equal((HttpStatusCode.BadRequest, "Not Found"), (missing.StatusCode, await missing.Content.ReadAsStringAsync()));
    }

    [Fact]
    public async Task InspectionComponentsLeaveOutTheOnesRemovedFromTheInspection()
    {
        // Creates an inspection and records component BR-02 as removed from it, using the new
        // inspection's id.
        factory.Sql("INSERT INTO inspections (inspectionrefid, capacity) VALUES ('INS-REMOVED', '12t');" +
                    "INSERT INTO apmincheckingcomponentremoveds (inspectionid, checkingcompid) SELECT id, 'BR-02' FROM inspections WHERE inspectionrefid = 'INS-REMOVED'");

        var all = await _client.GetFromJsonAsync<JsonElement>("api/InspectionComponent/get_inspection_components?inspection_Refid=INS-NEW");
        var fewer = await _client.GetFromJsonAsync<JsonElement>("api/InspectionComponent/get_inspection_components?inspection_Refid=INS-REMOVED");
        // INS-NEW has no removed components and reports three; INS-REMOVED loses BR-02 and reports
        // two, so its first module keeps only BR-01.
        Assert.Equal((3, 2), (all.GetProperty("total_component").GetInt32(), fewer.GetProperty("total_component").GetInt32()));
        Assert.Equal(new[] { "BR-01" }, fewer.GetProperty("modules")[0].GetProperty("components").EnumerateArray().Select(c => c.GetProperty("component_id").GetString()));
        Assert.Equal("12t", fewer.GetProperty("modules")[0].GetProperty("capacity").GetString());
    }
}
