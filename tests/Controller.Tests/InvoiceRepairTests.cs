/*
 * Tests the invoice and repair endpoints through a User client. Replies usually wrap their value
 * in a data property, which the Json and Data helpers unwrap. Invoices are created as multipart
 * forms with a small pdf and can have components attached. Tests then check the stored file on
 * disk, paging per user and the action log. Repairs are created as JSON and then checked through
 * paging views, component and status updates, their log, and breakdown announcements tied to a
 * trip id.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;

namespace Controller.Tests;

[Collection("api")]
public class InvoiceRepairTests(ApiFactory factory)
{
    private readonly HttpClient _client = factory.ClientWithRole("User");

    private static async Task<JsonElement> Json(HttpResponseMessage response) => await response.Content.ReadFromJsonAsync<JsonElement>();

    /// <summary>
    /// invoice_id is added only for updates, and each form carries a three-byte pdf part named
    /// file.
    /// </summary>
    private static MultipartFormDataContent Invoice(string number, int userId, int? id = null)
    {
        var form = new MultipartFormDataContent { { new StringContent(number), "invoice_no" }, { new StringContent(userId.ToString()), "user_id" } };
        if (id != null)
            form.Add(new StringContent(id.ToString()!), "invoice_id");
        form.Add(new ByteArrayContent([1, 2, 3]), "file", "invoice.pdf");
        return form;
    }

    /// <summary>
    /// The new invoice id is returned under data.
    /// </summary>
    private async Task<int> CreateInvoice(string number, int userId) =>
        (await Json(await _client.PostAsync("api/Invoice/create_invoice", Invoice(number, userId)))).GetProperty("data").GetInt32();

    private async Task<int> CreateRepair(object repair) =>
        (await Json(await _client.PostAsJsonAsync("api/Repair/create_repair", repair))).GetProperty("data").GetInt32();

    /// <summary>
    /// GetFromJsonAsync throws on a non-success status, so this helper suits only routes that are
    /// expected to succeed.
    /// </summary>
    private async Task<JsonElement> Data(string route) => (await _client.GetFromJsonAsync<JsonElement>(route)).GetProperty("data");

    [Fact]
    public async Task InvoicesWithComponentsAreFetchedAndPaged()
    {
        var first = await CreateInvoice("INV-A", 701);
        var second = await CreateInvoice("INV-B", 702);
        // Components are posted as an array, even when there is only one.
        await _client.PostAsJsonAsync("api/Invoice/create_component", new[] { new { invoice_id = first, component_name = "Pads", quantity = 2 } });

        var invoice = await Data($"api/Invoice/get_invoicebyid?invoice_id={first}");
        Assert.Equal("Pads", invoice.GetProperty("components")[0].GetProperty("componentname").GetString());
        var componentId = invoice.GetProperty("components")[0].GetProperty("id").GetInt32();
        Assert.Equal(2, (await Data($"api/Invoice/repaircomponentbyid?id={componentId}")).GetProperty("quantity").GetInt32());
        var all = await _client.GetFromJsonAsync<JsonElement>("api/Invoice/get_invoicepaging?page_size=2");
        // Paging lists newest first, so the second invoice leads.
        Assert.Equal(new[] { second, first }, all.GetProperty("items").EnumerateArray().Select(i => i.GetProperty("id").GetInt32()));
        var mine = await _client.GetFromJsonAsync<JsonElement>("api/Invoice/get_userbasedinvoicepaging?user_id=702");
        Assert.Equal(second, mine.GetProperty("items").EnumerateArray().Single().GetProperty("id").GetInt32());
        // The first invoice belongs to user 701, so asking for it as user 702 gives 404.
        Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync($"api/Invoice/get_invoiceuserbasedbyid?invoice_id={first}&user_id=702")).StatusCode);
    }

    [Fact]
    public async Task AnUpdatedInvoiceReplacesItsFileAndIsLoggedUntilDeleted()
    {
        var id = await CreateInvoice("INV-C", 703);
        var webRoot = factory.Services.GetRequiredService<IWebHostEnvironment>().WebRootPath;
        var oldFile = (await Data($"api/Invoice/get_invoicebyid?invoice_id={id}")).GetProperty("invoice").GetProperty("filepath").GetString()!;

        // The update returns the new file path, relative to the web root like the stored one; the
        // old file is deleted and the new one exists.
        var newFile = (await Json(await _client.PutAsync("api/Invoice/update_invoice", Invoice("INV-C2", 703, id)))).GetProperty("data").GetString()!;
        Assert.Equal((false, true), (File.Exists(Path.Combine(webRoot, oldFile)), File.Exists(Path.Combine(webRoot, newFile))));
        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsync($"api/Invoice/deleteinvoice?id={id}", null)).StatusCode);
        var log = await _client.GetFromJsonAsync<JsonElement>($"api/Invoice/get_invoicelogbyid?invoiceid={id}");
        // The log keeps the actions in order, and its entries can still be read after the invoice
        // is deleted.
        Assert.Equal(new[] { "created", "update", "deleted" }, log.GetProperty("logs").EnumerateArray().Select(l => l.GetProperty("action").GetString()));
        // A deleted invoice is no longer returned by lookup.
        Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync($"api/Invoice/get_invoicebyid?invoice_id={id}")).StatusCode);
    }

    [Fact]
    public async Task UnknownInvoicesAreRefused()
    {
        // Attaching a component to an unknown invoice, or deleting one, answers 406; its log
        // answers 400.
        var component = await _client.PostAsJsonAsync("api/Invoice/create_component", new[] { new { invoice_id = 99999, component_name = "X" } });
        Assert.Equal(HttpStatusCode.NotAcceptable, component.StatusCode);
        Assert.Equal(HttpStatusCode.NotAcceptable, (await _client.PutAsync("api/Invoice/deleteinvoice?id=99999", null)).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await _client.GetAsync("api/Invoice/get_invoicelogbyid?invoiceid=99999")).StatusCode);
    }

    [Fact]
    public async Task InspectionStatusAndPaymentModeAreStored()
    {
        factory.Sql("INSERT INTO inspections (inspectionrefid, status) VALUES ('INV-INS', 0)");
        await _client.PutAsJsonAsync("api/Invoice/update_inspectionstatus", new { InspectionRefId = "INV-INS", status = 3 });
        // factory.Sql returns the stored status as a scalar.
        Assert.Equal(3, factory.Sql("SELECT status FROM inspections WHERE inspectionrefid = 'INV-INS'"));

        // Setting is_live to 1 and then back to 0 shows that the stored value is read back each
        // time.
        await _client.PutAsJsonAsync("api/Invoice/update_paymentkeylive", new { is_live = 1 });
        Assert.Equal(1, (await Data("api/Invoice/GetPaymentKeys")).GetProperty("is_live").GetInt32());
        await _client.PutAsJsonAsync("api/Invoice/update_paymentkeylive", new { is_live = 0 });
        Assert.Equal(0, (await Data("api/Invoice/GetPaymentKeys")).GetProperty("is_live").GetInt32());
    }

    [Fact]
    public async Task RepairsArePagedInEachView()
    {
        var invoiced = await CreateRepair(new { service_name = "Welding", invoice_id = 1 });
        var plain = await CreateRepair(new { service_name = "Welding" });

        int[] Ids(JsonElement page) => page.GetProperty("items").EnumerateArray().Select(r => r.GetProperty("id").GetInt32()).ToArray();
        // The general view lists both repairs, newest first.
        Assert.Equal(new[] { plain, invoiced }, Ids(await Data("api/Repair/get_repairpaging?page_size=2")));
        // The invoice view lists the repair that has an invoice first.
        Assert.Equal(invoiced, Ids(await Data("api/Repair/get_invoicerepairpaging?page_size=1"))[0]);
        // The service view is reached with an anonymous client and filtered by service name.
        var service = await factory.CreateClient().GetFromJsonAsync<JsonElement>("api/Repair/get_repairpagingservice?service_name=Welding");
        Assert.Equal(new[] { plain, invoiced }, Ids(service.GetProperty("data")));
    }

    [Fact]
    public async Task RepairChangesAreStoredAndLogged()
    {
        // Each component name becomes a component row whose id is read back for the component
        // update.
        var id = await CreateRepair(new { service_name = "Brakes", components = new[] { "Front pads" } });
        var componentId = (await Data($"api/Repair/get_repairById?repair_id={id}")).GetProperty("components")[0].GetProperty("id").GetInt32();
        await _client.PutAsJsonAsync("api/Repair/update_Repair", new { repair_id = id, service_name = "Brakes and drums" });
        await _client.PutAsJsonAsync("api/Repair/update_RepairComponent", new { component_id = componentId, status = "Replaced" });
        await _client.PutAsJsonAsync("api/Repair/update_RepairStatus", new { repair_id = id, status = "Done" });
        await _client.PutAsJsonAsync("api/Repair/update_summary", new { repair_id = id, summary = "Pads replaced", cost = 210.5 });

        var repair = await Data($"api/Repair/get_repairById?repair_id={id}");
        Assert.Equal(("Brakes and drums", "Done", "Pads replaced", "Replaced"), (repair.GetProperty("servicename").GetString(), repair.GetProperty("status").GetString(),
            repair.GetProperty("summary").GetString(), repair.GetProperty("components")[0].GetProperty("status").GetString()));
        var logs = await _client.GetFromJsonAsync<JsonElement>($"api/Repair/get_repairlogbyid?repairid={id}");
        // Five log entries are expected after the creation and the four updates above.
        Assert.Equal(5, logs.GetProperty("logs").GetArrayLength());
        // An unknown repair still answers with a success status, since GetFromJsonAsync would
        // otherwise throw, and the reply carries a message.
        var unknown = await _client.GetFromJsonAsync<JsonElement>("api/Repair/get_repairById?repair_id=99999");
        Assert.Equal("Repair not found.", unknown.GetProperty("message").GetString());
    }

    [Fact]
    public async Task ABreakdownIsAnnouncedOnItsTrip()
    {
        var repair = await CreateRepair(new { tripid = 4242, service_name = "Engine" });
        await _client.PostAsJsonAsync("api/Repair/create_breakdown", new { tripid = 4242, description = "Engine stall", location = "M1" });

        var announced = await Data("api/Repair/get_Announce?tripid=4242");
        // The announcement is built as Breakdown at, then the location, a colon and the
        // description.
        Assert.Equal("Breakdown at M1: Engine stall", announced[0].GetProperty("message").GetString());
        // The inspection service for the trip returns the repair created with that trip id.
        Assert.Equal(repair, (await Data("api/Repair/get_inspectionservice?tripid=4242"))[0].GetProperty("id").GetInt32());
    }
}
