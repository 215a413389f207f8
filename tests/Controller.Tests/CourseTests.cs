/*
 * Drives course-admin and course management through a CourseAdmin client: it creates, pages,
 * updates, switches status and deletes records, and checks lookups, counts and the dashboard. Most
 * data comes in through the API. Module, topic and media rows, which have no creation route here,
 * are written with SQL. Uploads are sent as multipart forms, and the stored file paths are read
 * back straight from the database so the files can be checked on disk. Course admins are created
 * per test, so courses are listed per admin instead of across the whole shared database.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Controller.Tests;

[Collection("api")]
public class CourseTests(ApiFactory factory)
{
    private readonly HttpClient _client = factory.ClientWithRole("CourseAdmin");

    /// <summary>
    /// Builds text-only parts; WithFile adds a file part when a route needs an upload.
    /// </summary>
    private static MultipartFormDataContent Form(params (string, string)[] fields)
    {
        var form = new MultipartFormDataContent();
        foreach (var (name, value) in fields)
            form.Add(new StringContent(value), name);
        return form;
    }

    private static MultipartFormDataContent WithFile(MultipartFormDataContent form, string name, string fileName = "picture.jpg")
    {
        // Appends three bytes under the given part name. The file name controls the extension the
        // server sees, and a .txt name is refused for a logo.
        form.Add(new ByteArrayContent([1, 2, 3]), name, fileName);
        return form;
    }

    private static async Task<JsonElement> Json(HttpResponseMessage response) =>
        await response.Content.ReadFromJsonAsync<JsonElement>();

    private async Task<int> CreateCourseAdmin(string name)
    {
        // Creates an admin whose email is derived from the name, and returns the id from the
        // courseadmintid property.
        var created = await Json(await _client.PostAsync("api/Course/create_courseadmin", Form(
            ("course_admin_name", name), ("email", name + "@example.com"), ("mode_of_communication_id", "1"),
            ("course_category_id", "1"), ("course_type_id", "1"), ("pricing_type_id", "1"))));
        return created.GetProperty("courseadmintid").GetInt32();
    }

    /// <summary>
    /// Uses category 2, type 1 and pricing 2; CreateCourse reads course_id from the reply, while
    /// the length test reads its message instead.
    /// </summary>
    private Task<HttpResponseMessage> PostCourse(int adminId, string name) =>
        _client.PostAsJsonAsync("api/Course/create_course", new
        {
            course_admin_id = adminId, course_name = name, course_category_id = 2, course_type_id = 1, pricing_type_id = 2, userid = 1
        });

    private async Task<int> CreateCourse(int adminId, string name) =>
        (await Json(await PostCourse(adminId, name))).GetProperty("course_id").GetInt32();

    /// <summary>
    /// A page size of 50 holds every course of one admin in these tests, so one page is the full
    /// list.
    /// </summary>
    private async Task<JsonElement[]> CoursesOf(int adminId) =>
        (await _client.GetFromJsonAsync<JsonElement>($"api/Course/coursepaging?course_admin_id={adminId}&page_size=50"))
            .GetProperty("items").EnumerateArray().ToArray();

    [Fact]
    public async Task CourseAdminsAreCreatedPagedUpdatedAndDeleted()
    {
        var id = await CreateCourseAdmin("Northfield");
        // The update form uses different field names from the create form (courseadminname,
        // comm_mode_id) and must keep them.
        var update = Form(("course_admin_id", id.ToString()), ("courseadminname", "Southfield"), ("email", "south@example.com"), ("comm_mode_id", "2"),
            ("course_category_id", "2"), ("course_type_id", "2"), ("pricing_type_id", "2"));
        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsync("api/Course/update_courseadmin", update)).StatusCode);
        await _client.PutAsJsonAsync("api/Course/update_status/courseadmin", new { id, status = 0 });

        var page = await _client.GetFromJsonAsync<JsonElement>("api/Course/courseadminpaging?page_size=100");
        var admin = page.GetProperty("items").EnumerateArray().Single(a => a.GetProperty("course_admin_id").GetInt32() == id);
        // The stored communication id 2 comes back by name as SMS, and the status change to 0 is
        // visible in the paging result.
        Assert.Equal(("Southfield", "SMS", 0), (admin.GetProperty("courseadminname").GetString(),
            admin.GetProperty("mode_of_communication").GetString(), admin.GetProperty("status").GetInt32()));

        // Deleting answers 204 for an existing admin and 404 for an unknown id.
        Assert.Equal(HttpStatusCode.NoContent, (await _client.DeleteAsync($"api/Course/delete_courseadmin?id={id}")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _client.DeleteAsync("api/Course/delete_courseadmin?id=99999")).StatusCode);
        page = await _client.GetFromJsonAsync<JsonElement>("api/Course/courseadminpaging?page_size=100");
        Assert.DoesNotContain(page.GetProperty("items").EnumerateArray(), a => a.GetProperty("course_admin_id").GetInt32() == id);
    }

    [Fact]
    public async Task CoursesAreCreatedFetchedPagedUpdatedAndDeleted()
    {
        var adminId = await CreateCourseAdmin("Eastfield");
        var first = await CreateCourse(adminId, "Brakes");
        var second = await CreateCourse(adminId, "Tyres");
        // Courses are listed newest first, so Tyres comes before Brakes.
        Assert.Equal(new[] { second, first }, (await CoursesOf(adminId)).Select(c => c.GetProperty("course_id").GetInt32()));

        var update = await _client.PutAsJsonAsync("api/Course/update_course", new
        {
            course_id = first, course_admin_id = adminId, course_name = "Brakes 2", course_category_id = 3, course_type_id = 2, pricing_type_id = 1
        });
        Assert.Equal(HttpStatusCode.OK, update.StatusCode);
        await _client.PutAsJsonAsync("api/Course/update_status/course", new { id = first, status = 1 });
        var course = await _client.GetFromJsonAsync<JsonElement>($"api/Course/course_byid?course_id={first}&courseadmin_id={adminId}");
        // Category 3 comes back by name as Compliance inside course_category_crud.
        Assert.Equal(("Brakes 2", "Compliance"), (course.GetProperty("course_name").GetString(),
            course.GetProperty("course_category_crud").GetProperty("name").GetString()));
        Assert.Equal(1, (await CoursesOf(adminId)).Single(c => c.GetProperty("course_id").GetInt32() == first).GetProperty("status").GetInt32());

        // Course deletion is a PUT that carries deleted_by, answers 204 and drops the course from
        // its admin's list.
        Assert.Equal(HttpStatusCode.NoContent, (await _client.PutAsync($"api/Course/delete_course?id={second}&deleted_by=1", null)).StatusCode);
        Assert.Equal(new[] { first }, (await CoursesOf(adminId)).Select(c => c.GetProperty("course_id").GetInt32()));
    }

    [Fact]
    public async Task UnknownCoursesAreNotFound()
    {
        // An update for an unknown course answers 404, while fetching one answers 204 with no
        // body.
        var update = await _client.PutAsJsonAsync("api/Course/update_course", new { course_id = 99999, course_name = "X" });
        Assert.Equal(HttpStatusCode.NotFound, update.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _client.PutAsync("api/Course/delete_course?id=99999&deleted_by=1", null)).StatusCode);
        Assert.Equal(HttpStatusCode.NoContent, (await _client.GetAsync("api/Course/course_byid?course_id=99999&courseadmin_id=1")).StatusCode);
    }

    [Fact]
    public async Task ACourseNameLongerThanItsColumnIsRefused()
    {
        // 101 characters is one over the 100-character limit; the message is asserted word for
        // word.
        var answer = await Json(await PostCourse(await CreateCourseAdmin("Westfield"), new string('x', 101)));
        Assert.Equal("Product name exceeds maximum allowed length of 100 characters.", answer.GetProperty("message").GetString());
    }

    [Fact]
    public async Task AnUploadedBannerReplacesTheOldFileUnderTheWebRoot()
    {
        var courseId = await CreateCourse(await CreateCourseAdmin("Upfield"), "Mirrors");
        // Reads the stored banner path directly, since the update_media reply is not used.
        string Banner() => (string)factory.Sql("SELECT coursebanner FROM coursemaster WHERE id = @id", ("id", courseId))!;

        await _client.PutAsync("api/Course/update_media", WithFile(Form(("course_id", courseId.ToString())), "banner"));
        var old = Banner();
        // The stored path is checked with File.Exists as it stands, and it includes the wwwroot
        // folder.
        Assert.True(File.Exists(old));
        await _client.PutAsync("api/Course/update_media", WithFile(Form(("course_id", courseId.ToString())), "banner"));
        // A second upload deletes the file stored by the first one.
        Assert.False(File.Exists(old));
        Assert.Contains(Path.Combine("wwwroot", "Admin", "Course"), Banner());
        Assert.True(File.Exists(Banner()));
    }

    [Fact]
    public async Task AnUploadedLogoReplacesTheOldFileUnderTheWebRoot()
    {
        var id = await CreateCourseAdmin("Logofield");
        string Logo() => (string)factory.Sql("SELECT logo FROM courseadmin WHERE courseadminid = @id", ("id", id))!;
        // Builds a full update form with a logo; a non-default file name is used to try a refused
        // extension.
        HttpContent Update(string fileName = "picture.jpg") => WithFile(Form(("course_admin_id", id.ToString()), ("courseadmin_name", "Logofield"),
            ("email", "Logo@Example.com"), ("BillingUsername", "bill")), "logo", fileName);

        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsync("api/Course/courseadmin_update", Update())).StatusCode);
        var old = Logo();
        // A .txt logo is refused with 400, and both the stored path and the old file remain in
        // place.
        Assert.Equal(HttpStatusCode.BadRequest, (await _client.PutAsync("api/Course/courseadmin_update", Update("picture.txt"))).StatusCode);
        Assert.Equal(old, Logo());
        Assert.True(File.Exists(old));
        await _client.PutAsync("api/Course/courseadmin_update", Update());
        // A valid upload after the refusal still deletes the earlier logo.
        Assert.False(File.Exists(old));
        Assert.Contains(Path.Combine("wwwroot", "Admin", "CourseAdmin", "Logo"), Logo());
        Assert.True(File.Exists(Logo()));
    }

    [Fact]
    public async Task LookupsListTheSeededRows()
    {
        async Task<int> Count(string route) => (await _client.GetFromJsonAsync<JsonElement[]>("api/Course/" + route))!.Length;
        // Asserts the number of category, type and amount-type rows: 3, 2 and 2.
        Assert.Equal((3, 2, 2), (await Count("get_coursecategory"), await Count("get_coursetype"), await Count("get_amounttype")));
    }

    [Fact]
    public async Task CountsAndDashboardReflectModulesAndTopics()
    {
        var adminId = await CreateCourseAdmin("Countfield");
        var courseId = await CreateCourse(adminId, "Loads");
        // The join with the two-row VALUES list gives one topic per name for each module of the
        // course, so one module yields T1 and T2; only T1 gets a course topic, and that course
        // topic gets one pdf file.
        factory.Sql("INSERT INTO modules (courseid, modulename, isdeleted) VALUES (@c, 'M', 0);" +
                    "INSERT INTO topics (moduleid, topicname, isdeleted) SELECT id, t, 0 FROM modules, (VALUES ('T1'), ('T2')) v(t) WHERE courseid = @c;" +
                    "INSERT INTO coursetopics (topicid, topicname, isdeleted) SELECT id, 'CT', 0 FROM topics WHERE topicname = 'T1' AND moduleid IN (SELECT id FROM modules WHERE courseid = @c);" +
                    "INSERT INTO mediafiles (coursetopicid, filetype, filepath) SELECT id, 'pdf', 'loads.pdf' FROM coursetopics WHERE topicid IN (SELECT id FROM topics WHERE moduleid IN (SELECT id FROM modules WHERE courseid = @c))",
            ("c", courseId));

        var counts = await _client.GetFromJsonAsync<JsonElement>($"api/Course/get_coursecount?courseadmin_id={courseId}");
        // Expects one module, two topics and one course topic.
        Assert.Equal((1, 2, 1), (counts.GetProperty("total_modules_count").GetInt32(), counts.GetProperty("total_topics_count").GetInt32(),
            counts.GetProperty("total_coursetopics_count").GetInt32()));
        var dashboard = await _client.GetFromJsonAsync<JsonElement>($"api/Course/get_course_admin_dashboard?courseadmin_id={adminId}");
        var module = dashboard.GetProperty("modules").EnumerateArray().Single();
        Assert.Equal(2, module.GetProperty("topics").GetArrayLength());
        // Course topics are gathered across both topics; only T1 has one, and its single media
        // file is loads.pdf.
        Assert.Equal("loads.pdf", module.GetProperty("topics").EnumerateArray().SelectMany(t => t.GetProperty("course_topics").EnumerateArray())
            .Single().GetProperty("media_files").EnumerateArray().Single().GetProperty("file_path").GetString());
    }
}
